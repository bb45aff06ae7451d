/*
 * Keeps two collections in step by listening to each one's change notifications and replaying them
 * onto the other through converters that return an F# option, so an item whose conversion is None
 * is dropped rather than copied. One suppressor flag is shared by both directions of a binding, so
 * a change copied into one collection is not echoed back. Each bound-collection class first fills
 * itself from the source and only then installs the binding, and disposing it disposes both
 * listenings. The selected-entity collection mirrors a scene graph's selected entries and also
 * exposes the entity of the current selection as a reactive value.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace MoNo.Wpf
{
    /// <summary>Collection of collection-related functions.</summary>
    public static class ObservableCollection
    {
        /// <summary>Used to supress callbacks of collections, to prevent stack overflows.</summary>
        internal static Action<Action> makeDuplicateCallSupressor()
        {
            // The flag is captured by the returned delegate, so every call through that delegate
            // shares it. A call made while another is still running is dropped silently, not
            // queued.
            var locked = false;
            return action =>
            {
                if (!locked)
                {
                    // Set before running the action, so change events raised by the action's own
                    // edits come back here and are ignored.
                    locked = true;
                    try
                    {
                        action();
                    }
                    finally
                    {
                        // Cleared in finally, so an exception from the action does not leave the
                        // binding locked and ignoring every later change.
                        locked = false;
                    }
                }
            };
        }

        /// <summary>
        /// Applies one change event to targets without regard to order. Reset rebuilds targets from
        /// the whole sender. Any other action removes the converted old items and then adds the
        /// converted new items. For example, replacing "a" with "b" removes conv(a) and adds
        /// conv(b).
        /// </summary>
        internal static void makeSynchronizer<TTarget, TSource>(ICollection<TTarget> targets, FSharpFunc<TSource, FSharpOption<TTarget>> converter, object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    targets.Clear();
                    // Reset arguments carry no items, so the sender itself is cast to the source
                    // sequence and read in full. A sender of another type makes the cast throw.
                    foreach (var item in SeqModule.Choose(converter, (IEnumerable<TSource>)sender))
                        targets.Add(item);
                    break;
                default:
                    // Remove old items.
                    if (e.OldItems != null)
                    {
                        // Old items are converted again before removal, so Remove only finds
                        // targets that compare equal to a fresh conversion of the source item.
                        foreach (var x in SeqModule.Choose(converter, e.OldItems.Cast<TSource>()))
                            targets.Remove(x);
                    }
                    if (e.NewItems != null)
                    {
                        foreach (var item in SeqModule.Choose(converter, e.NewItems.Cast<TSource>()))
                            targets.Add(item);
                    }
                    break;
            }
        }

        /// <summary>
        /// Ordered variant of the synchronizer. It uses the event's indices directly on targets, so
        /// it relies on both collections having items at the same positions. That holds only while
        /// the converter keeps every item.
        /// </summary>
        internal static void makeCompleteSynchronizer<TTarget, TSource>(System.Collections.ObjectModel.ObservableCollection<TTarget> targets, FSharpFunc<TSource, FSharpOption<TTarget>> converter, object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Move:
                    // Moves once per old item that converts to Some, always using the same start
                    // indices from the event.
                    foreach (var item in SeqModule.Choose(converter, e.OldItems.Cast<TSource>()))
                    {
                        try
                        {
                            targets.Move(e.OldStartingIndex, e.NewStartingIndex);
                        }
                        catch (Exception ex)
                        {
                            // A failing Move is written to the console and swallowed, so the
                            // handler keeps running and the other collection is left as it was.
                            Console.Out.WriteLine(ex.ToString());
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    targets.Clear();
                    foreach (var item in SeqModule.Choose(converter, (IEnumerable<TSource>)sender))
                        targets.Add(item);
                    break;
                default:
                    // Remove old items.
                    if (e.OldItems != null)
                    {
                        foreach (var x in SeqModule.Choose(converter, e.OldItems.Cast<TSource>()))
                            targets.Remove(x);
                    }
                    if (e.NewItems != null)
                    {
                        foreach (var v in SeqModule.Choose(converter, e.NewItems.Cast<TSource>()))
                        {
                            // If the source index lies past the end of targets, the item is
                            // appended; otherwise it is inserted there. For example, with 3
                            // targets, index 5 appends and index 2 inserts at position 2.
                            if (targets.Count < e.NewStartingIndex) targets.Add(v);
                            else targets.Insert(e.NewStartingIndex, v);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets up a two-way binding between two collections. Returns an IDisposable, which represents the binding as well as providing a mean to
        /// dispose of said binding.
        /// </summary>
        public static IDisposable setupTwoWayBinding<TSource, TTarget>(ICollection<TSource> collection1, ICollection<TTarget> collection2,
            FSharpFunc<TSource, FSharpOption<TTarget>> converter12, FSharpFunc<TTarget, FSharpOption<TSource>> converter21)
        {
            // The duplicate call supressor guards both handlers, so that a change copied to one collection is not copied back to
            // its counterpart.
            var D = makeDuplicateCallSupressor();

            // handler1 reacts to changes in collection1 and writes into collection2, and handler2
            // does the reverse. Because both go through the same D, the event that collection2
            // raises while handler1 is writing arrives locked and is dropped.
            NotifyCollectionChangedEventHandler handler1 = (sender, e) =>
                D(() => makeSynchronizer(collection2, converter12, sender, e));
            NotifyCollectionChangedEventHandler handler2 = (sender, e) =>
                D(() => makeSynchronizer(collection1, converter21, sender, e));

            var listening1 = new CollectionChangedListening(handler1);
            var listening2 = new CollectionChangedListening(handler2);

            // These casts throw if a collection does not implement INotifyCollectionChanged.
            listening1.Source = (INotifyCollectionChanged)collection1;
            listening2.Source = (INotifyCollectionChanged)collection2;

            // The handle holds both listenings, so disposing it ends both directions of the
            // binding.
            return new TwoWayBindingHandle(listening1, listening2);
        }

        /// <summary>
        /// Sets up a two-way binding between two collections, keeping the order of their items. Returns an IDisposable, which represents the binding as well as providing a mean to
        /// dispose of said binding.
        /// </summary>
        public static IDisposable setupCompleteTwoWayBinding<TSource, TTarget>(System.Collections.ObjectModel.ObservableCollection<TSource> collection1, System.Collections.ObjectModel.ObservableCollection<TTarget> collection2,
            FSharpFunc<TSource, FSharpOption<TTarget>> converter12, FSharpFunc<TTarget, FSharpOption<TSource>> converter21)
        {
            // The duplicate call supressor guards both handlers, so that a change copied to one collection is not copied back to
            // its counterpart.
            var D = makeDuplicateCallSupressor();

            // Same pairing as the unordered binding, but it uses the synchronizer that honours
            // indices and moves.
            NotifyCollectionChangedEventHandler handler1 = (sender, e) =>
                D(() => makeCompleteSynchronizer(collection2, converter12, sender, e));
            NotifyCollectionChangedEventHandler handler2 = (sender, e) =>
                D(() => makeCompleteSynchronizer(collection1, converter21, sender, e));

            var listening1 = new CollectionChangedListening(handler1);
            var listening2 = new CollectionChangedListening(handler2);

            listening1.Source = (INotifyCollectionChanged)collection1;
            listening2.Source = (INotifyCollectionChanged)collection2;

            return new CompleteTwoWayBindingHandle(listening1, listening2);
        }

        /// <summary>
        /// Returns a TwoWayBoundCollection based on the source collection and a set of conversion functions. Function will use source's current state to set up target collection.
        /// </summary>
        public static TwoWayBoundCollection<TSource, TTarget> mapTwoWay<TSource, TTarget>(FSharpFunc<TSource, TTarget> sourceToTarget, FSharpFunc<TTarget, TSource> targetToSource, ICollection<TSource> sources)
        {
            // Wraps the total conversion functions so they always return Some, which means no item
            // is filtered in either direction.
            var someConverter12 = FSharpFunc<TSource, FSharpOption<TTarget>>.FromConverter(x => FSharpOption<TTarget>.Some(sourceToTarget.Invoke(x)));
            var someConverter21 = FSharpFunc<TTarget, FSharpOption<TSource>>.FromConverter(x => FSharpOption<TSource>.Some(targetToSource.Invoke(x)));
            return new TwoWayBoundCollection<TSource, TTarget>(sources, someConverter12, someConverter21);
        }

        /// <summary>
        /// Builds a collection of the selected scene-graph entries whose Object is a TEntity.
        /// </summary>
        public static SelectedEntityCollection<TEntity> ofSelectedEntities<TEntity>(SceneGraph sceneGraph)
        {
            var tryGetEntity = FSharpFunc<Entry, FSharpOption<TEntity>>.FromConverter(entry =>
            {
                var o = entry.Object;
                // A null Object fails the type test, so its entry is skipped. The null returned
                // below is how F# represents None.
                if (o is TEntity)
                    return FSharpOption<TEntity>.Some((TEntity)o);
                else
                    return null;
            });
            return new SelectedEntityCollection<TEntity>(sceneGraph, tryGetEntity);
        }

        /// <summary>
        /// Owns the two listenings of an unordered binding, and Dispose disposes them in order.
        /// </summary>
        [Serializable]
        internal sealed class TwoWayBindingHandle : IDisposable
        {
            public CollectionChangedListening listening1;
            public CollectionChangedListening listening2;

            public TwoWayBindingHandle(CollectionChangedListening listening1, CollectionChangedListening listening2)
            {
                this.listening1 = listening1;
                this.listening2 = listening2;
            }

            public void Dispose()
            {
                listening1.Dispose();
                listening2.Dispose();
            }
        }

        /// <summary>
        /// Same ownership and disposal as the unordered handle, used for the ordered binding.
        /// </summary>
        [Serializable]
        internal sealed class CompleteTwoWayBindingHandle : IDisposable
        {
            public CollectionChangedListening listening1;
            public CollectionChangedListening listening2;

            public CompleteTwoWayBindingHandle(CollectionChangedListening listening1, CollectionChangedListening listening2)
            {
                this.listening1 = listening1;
                this.listening2 = listening2;
            }

            public void Dispose()
            {
                listening1.Dispose();
                listening2.Dispose();
            }
        }

        /// <summary>
        /// A functional wrapper around an ObservableCollection that allows easy setup of
        /// collection transformations.
        /// </summary>
        [Serializable]
        public class TwoWayBoundCollection<TSource, TTarget> : System.Collections.ObjectModel.ObservableCollection<TTarget>, IDisposable
        {
            /// <summary>
            /// Handle returned by the binding setup, released when this collection is disposed.
            /// </summary>
            internal IDisposable binding;

            public TwoWayBoundCollection(ICollection<TSource> collection1, FSharpFunc<TSource, FSharpOption<TTarget>> converter12, FSharpFunc<TTarget, FSharpOption<TSource>> converter21)
            {
                // Filled before the binding exists, so these adds are not copied back into
                // collection1.
                foreach (var item in SeqModule.Choose(converter12, collection1))
                    Add(item);
                binding = setupTwoWayBinding(collection1, this, converter12, converter21);
            }

            public void Dispose()
            {
                binding.Dispose();
            }
        }

        [Serializable]
        public class CompleteTwoWayBoundCollection<TSource, TTarget> : System.Collections.ObjectModel.ObservableCollection<TTarget>, IDisposable
        {
            internal IDisposable binding;

            public CompleteTwoWayBoundCollection(System.Collections.ObjectModel.ObservableCollection<TSource> collection1, FSharpFunc<TSource, FSharpOption<TTarget>> converter12, FSharpFunc<TTarget, FSharpOption<TSource>> converter21)
            {
                // As in the unordered class, the initial fill happens before any handler is
                // attached.
                foreach (var item in SeqModule.Choose(converter12, collection1))
                    Add(item);
                binding = setupCompleteTwoWayBinding(collection1, this, converter12, converter21);
            }

            public void Dispose()
            {
                binding.Dispose();
            }
        }

        [Serializable]
        public class SelectedEntityCollection<TEntity> : TwoWayBoundCollection<Entry, TEntity>
        {
            internal SceneGraph sceneGraph;
            internal IReactive<FSharpOption<TEntity>> top;

            /// <summary>
            /// Going back from an entity to an entry searches every entry recursively for one whose
            /// conversion equals Some(entity). The first match is used; if there is none the result
            /// is None, so nothing is added to the selected entries. Each conversion scans the
            /// whole entry tree.
            /// </summary>
            public SelectedEntityCollection(SceneGraph sceneGraph, FSharpFunc<Entry, FSharpOption<TEntity>> tryGetEntity)
                : base(sceneGraph.SelectedEntries,
                       tryGetEntity,
                       FSharpFunc<TEntity, FSharpOption<Entry>>.FromConverter(entity =>
                           SeqModule.TryFind(
                               FSharpFunc<Entry, bool>.FromConverter(entry => object.Equals(tryGetEntity.Invoke(entry), FSharpOption<TEntity>.Some(entity))),
                               sceneGraph.Entries.GetAllEntriesRecursively())))
            {
                this.sceneGraph = sceneGraph;

                // Turns the scene graph's PropertyChanged into an F# event. The first two
                // functions subscribe and unsubscribe a handler, and the third wraps an F#
                // callback as a PropertyChangedEventHandler.
                var propertyChanged = RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    FSharpFunc<PropertyChangedEventHandler, Unit>.FromConverter(handler => { sceneGraph.PropertyChanged += handler; return null; }),
                    FSharpFunc<PropertyChangedEventHandler, Unit>.FromConverter(handler => { sceneGraph.PropertyChanged -= handler; return null; }),
                    FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>.FromConverter(callback =>
                        new PropertyChangedEventHandler((sender, args) => FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast(callback, sender, args))));

                // Only changes to the property named SelectedEntry pass this filter, so changes to
                // any other property do not update Top.
                var selectedEntryChanged = EventModule.Filter(
                    FSharpFunc<PropertyChangedEventArgs, bool>.FromConverter(args => string.Equals(args.PropertyName, "SelectedEntry")),
                    propertyChanged);

                var selectedEntityChanged = EventModule.Map(
                    FSharpFunc<PropertyChangedEventArgs, FSharpOption<TEntity>>.FromConverter(_ =>
                    {
                        // The selected entry is read again when the event fires, so the value
                        // always reflects the scene graph's current state.
                        var entry = sceneGraph.SelectedEntry;
                        if (entry == null)
                            return null;
                        // When the selected entry is not a TEntity, this falls back to the first
                        // selected entry that is. The ?? operator works because None is null.
                        return tryGetEntity.Invoke(entry) ?? SeqModule.TryPick(tryGetEntity, sceneGraph.SelectedEntries);
                    }),
                    selectedEntryChanged);

                // The Changeable is fed by the mapped selection events, and Top exposes it to
                // callers.
                top = new Changeable<FSharpOption<TEntity>>(selectedEntityChanged);
            }

            public SceneGraph SceneGraph
            {
                get { return sceneGraph; }
            }

            public IReactive<FSharpOption<TEntity>> Top
            {
                get { return top; }
            }
        }
    }
}
