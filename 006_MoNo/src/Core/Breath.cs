/*
 * Stamps objects with a global epoch counter. Touch copies the current system count into an
 * object, and the builder treats an object whose count is below the system count as stale. The
 * Breath struct holds the stamp and BreathObject wraps it. Breath<TValue> stamps again on every
 * Value assignment, so dependents built in an earlier epoch see it as newer.
 */
using System.ComponentModel;

namespace MoNo.Core
{
    public struct Breath : IBreath
    {
        private static int _systemBreathCount = 1; // 0で初期化されたオブジェクトが生成後さっそく正しい呼吸回数だと見なされて無視されてしまわないように、1で初期化する。
        public static int SystemBreathCount { get { return _systemBreathCount; } }
        public static void Increment() { ++_systemBreathCount; }

        private int _breathCount;
        public int BreathCount { get { return _breathCount; } }
        /// <summary>
        /// Touching twice in one epoch gives the same count; only Increment makes later touches
        /// compare as newer than earlier ones.
        /// </summary>
        public void Touch() { _breathCount = _systemBreathCount; }
    }

    public class Breath<TValue> : BreathObject, IBreath<TValue>
    {
        private TValue _value;

        public Breath()
        {
        }

        public Breath(TValue val)
        {
            this.Value = val;
        }

        public TValue Value
        {
            get { return _value; }
            set
            {
                _value = value;
                this.Touch();
            }
        }
    }

    public class BreathObject : IBreath
    {
        private Breath _breath;

        public BreathObject()
        {
            if (!(this is IDependent)) // IDependentであるなら、必ずビルドされなければならない。
            {
                _breath.Touch();
            }
        }

        [Browsable(false)]
        public virtual int BreathCount { get { return _breath.BreathCount; } }
        public virtual void Touch() { _breath.Touch(); }
    }
}
