/*
 * Maintains a read-only, converted mirror of an ObservableCollection. Setting SourceCollection
 * rebuilds the items through the converter and then listens weakly to the source. Each later
 * change is replayed on the inner list at the same indices. Converted items that are IDisposable
 * are disposed when they leave through Remove, Replace or Reset. Dispose stops listening but keeps
 * the current items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace MoNo.Wpf
{
    public class SynchronizedObservableCollection<TSource, TTarget> : ReadOnlyObservableCollection<TTarget>, IDisposable
    {
        private readonly CollectionChangedListening _listening;
        private readonly Func<TSource, TTarget> _converter;

        public SynchronizedObservableCollection(Func<TSource, TTarget> converter)
            : base(new ObservableCollection<TTarget>())
        {
            _converter = converter;
            // Items is the ObservableCollection handed to the base constructor, so the
            // synchronizer edits the very list this read-only view exposes.
            _listening = new CollectionChangedListening(MakeSynchronizer((ObservableCollection<TTarget>)Items, converter));
        }

        public ObservableCollection<TSource> SourceCollection
        {
            get { return (ObservableCollection<TSource>)_listening.Source; }
            set
            {
                if (_listening.Source != value)
                {
                    // The mirror is rebuilt before subscribing, so it starts in step with the new
                    // source.
                    Items.Clear();
                    foreach (var item in value) Items.Add(_converter(item));
                    _listening.Source = value;
                }
            }
        }

        private static NotifyCollectionChangedEventHandler MakeSynchronizer(
            ObservableCollection<TTarget> targets, Func<TSource, TTarget> converter)
        {
            return (sender, e) =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // Inserts at consecutive indices from NewStartingIndex; for example, two
                        // items added at 3 land at 3 and 4.
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            targets.Insert(e.NewStartingIndex + i, converter((TSource)e.NewItems[i]));
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Removes from the highest index down, disposing each converted item first
                        // if it is IDisposable.
                        for (int i = e.OldItems.Count - 1; i >= 0; i--)
                        {
                            CoreUT.As<IDisposable>(targets[e.OldStartingIndex + i], x => x.Dispose());
                            targets.RemoveAt(e.OldStartingIndex + i);
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            // Replaces in place, disposing the old converted item before storing
                            // the new conversion.
                            CoreUT.As<IDisposable>(targets[e.NewStartingIndex + i], x => x.Dispose());
                            targets[e.NewStartingIndex + i] = converter((TSource)e.NewItems[i]);
                        }
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // Moves the single item at OldStartingIndex to NewStartingIndex.
                        targets.Move(e.OldStartingIndex, e.NewStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Reset gives no item lists, so every target is disposed and the list is
                        // rebuilt from the sender's current contents.
                        targets.OfType<IDisposable>().ForEach(item => item.Dispose());
                        targets.Clear();
                        ((IEnumerable<TSource>)sender).ForEach(item => targets.Add(converter(item)));
                        break;
                }
            };
        }

        public void Dispose()
        {
            _listening.Dispose();
        }
    }

}
