/*
 * Base for watching one event source at a time through a weak event manager. Assigning Source
 * detaches the fixed listener from the old source and attaches it to the new one, with subclasses
 * supplying the manager calls. Dispose simply sets Source to null.
 */
using System;
using System.Windows;
using MoNo.CSharpUtils;

namespace MoNo.Wpf
{
    public abstract class WeakListening<TSource> : IDisposable where TSource : class
    {
        private readonly IWeakEventListener _listener;
        private TSource _source;

        protected abstract void AddListener(TSource source, IWeakEventListener listener);
        protected abstract void RemoveListener(TSource source, IWeakEventListener listener);

        protected WeakListening(IWeakEventListener listener)
        {
            _listener = listener;
        }

        public IWeakEventListener EventListener { get { return _listener; } }

        public TSource Source
        {
            get { return _source; }
            set
            {
                // Reassigning the current source does nothing, so the listener is never added
                // twice.
                if (value != _source)
                {
                    if (_source != null) RemoveListener(_source, _listener);
                    _source = value;
                    if (_source != null) AddListener(_source, _listener);
                }
            }
        }

        public void Dispose()
        {
            Source = null;
        }

        protected class WeakEventListener<TManager, TArgs> : IWeakEventListener
            where TManager : WeakEventManager
            where TArgs : EventArgs
        {
            private readonly EventHandler<TArgs> _handler;

            public WeakEventListener(EventHandler<TArgs> handler)
            {
                _handler = handler;
            }

            public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
            {
                // Handles only events delivered by TManager whose args are TArgs. The result of As
                // is passed back to the manager as the handled flag.
                return (managerType == typeof(TManager)) && e.As<TArgs>(args => _handler(sender, args));
            }
        }
    }
}
