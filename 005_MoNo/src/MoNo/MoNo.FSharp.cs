/*
 * Builds reactive values. Each one holds a current value in Val, raises PropertyChanged with the
 * name "Val" when that value changes, and pushes values to IObservable subscribers, who get the
 * current value first and then each change. The factory functions wrap a constant, a property of
 * an INotifyPropertyChanged source, an IObservable with a starting value, or a source paired with
 * a setter, and they combine reactives through map and bind. The constructors shown set a self
 * reference and initState before subscribing upstream, so events raised during construction
 * already carry the object as sender. Most of the small classes adapt F# functions to
 * PropertyChangedEventHandler delegates and add or remove them on a target's PropertyChanged.
 * Disposing a reactive ends its upstream subscriptions, and reactives built with a disposing step
 * also dispose the value they hold.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using RuntimeHelpers = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers;

namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Reactive
    {
        /// <summary>
        /// Adds handler straight to the source's PropertyChanged. The event built by CreateEvent
        /// passes the delegate given to AddHandler to the attach function, which does +=, so the
        /// handler factory plays no part in this call. OfProperty.Subscribe calls this, and
        /// removeSourceHandler with the same delegate instance undoes it.
        /// </summary>
        internal static void addSourceHandler<a>(Reactive.OfProperty<a> _this, PropertyChangedEventHandler handler, Unit unitVar0)
        {
            INotifyPropertyChanged source = _this.source;
            FSharpFunc<PropertyChangedEventHandler, Unit> attach = new ValueHandlerAttacher(source);
            FSharpFunc<PropertyChangedEventHandler, Unit> detach = new ValueHandlerDetacher(source);
            FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler> createHandler = new ObservableHandlerFactory();
            ((IDelegateEvent<PropertyChangedEventHandler>)RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(attach, detach, createHandler)).AddHandler(handler);
        }


        /// <summary>
        /// Removes handler from the source's PropertyChanged through the detach function. A new
        /// event wrapper is built for this call, which is enough because removal goes by the
        /// delegate passed in, and it must be the same delegate given to addSourceHandler.
        /// </summary>
        internal static void removeSourceHandler<a>(Reactive.OfProperty<a> _this, PropertyChangedEventHandler handler, Unit unitVar0)
        {
            INotifyPropertyChanged source = _this.source;
            FSharpFunc<PropertyChangedEventHandler, Unit> attach = new ObservableHandlerAttacher(source);
            FSharpFunc<PropertyChangedEventHandler, Unit> detach = new ObservableHandlerDetacher(source);
            FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler> createHandler = new PropertyHandlerFactory();
            ((IDelegateEvent<PropertyChangedEventHandler>)RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(attach, detach, createHandler)).RemoveHandler(handler);
        }


        /// <summary>
        /// A constant reactive value.
        /// </summary>
        public static IReactive<a> ofValue<a>(a value)
        {
            // The value never changes, so the result raises no PropertyChanged, and each
            // subscriber gets the value exactly once.
            return new Reactive.OfValue<a>(value);
        }


        /// <summary>
        /// Follows the property that the quotation reads (its last property get) on source.
        /// </summary>
        [CompilationArgumentCounts(new int[]{ 1, 1 })]
        public static IDisposableReactive<a> ofProperty<a>(Microsoft.FSharp.Quotations.FSharpExpr<a> expr, INotifyPropertyChanged source)
        {
            // Only the first name from propnames is used. The reactive reads that property by
            // reflection on every Val, so no value is cached.
            return new Reactive.OfProperty<a>(source, Notification.propnames(expr).Head);
        }


        /// <summary>
        /// Reads follow source; writes go to setter.
        /// </summary>
        [CompilationArgumentCounts(new int[]{ 1, 1 })]
        public static IDisposableReactiveW<a> toTwoWay<a>(FSharpFunc<a, Unit> setter, IReactive<a> source)
        {
            // The result forwards reads, subscriptions and change events to source, while setting
            // Val calls setter. A write shows up as a change only if source itself raises
            // PropertyChanged afterwards.
            return new Reactive.TwoWayReactive<a>(source, setter);
        }


        /// <summary>
        /// Wraps an observable with a starting value. Replaced values, and the value held on
        /// Dispose, go to NoOpSetter, so nothing is released.
        /// </summary>
        [CompilationArgumentCounts(new int[]{ 1, 1 })]
        public static IReactive<a> ofObservable<a>(a init, IObservable<a> o)
        {
            return (IReactive<a>)new Reactive.OfObservable<a>(o, init, new NoOpSetter<a>());
        }


        /// <summary>
        /// Same as ofObservable, except that DisposingSetter disposes each replaced value and, on
        /// Dispose, the value still held, skipping null. The reactive therefore owns the values o
        /// pushes, and callers must not keep using one after it has been replaced.
        /// </summary>
        [CompilationArgumentCounts(new int[]{ 1, 1 })]
        public static IDisposableReactive<a> ofObservableDisposable<a>(a init, IObservable<a> o)where a : IDisposable
        {
            return (IDisposableReactive<a>)new Reactive.OfObservable<a>(o, init, new DisposingSetter<a>());
        }


        [CompilationArgumentCounts(new int[]{ 1, 1 })]
        public static IReactive<b> map<a, b, c>(FSharpFunc<a, b> mapping, c source)
            where c : IReactive<a>
        {
            // The source is used as a plain observable. The reactives defined here push their
            // current value on Subscribe, so the mapped value normally replaces default(b) while
            // the result is being constructed.
            IObservable<b> observable = ObservableModule.Map(mapping, (IObservable<a>)source);
            // default(b) is the start value. Because ObservableValueUpdater drops a value equal to
            // the held one, a first mapped value equal to default(b) raises no change. Example:
            // mapping x to x * 0 over ofValue 7 gives 0, which equals default(int), so the
            // reactive keeps 0 and raises nothing.
            b init = default(b);

            return Reactive.ofObservable(init, observable);
        }


        [CompilationArgumentCounts(new int[]{ 1, 1 })]
        public static IDisposableReactive<b> mapToDisposable<a, b, c>(FSharpFunc<a, b> mapping, c source)
            where b : IDisposable
            where c : IReactive<a>
        {
            // Each mapped value becomes owned by the result: when a different value arrives, the
            // previous one is disposed.
            IObservable<b> observable = ObservableModule.Map(mapping, (IObservable<a>)source);
            // Starts from default(b), which is null for reference types. DisposingSetter skips
            // that null when the first real value replaces it.
            b init = default(b);

            return Reactive.ofObservableDisposable(init, observable);
        }


        [CompilationArgumentCounts(new int[]{ 1, 1 })]
        public static IReactive<c> bind<a, b, c, d>(FSharpFunc<a, b> binder, d source)
            where b : IReactive<c>
            where d : IReactive<a>
        {
            // BinderWrapper only widens the binder's result to IReactive<c>. The Bind takes over
            // the inner reactives the binder returns: each one is disposed, if it implements
            // IDisposable, once source moves on or the Bind is disposed.
            return (IReactive<c>)new Reactive.Bind<a, c>(source, new BinderWrapper<a, c, b>(binder));
        }


        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class OfValue<a> : Reactive.Ref<a>, IReactive<a>
        {
            /// <summary>
            /// Set once in the constructor. Val and Subscribe both return it.
            /// </summary>
            internal a constantValue;

            internal OfValue(a constantValue)
            {
                this.constantValue = constantValue;
            }

            public override a Val
            {
                get
                {
                    return constantValue;
                }

            }

            /// <summary>
            /// Pushes the value once and never calls OnCompleted. The returned disposable does
            /// nothing because no handler was attached.
            /// </summary>
            IDisposable IObservable<a>.Subscribe(IObserver<a> o)
            {
                o.OnNext(constantValue);
                return new EmptyDisposable();
            }

            /// <summary>
            /// Adding and removing handlers are no-ops, since the value cannot change and there is
            /// nothing to notify.
            /// </summary>
            event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
            {
                add
                {
                }

                remove
                {
                }

            }

        }

        /// <summary>
        /// No-op disposable, returned by OfValue.Subscribe and used by Bind as its first
        /// subscription_b, so the first update can dispose subscription_b without a null check.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class EmptyDisposable : IDisposable
        {
            void System.IDisposable.Dispose()
            {
            }

        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class OfObservable<a> : Reactive.Ref<a>, IDisposableReactive<a>
        {
            /// <summary>
            /// Receives each value that gets replaced, and the held value on Dispose: NoOpSetter
            /// for plain values, DisposingSetter for owned ones.
            /// </summary>
            internal FSharpFunc<a, Unit> dispose;
            /// <summary>
            /// Self reference, filled before subscribing, so that changes raised while o is being
            /// subscribed already pass this object as sender.
            /// </summary>
            internal FSharpRef<Reactive.OfObservable<a>> _this;
            /// <summary>
            /// Backs PropertyChanged and also feeds IObservable subscribers through the handlers
            /// Subscribe adds to it.
            /// </summary>
            internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> changed;
            /// <summary>
            /// The last value received, or init until o pushes a different one.
            /// </summary>
            internal a value;
            internal IDisposable subscription;
            /// <summary>
            /// Set to 1 before any subscription. Every member checks it and goes to FailInit when
            /// it is below 1.
            /// </summary>
            internal int initState;

            /// <summary>
            /// Holds init until o pushes; o is subscribed at once, so a source that pushes its
            /// current value on subscription replaces init here.
            /// </summary>
            internal OfObservable(IObservable<a> o, a init, FSharpFunc<a, Unit> dispose)
            {
                // The self reference is set first because ObservableValueUpdater passes
                // _this.contents through CheckThis when it raises changed.
                this._this = new FSharpRef<Reactive.OfObservable<a>>(null);
                this._this.contents = this;
                this.dispose = dispose;
                this.changed = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
                this.value = init;
                // value and initState are set before subscribing, because o may push during
                // Subscribe. The updater then reads value and raises changed synchronously, and
                // handlers may call Val.
                this.initState = 1;
                // The subscription lasts until Dispose, and the updater refers back to this
                // object.
                this.subscription = ObservableModule.Subscribe(new ObservableValueUpdater<a> { _this = this }, o);
            }

            /// <summary>
            /// The subscriber gets the current value at once, then each new one.
            /// </summary>
            IDisposable IObservable<a>.Subscribe(IObserver<a> observer)
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                // Each subscriber gets its own handler on changed, which reads Val on every "Val"
                // change and calls OnNext.
                PropertyChangedEventHandler handler = new PropertyChangedEventHandler(new ObservableForwarder<a>(this, observer).Invoke);
                // The current value is pushed before the handler is added, so the subscriber sees
                // it before any later change.
                observer.OnNext(this.value);
                this.changed.Publish.AddHandler(handler);
                // Disposing the returned object removes only this handler from changed.
                // OnCompleted and OnError are never sent.
                return new TupleSubscription(handler, this.changed.Publish);
            }

            /// <summary>
            /// Returns the held value, not a new read from o.
            /// </summary>
            public override a Val
            {
                get
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    return this.value;
                }

            }

            /// <summary>
            /// Handlers added here share changed with the handlers of IObservable subscribers.
            /// </summary>
            event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
            {
                add
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).AddHandler(value);
                }

                remove
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).RemoveHandler(value);
                }

            }

            /// <summary>
            /// Ends the upstream subscription first, so no new value can arrive, and then hands the
            /// held value to dispose. With DisposingSetter this releases the last value. Handlers
            /// on changed stay attached.
            /// </summary>
            void System.IDisposable.Dispose()
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                this.subscription.Dispose();
                this.dispose.Invoke(this.value);
            }

        }

        /// <summary>
        /// Receives each value from o. object.Equals decides whether it is a change: an equal value
        /// is dropped, and a different one first sends the old value to dispose, then is stored,
        /// then "Val" is raised. Example: holding 3, a push of 3 does nothing, while a push of 4
        /// passes 3 to dispose, stores 4 and raises one PropertyChanged.
        /// </summary>
        [Serializable]
        internal class ObservableValueUpdater<a> : FSharpFunc<a, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Reactive.OfObservable<a> _this;

            public override Unit Invoke(a x)
            {
                Unit matchValue = null;
                // object.Equals also counts two nulls as equal, so pushing null over a held null
                // is dropped.
                if(object.Equals(x, this._this.value))
                {
                    return matchValue;
                }
                else
                {
                    // The old value is released before the new one is stored and before any
                    // handler runs, so a handler that reads Val gets the new value.
                    this._this.dispose.Invoke(this._this.value);
                    this._this.value = x;
                    // The sender is the owner, taken through its self reference. The event args
                    // always name "Val", whatever the upstream value is.
                    this._this.changed.Trigger(LanguagePrimitives.IntrinsicFunctions.CheckThis<Reactive.OfObservable<a>>(this._this._this.contents), new PropertyChangedEventArgs("Val"));
                    return null;
                }
            }

        }

        /// <summary>
        /// Bridges changed to one IObserver. It ignores the event arguments and pushes the owner's
        /// Val as it stands when the event fires.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ObservableForwarder<a>
        {
            public Reactive.OfObservable<a> owner;
            public IObserver<a> observer;

            public ObservableForwarder(Reactive.OfObservable<a> owner, IObserver<a> observer)
            {
                this.owner = owner;
                this.observer = observer;
            }

            internal void Invoke(object sender, PropertyChangedEventArgs e)
            {
                this.observer.OnNext(LanguagePrimitives.IntrinsicFunctions.CheckThis<Reactive.OfObservable<a>>(this.owner._this.contents).Val);
            }

        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class OfProperty<a> : Reactive.Ref<a>, IDisposableReactive<a>
        {
            /// <summary>
            /// The object whose property is followed. Val reads from it, and subscribers attach
            /// directly to its PropertyChanged.
            /// </summary>
            internal INotifyPropertyChanged source;
            /// <summary>
            /// Compared ordinally with the PropertyName of each change event. Events for other
            /// names, or with a null or empty name, are ignored.
            /// </summary>
            internal string name;
            internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> changed;
            /// <summary>
            /// Looked up once with GetProperty on the source's runtime type. The name must be a
            /// public property there for Val to work, because GetProperty returns null when it
            /// finds none.
            /// </summary>
            internal PropertyInfo property;
            /// <summary>
            /// Subscription to the filtered source event that raises "Val" on changed; Dispose ends
            /// it.
            /// </summary>
            internal IDisposable subscription;
            internal int initState;

            /// <summary>
            /// Follows the property called name on source: PropertyChanged for that name is
            /// raised again here as "Val".
            /// </summary>
            internal OfProperty(INotifyPropertyChanged source, string name)
            {
                // A local self reference, handed to PropertyChangeRelay, which uses it as the
                // sender.
                FSharpRef<Reactive.OfProperty<a>> self = new FSharpRef<Reactive.OfProperty<a>>(null);
                self.contents = this;
                this.source = source;
                this.name = name;
                this.changed = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
                this.property = source.GetType().GetProperty(name);
                // initState is set before subscribing, so the relay may raise changed at once.
                this.initState = 1;
                // Wraps the source's PropertyChanged as an F# event. Subscribing through it builds
                // a delegate with HandlerFactory and attaches it with +=, and disposing that
                // subscription detaches it with -=.
                IEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> sourceChanged = RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(new PropertyChangedAttacher(source), new PropertyChangedDetacher(source), new HandlerFactory());
                // Only events whose PropertyName equals name go on.
                IObservable<PropertyChangedEventArgs> named = ObservableModule.Filter(new PropertyNameFilter<a> { _this = this }, sourceChanged);
                // Each event that passes raises "Val" on changed, with this object as sender.
                this.subscription = ObservableModule.Subscribe(new PropertyChangeRelay<a> { _this = this, _this0 = self }, named);
            }

            /// <summary>
            /// The subscriber gets the current value at once, then the value read at each change
            /// of the property on the source.
            /// </summary>
            IDisposable IObservable<a>.Subscribe(IObserver<a> observer)
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                // Unlike the reactives built on changed, each subscriber here attaches its own
                // handler straight to the source, and PropertyNameObserver filters by name before
                // reading Val.
                PropertyChangedEventHandler handler = new PropertyChangedEventHandler(new PropertyNameObserver<a> { _this = this, observer = observer }.Invoke);
                // The current value is pushed before the handler is attached to the source.
                observer.OnNext(this.Val);
                Reactive.addSourceHandler<a>(this, handler, null);
                // Disposing this removes the same handler instance from the source.
                return new SourceHandlerSubscription<a>(this, handler);
            }

            public override a Val
            {
                get
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    // Reads the property again on every call. UnboxGeneric converts the boxed
                    // result to a and fails when the returned object does not fit a.
                    return (a)LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<a>(this.property.GetValue(this.source, null));
                }

            }

            /// <summary>
            /// Handlers added here see changes only through changed, that is, while the
            /// constructor's subscription is alive.
            /// </summary>
            event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
            {
                add
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).AddHandler(value);
                }

                remove
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).RemoveHandler(value);
                }

            }

            /// <summary>
            /// Ends only the relay from the source to changed. Handlers added through Subscribe sit
            /// on the source and are removed by their own disposables.
            /// </summary>
            void System.IDisposable.Dispose()
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                this.subscription.Dispose();
            }

        }

        /// <summary>
        /// Disposable returned by OfProperty.Subscribe. It keeps the handler so that the exact
        /// delegate added to the source can be removed.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SourceHandlerSubscription<a> : IDisposable
        {
            public Reactive.OfProperty<a> _this;
            public PropertyChangedEventHandler handler;

            internal SourceHandlerSubscription(Reactive.OfProperty<a> _this, PropertyChangedEventHandler handler)
            {
                this._this = _this;
                this.handler = handler;
            }

            void System.IDisposable.Dispose()
            {
                Reactive.removeSourceHandler<a>(this._this, this.handler, null);
            }

        }

        [Serializable]
        internal class PropertyChangeRelay<a> : FSharpFunc<PropertyChangedEventArgs, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Reactive.OfProperty<a> _this;
            /// <summary>
            /// Self reference used as sender. Once the constructor has set it, it points to the
            /// same object as _this.
            /// </summary>
            public FSharpRef<Reactive.OfProperty<a>> _this0;

            /// <summary>
            /// Runs for each name-matched change on the source. It drops the source's args and
            /// raises a new "Val" change with the OfProperty as sender.
            /// </summary>
            public override Unit Invoke(PropertyChangedEventArgs _arg5)
            {
                this._this.changed.Trigger(LanguagePrimitives.IntrinsicFunctions.CheckThis<Reactive.OfProperty<a>>(_this0.contents), new PropertyChangedEventArgs("Val"));
                return null;
            }

        }

        /// <summary>
        /// Attach step for the source event of OfProperty: adds the delegate to the target's
        /// PropertyChanged.
        /// </summary>
        [Serializable]
        internal class PropertyChangedAttacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal PropertyChangedAttacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged += eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// Detach step paired with PropertyChangedAttacher: removes the delegate from the target's
        /// PropertyChanged.
        /// </summary>
        [Serializable]
        internal class PropertyChangedDetacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal PropertyChangedDetacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged -= eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// Adapts a curried F# function of sender and args to a PropertyChangedEventHandler.
        /// InvokeFast applies both arguments in one call.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ValueCallbackBridge
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

            public ValueCallbackBridge(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, PropertyChangedEventArgs e)
            {
                FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }

        }

        /// <summary>
        /// Handler factory for the source event of OfProperty. It wraps the callback that the
        /// event's Subscribe builds in a ValueCallbackBridge.
        /// </summary>
        [Serializable]
        internal class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
        {
            internal HandlerFactory()
            {
            }

            public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                return new PropertyChangedEventHandler(new ValueCallbackBridge(callback).Invoke);
            }

        }

        /// <summary>
        /// Filter used by the OfProperty constructor: passes an event only when its PropertyName
        /// equals the followed name, compared ordinally.
        /// </summary>
        [Serializable]
        internal class PropertyNameFilter<a> : FSharpFunc<PropertyChangedEventArgs, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Reactive.OfProperty<a> _this;

            public override bool Invoke(PropertyChangedEventArgs e)
            {
                return string.Equals(e.PropertyName, this._this.name);
            }

        }

        /// <summary>
        /// Per-subscriber handler attached directly to the source. It filters the same way as
        /// PropertyNameFilter and pushes the value read when the event fires.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PropertyNameObserver<a>
        {
            public Reactive.OfProperty<a> _this;
            public IObserver<a> observer;

            internal void Invoke(object sender, PropertyChangedEventArgs e)
            {
                if(string.Equals(e.PropertyName, this._this.name))
                    this.observer.OnNext(this._this.Val);
            }

        }

        /// <summary>
        /// Attach step of the event built in addSourceHandler; it adds the delegate to the target's
        /// PropertyChanged.
        /// </summary>
        [Serializable]
        internal class ValueHandlerAttacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal ValueHandlerAttacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged += eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// Detach step paired with ValueHandlerAttacher in addSourceHandler.
        /// </summary>
        [Serializable]
        internal class ValueHandlerDetacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal ValueHandlerDetacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged -= eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// The same adaptation as ValueCallbackBridge, built by ObservableHandlerFactory.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ObservableCallbackBridge
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

            public ObservableCallbackBridge(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, PropertyChangedEventArgs e)
            {
                FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }

        }

        /// <summary>
        /// Handler factory passed to the event built in addSourceHandler.
        /// </summary>
        [Serializable]
        internal class ObservableHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
        {
            internal ObservableHandlerFactory()
            {
            }

            public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                return new PropertyChangedEventHandler(new ObservableCallbackBridge(callback).Invoke);
            }

        }

        /// <summary>
        /// Attach step of the event built in removeSourceHandler.
        /// </summary>
        [Serializable]
        internal class ObservableHandlerAttacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal ObservableHandlerAttacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged += eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// Detach step used by removeSourceHandler; it removes the delegate from the target's
        /// PropertyChanged.
        /// </summary>
        [Serializable]
        internal class ObservableHandlerDetacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal ObservableHandlerDetacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged -= eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// The same adaptation as the other callback bridges, built by PropertyHandlerFactory.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PropertyCallbackBridge
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

            public PropertyCallbackBridge(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, PropertyChangedEventArgs e)
            {
                FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }

        }

        /// <summary>
        /// Handler factory passed to the event built in removeSourceHandler.
        /// </summary>
        [Serializable]
        internal class PropertyHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
        {
            internal PropertyHandlerFactory()
            {
            }

            public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                return new PropertyChangedEventHandler(new PropertyCallbackBridge(callback).Invoke);
            }

        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class Tuple<a, b> : Reactive.Ref<System.Tuple<a, b>>, IDisposableReactive<System.Tuple<a, b>>
        {
            /// <summary>
            /// The sources of the pair. Val reads both on every call, so the pair is never cached.
            /// </summary>
            internal IReactive<b> source2;
            internal IReactive<a> source1;
            /// <summary>
            /// Self reference that notify uses as the event sender.
            /// </summary>
            internal FSharpRef<Reactive.Tuple<a, b>> _this;
            internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> changed;
            /// <summary>
            /// Upstream subscriptions, both ended by Dispose.
            /// </summary>
            internal IDisposable subscription1;
            internal IDisposable subscription2;
            internal int initState;

            public override System.Tuple<a, b> Val
            {
                get
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    // Builds a new Tuple on every read, with each component as its source holds it
                    // at that moment.
                    return new System.Tuple<a, b>(this.source1.Val, this.source2.Val);
                }

            }

            IDisposable IObservable<System.Tuple<a, b>>.Subscribe(IObserver<System.Tuple<a, b>> observer)
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                // Subscribes through this object's own PropertyChanged. The attacher targets the
                // tuple itself, so the handler ends up on changed through the event accessor
                // below.
                PropertyChangedEventHandler handler = new PropertyChangedEventHandler(new TupleObserverForwarder<a, b>(this, observer).Invoke);
                FSharpFunc<PropertyChangedEventHandler, Unit> attach = new TupleHandlerAttacher(this);
                FSharpFunc<PropertyChangedEventHandler, Unit> detach = new TupleHandlerDetacher(this);
                FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler> createHandler = new TupleHandlerFactory();
                IEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> changedEvent;
                changedEvent = RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(attach, detach, createHandler);
                // Calling the handler with a null sender and null args pushes the current pair
                // before the handler is attached. TupleObserverForwarder ignores both arguments.
                handler.Invoke(null, null);
                ((IDelegateEvent<PropertyChangedEventHandler>)changedEvent).AddHandler(handler);
                // Disposing removes the handler through the same event wrapper, and so from
                // changed.
                return new TupleSubscription(handler, changedEvent);
            }

            event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
            {
                add
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).AddHandler(value);
                }

                remove
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).RemoveHandler(value);
                }

            }

            /// <summary>
            /// Ends both upstream subscriptions. Handlers on changed stay attached.
            /// </summary>
            void System.IDisposable.Dispose()
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                this.subscription1.Dispose();
                this.subscription2.Dispose();
            }

            /// <summary>
            /// Ignores its argument and which source sent it: any update of either component raises
            /// "Val", and readers rebuild the pair. Example: if the second source changes from 2 to
            /// 5 while the first holds "x", Val then gives ("x", 5).
            /// </summary>
            internal void notify<c>(c _arg1)
            {
                this.changed.Trigger(LanguagePrimitives.IntrinsicFunctions.CheckThis<Reactive.Tuple<a, b>>(this._this.contents), new PropertyChangedEventArgs("Val"));
            }

        }

        /// <summary>
        /// Passes a value of the first component's type on to notify.
        /// </summary>
        [Serializable]
        internal class TupleFirstNotifier<a, b> : FSharpFunc<a, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Reactive.Tuple<a, b> _this;

            public override Unit Invoke(a _arg1)
            {
                this._this.notify<a>(_arg1);
                return null;
            }

        }

        /// <summary>
        /// Same as TupleFirstNotifier for the second component. The type parameters are listed in
        /// swapped order, so the function takes b.
        /// </summary>
        [Serializable]
        internal class TupleSecondNotifier<b, a> : FSharpFunc<b, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Reactive.Tuple<a, b> _this;

            public override Unit Invoke(b _arg1)
            {
                this._this.notify<b>(_arg1);
                return null;
            }

        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed partial class TupleObserverForwarder<a, b>
        {
            public Reactive.Tuple<a, b> _this;
            public IObserver<System.Tuple<a, b>> observer;

            public TupleObserverForwarder(Reactive.Tuple<a, b> _this, IObserver<System.Tuple<a, b>> observer)
            {
                this._this = _this;
                this.observer = observer;
            }

            /// <summary>
            /// Reads a new pair from the tuple for each event. It never touches its arguments,
            /// which lets Subscribe call it with nulls for the first push.
            /// </summary>
            internal void Invoke(object sender, PropertyChangedEventArgs e)
            {
                this.observer.OnNext(this._this.Val);
            }

        }

        /// <summary>
        /// Attach step for Tuple.Subscribe. Its target is the tuple itself, so += goes through the
        /// tuple's PropertyChanged accessor into changed.
        /// </summary>
        [Serializable]
        internal class TupleHandlerAttacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal TupleHandlerAttacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged += eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// Detach step paired with TupleHandlerAttacher.
        /// </summary>
        [Serializable]
        internal class TupleHandlerDetacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal TupleHandlerDetacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged -= eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// Callback bridge built by TupleHandlerFactory.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class TupleCallbackBridge
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

            public TupleCallbackBridge(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, PropertyChangedEventArgs e)
            {
                FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }

        }

        /// <summary>
        /// Handler factory of the event built in Tuple.Subscribe.
        /// </summary>
        [Serializable]
        internal class TupleHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
        {
            internal TupleHandlerFactory()
            {
            }

            public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                return new PropertyChangedEventHandler(new TupleCallbackBridge(callback).Invoke);
            }

        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed partial class TupleSubscription : IDisposable
        {
            /// <summary>
            /// The handler to remove on Dispose. OfObservable and Bind also use this class, with
            /// their changed.Publish as the event.
            /// </summary>
            public PropertyChangedEventHandler handler;
            public IEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> changed;

            internal TupleSubscription(PropertyChangedEventHandler handler, IEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> changed)
            {
                this.handler = handler;
                this.changed = changed;
            }

            void System.IDisposable.Dispose()
            {
                ((IDelegateEvent<PropertyChangedEventHandler>)this.changed).RemoveHandler(this.handler);
            }

        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class TwoWayReactive<a> : Reactive.RefW<a>, IDisposableReactiveW<a>
        {
            /// <summary>
            /// The reactive that supplies reads, subscriptions and change events.
            /// </summary>
            internal IReactive<a> source;
            /// <summary>
            /// Receives every write to Val, with no comparison against the current value.
            /// </summary>
            internal FSharpFunc<a, Unit> setter;
            /// <summary>
            /// Raises source's PropertyChanged events again, unchanged, including their
            /// PropertyName.
            /// </summary>
            internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> changed;
            internal IDisposable subscription;
            internal int initState;

            internal TwoWayReactive(IReactive<a> source, FSharpFunc<a, Unit> setter)
            {
                // A local self reference, used as sender by TwoWayChangeRelay.
                FSharpRef<Reactive.TwoWayReactive<a>> self = new FSharpRef<Reactive.TwoWayReactive<a>>(null);
                self.contents = this;
                this.source = source;
                this.setter = setter;
                this.changed = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
                this.initState = 1;
                // source is used as an INotifyPropertyChanged through the attach and detach
                // functions, and every change event it raises is passed on, not just those for
                // "Val".
                IEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> sourceChanged = RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(new TwoWayHandlerAttacher(source), new TwoWayHandlerDetacher(source), new TwoWayHandlerFactory());
                this.subscription = ObservableModule.Subscribe(new TwoWayChangeRelay<a> { _this = this, _this0 = self }, sourceChanged);
            }

            public override a Val
            {
                get
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    // Reads straight from source, so no copy is held here.
                    return this.source.Val;
                }

                set
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    // The write goes only to setter. Val shows the new value only once source
                    // reflects it.
                    this.setter.Invoke(value);
                }

            }

            IDisposable IObservable<a>.Subscribe(IObserver<a> observer)
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                // Subscribers go directly to source, so they receive source's values, and the
                // returned disposable is source's.
                return this.source.Subscribe(observer);
            }

            event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
            {
                add
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).AddHandler(value);
                }

                remove
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).RemoveHandler(value);
                }

            }

            void System.IDisposable.Dispose()
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                // Ends only the relay from source. source itself is not disposed, and subscribers
                // added through Subscribe stay with source.
                this.subscription.Dispose();
            }

        }

        /// <summary>
        /// Attach step for the source event of TwoWayReactive.
        /// </summary>
        [Serializable]
        internal class TwoWayHandlerAttacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal TwoWayHandlerAttacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged += eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// Detach step paired with TwoWayHandlerAttacher.
        /// </summary>
        [Serializable]
        internal class TwoWayHandlerDetacher : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;
            internal TwoWayHandlerDetacher(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged -= eventDelegate;
                return null;
            }

        }

        /// <summary>
        /// Callback bridge built by TwoWayHandlerFactory, applying sender and args to the callback
        /// in one call.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class TwoWayCallbackBridge
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

            public TwoWayCallbackBridge(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, PropertyChangedEventArgs e)
            {
                FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }

        }

        /// <summary>
        /// Handler factory for the source event of TwoWayReactive.
        /// </summary>
        [Serializable]
        internal class TwoWayHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
        {
            internal TwoWayHandlerFactory()
            {
            }

            public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                return new PropertyChangedEventHandler(new TwoWayCallbackBridge(callback).Invoke);
            }

        }

        [Serializable]
        internal class TwoWayChangeRelay<a> : FSharpFunc<PropertyChangedEventArgs, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Reactive.TwoWayReactive<a> _this;
            public FSharpRef<Reactive.TwoWayReactive<a>> _this0;

            /// <summary>
            /// Passes each source event on with the same args, but with this object as sender.
            /// </summary>
            public override Unit Invoke(PropertyChangedEventArgs x)
            {
                this._this.changed.Trigger(LanguagePrimitives.IntrinsicFunctions.CheckThis<Reactive.TwoWayReactive<a>>(_this0.contents), x);
                return null;
            }

        }

        [Serializable]
        internal partial class NoOpSetter<a> : FSharpFunc<a, Unit>
        {
            internal NoOpSetter()
            {
            }

            /// <summary>
            /// Release step for ofObservable. Plain values need no cleanup, so the argument is
            /// ignored.
            /// </summary>
            public override Unit Invoke(a _arg1)
            {
                return null;
            }

        }

        [Serializable]
        internal class DisposingSetter<a> : FSharpFunc<a, Unit>where a : IDisposable
        {
            internal DisposingSetter()
            {
            }

            /// <summary>
            /// Release step for ofObservableDisposable. It disposes the argument unless it is null,
            /// such as the default(b) start value of mapToDisposable.
            /// </summary>
            public override Unit Invoke(a d)
            {
                Unit matchValue = null;
                if(!ReferenceEquals(d, null))
                {
                    a disposable = d;
                    disposable.Dispose();
                    return matchValue;
                }
                else
                {
                    return matchValue;
                }

            }

        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class Bind<a, b> : Reactive.Ref<b>, IDisposableReactive<b>
        {
            /// <summary>
            /// Self reference, set first, used as sender whenever changed is raised.
            /// </summary>
            internal FSharpRef<Reactive.Bind<a, b>> _this;
            internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> changed;
            /// <summary>
            /// The inner reactive built from source's latest value. Val and new subscribers read
            /// from it.
            /// </summary>
            internal IReactive<b> current;
            /// <summary>
            /// Subscription to the changes of current, replaced each time current is.
            /// </summary>
            internal IDisposable subscription_b;
            /// <summary>
            /// Subscription to source that rebuilds current on every value.
            /// </summary>
            internal IDisposable subscription_a;
            internal int initState;

            /// <summary>
            /// Subscribing to source builds the first inner reactive through the binder, as every
            /// later value of source does.
            /// </summary>
            internal Bind(IReactive<a> source, FSharpFunc<a, IReactive<b>> binder)
            {
                this._this = new FSharpRef<Reactive.Bind<a, b>>(null);
                this._this.contents = this;
                this.changed = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
                // A placeholder, so current is never null. The identity check below shows whether
                // source pushed a value during Subscribe.
                IReactive<b> placeholder = new Reactive.OfValue<b>(default(b));
                this.current = placeholder;
                // A no-op, so the first BindUpdater call can dispose subscription_b before there
                // is a real one.
                this.subscription_b = new EmptyDisposable();
                this.initState = 1;
                BindUpdater<a, b> update = new BindUpdater<a, b> { _this = this, binder = binder };
                // The reactives defined here push their value on Subscribe, which runs BindUpdater
                // at once and replaces the placeholder.
                this.subscription_a = ObservableModule.Subscribe(update, source);
                // A source that does not push its value on subscription is read here.
                if(ReferenceEquals(this.current, placeholder))
                    update.Invoke(((IRef<a>)source).Val);
            }

            IDisposable IObservable<b>.Subscribe(IObserver<b> observer)
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                // Subscribers hang on changed, which is raised for each value the inner reactive
                // delivers through subscribe.
                PropertyChangedEventHandler handler = new PropertyChangedEventHandler(new BindObserverForwarder<a, b>(this, observer).Invoke);
                // Pushes the inner value first, before the handler is added.
                observer.OnNext(this.current.Val);
                this.changed.Publish.AddHandler(handler);
                return new TupleSubscription(handler, this.changed.Publish);
            }

            public override b Val
            {
                get
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    return this.current.Val;
                }

            }

            event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
            {
                add
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).AddHandler(value);
                }

                remove
                {
                    if(initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();

                    ((IDelegateEvent<PropertyChangedEventHandler>)(this.changed.Publish)).RemoveHandler(value);
                }

            }

            /// <summary>
            /// Order matters: source is cut first, so no new inner reactive can be built, then the
            /// inner subscription ends, and last the inner reactive is disposed if it is
            /// IDisposable.
            /// </summary>
            void System.IDisposable.Dispose()
            {
                if(initState < 1)
                    LanguagePrimitives.IntrinsicFunctions.FailInit();

                this.subscription_a.Dispose();
                this.subscription_b.Dispose();
                IReactive<b> currentReactive = this.current;
                IDisposable matchValue = currentReactive as IDisposable;
                if(matchValue is IDisposable)
                {
                    IDisposable d = matchValue;
                    d.Dispose();
                }
            }

            internal IDisposable subscribe<c>(IObservable<c> d)
            {
                // Connects an observable to this Bind through Observable.subscribeWeakly, with
                // BindChangeNotifier as the function it runs.
                return Observable.subscribeWeakly<c>(new Reactive.BindChangeNotifier<c, a, b>(this), d);
            }

        }

        [Serializable]
        internal class BindUpdater<a, b> : FSharpFunc<a, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Reactive.Bind<a, b> _this;
            public FSharpFunc<a, IReactive<b>> binder;

            /// <summary>
            /// Runs for each value of source: it disposes the old inner reactive if it is
            /// IDisposable, builds the new one with binder, ends the old inner subscription and
            /// subscribes to the new one. Example: if source goes from 1 to 2 with binder x -&gt;
            /// ofValue (x * 10), Val reads 10 and then 20.
            /// </summary>
            public override Unit Invoke(a c)
            {
                Unit matchValue = null;
                IReactive<b> currentReactive = this._this.current;
                IDisposable matchValue_1 = currentReactive as IDisposable;
                if(matchValue_1 is IDisposable)
                {
                    IDisposable d = matchValue_1;
                    // The previous inner reactive is disposed before binder runs. When the inner
                    // reactives are disposable, binder is expected to return a new one each time,
                    // because the one before has just been disposed.
                    d.Dispose();
                }

                this._this.current = this.binder.Invoke(c);
                this._this.subscription_b.Dispose();
                Reactive.Bind<a, b> owner = this._this;
                currentReactive = this._this.current;
                // The subscription goes through Bind.subscribe, so values from the new inner
                // reactive surface as "Val" changes on the Bind.
                owner.subscription_b = this._this.subscribe<b>(currentReactive);
                return matchValue;
            }

        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class BindObserverForwarder<a, b>
        {
            public Reactive.Bind<a, b> owner;
            public IObserver<b> observer;

            public BindObserverForwarder(Reactive.Bind<a, b> owner, IObserver<b> observer)
            {
                this.owner = owner;
                this.observer = observer;
            }

            /// <summary>
            /// Pushes the Bind's Val as it stands when the event fires, which is the value of
            /// whichever inner reactive is current then.
            /// </summary>
            internal void Invoke(object sender, PropertyChangedEventArgs e)
            {
                this.observer.OnNext(LanguagePrimitives.IntrinsicFunctions.CheckThis<Reactive.Bind<a, b>>(this.owner._this.contents).Val);
            }

        }

        [Serializable]
        internal partial class BindChangeNotifier<c, a, b> : FSharpFunc<c, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Reactive.Bind<a, b> _this;

            internal BindChangeNotifier(Reactive.Bind<a, b> _this)
            {
                this._this = _this;
            }

            /// <summary>
            /// Ignores the value pushed by the inner reactive. Readers take it from Val instead,
            /// and only a "Val" change is raised, with the Bind as sender.
            /// </summary>
            public override Unit Invoke(c d)
            {
                this._this.changed.Trigger(LanguagePrimitives.IntrinsicFunctions.CheckThis<Reactive.Bind<a, b>>(this._this._this.contents), new PropertyChangedEventArgs("Val"));
                return null;
            }

        }

        [Serializable]
        internal partial class BinderWrapper<a, c, b> : FSharpFunc<a, IReactive<c>> where b : IReactive<c>
        {
            /// <summary>
            /// The wrapped binder, which returns the concrete reactive type b.
            /// </summary>
            public FSharpFunc<a, b> binder;

            internal BinderWrapper(FSharpFunc<a, b> binder)
            {
                this.binder = binder;
            }

            /// <summary>
            /// Returns the binder's result typed as IReactive&lt;c&gt;.
            /// </summary>
            public override IReactive<c> Invoke(a x)
            {
                return this.binder.Invoke(x);
            }

        }

        [Serializable]
        [AbstractClass]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public abstract partial class RefW<a> : IRefW<a>, IRef<a>
        {

            /// <summary>
            /// A readable and writable current value. TwoWayReactive implements the setter by
            /// calling its setter function.
            /// </summary>
            public abstract a Val
            {

                get;

                set;

            }

        }


        [Serializable]
        [AbstractClass]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public abstract partial class Ref<a> : IRef<a>
        {

            /// <summary>
            /// The current value. Each derived reactive decides whether it is stored, read by
            /// reflection or read from its sources.
            /// </summary>
            public abstract a Val
            {

                get;

            }

        }

    }
}
