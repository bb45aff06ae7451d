/*
 * Holds an IBreath through a weak reference, so the target can still be garbage-collected. Value
 * reads back null once the target is gone, and Sources yields that single target, which may be
 * null.
 */
using System;
using System.Collections.Generic;
using MoNo.Core;

namespace MoNo.Wpf
{
    class BreathWeakReference : BreathObject, IDependent<IBreath>
    {
        private readonly WeakReference _weakref;

        public BreathWeakReference(IBreath value)
        {
            _weakref = new WeakReference(value);
        }

        public BreathWeakReference()
            : this(null)
        {
        }

        public IBreath Value
        {
            get { return _weakref.Target as IBreath; }
            set { _weakref.Target = value; }
        }

        public IEnumerable<IBreath> Sources
        {
            get { yield return _weakref.Target as IBreath; }
        }
    }
}
