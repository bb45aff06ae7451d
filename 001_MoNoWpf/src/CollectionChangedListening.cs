/*
 * Specializes WeakListening for collection-change events. Setting Source registers the wrapped
 * handler with CollectionChangedEventManager, so the collection is watched through a weak event
 * rather than a direct subscription.
 */
using System.Collections.Specialized;
using System.Windows;

namespace MoNo.Wpf
{
    public class CollectionChangedListening : WeakListening<INotifyCollectionChanged>
    {
        protected override void AddListener(INotifyCollectionChanged source, IWeakEventListener listener)
        {
            CollectionChangedEventManager.AddListener(source, listener);
        }

        protected override void RemoveListener(INotifyCollectionChanged source, IWeakEventListener listener)
        {
            CollectionChangedEventManager.RemoveListener(source, listener);
        }

        public CollectionChangedListening(NotifyCollectionChangedEventHandler handler)
            : base(new Listener(handler))
        {
        }

        /// <summary>
        /// Adapts the handler to the generic listener, which calls it only for events delivered by
        /// CollectionChangedEventManager with NotifyCollectionChangedEventArgs.
        /// </summary>
        private class Listener : WeakEventListener<CollectionChangedEventManager, NotifyCollectionChangedEventArgs>
        {
            public Listener(NotifyCollectionChangedEventHandler handler)
                : base((sender, e) => handler(sender, e))
            {
            }
        }
    }
}
