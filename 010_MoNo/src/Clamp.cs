/*
 * Holds a double that is passed through Range(0,1).Clamp on construction and on every assignment.
 * It converts implicitly to double, and its equality, comparison and hashing all come from the
 * stored value.
 */
using System;

namespace MoNo
{
    [Serializable()]
    public struct Clamp : IEquatable<Clamp>, IComparable<Clamp>
    {
        public Clamp(double value)
        {
            // Every write goes through the same clamp, so the constructor and the setter cannot
            // disagree; a default-constructed Clamp holds 0.
            _value = (new Range(0, 1)).Clamp(value);
        }

        public double Value
        {
            get { return _value; }
            set { _value = (new Range(0, 1)).Clamp(value); }
        }

        #region Operator 

        /// <summary>
        /// Reading needs no cast, while writing a double requires the constructor or the Value
        /// setter.
        /// </summary>
        public static implicit operator double(Clamp clamp)
        {
            return clamp._value;
        }

        public static bool operator ==(Clamp x, Clamp y)
        {
            return x._value == y._value;
        }
        public static bool operator !=(Clamp x, Clamp y)
        {
            return x._value != y._value;
        }
        public static bool operator <(Clamp x, Clamp y)
        {
            return x._value < y._value;
        }
        public static bool operator >(Clamp x, Clamp y)
        {
            return x._value > y._value;
        }
        public static bool operator <=(Clamp x, Clamp y)
        {
            return x._value <= y._value;
        }
        public static bool operator >=(Clamp x, Clamp y)
        {
            return x._value >= y._value;
        }
        #endregion

        #region Object

        public override bool Equals(object obj)
        {
            // Type-checked before casting, so a boxed value of another type returns false instead
            // of throwing.
            return obj is Clamp && (Clamp)this == (Clamp)obj;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        #endregion

        #region IEquatable

        public bool Equals(Clamp other)
        {
            return this == other;
        }

        /// <summary>
        /// Ordering defers to double.CompareTo on the stored values.
        /// </summary>
        public int CompareTo(Clamp other)
        {
            return _value.CompareTo(other._value);
        }
        #endregion

        private double _value;
    }
}
