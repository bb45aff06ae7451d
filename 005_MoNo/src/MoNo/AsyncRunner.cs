using System;
using System.ComponentModel;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Adapters;

namespace MoNo
{
    /// <summary>
    /// Runs asyncs in the background, with a cancellation token that Cancel trips, and hands
    /// their results back to the UI thread it was created on; IsBusy while any run is going.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class AsyncRunner : INotifyPropertyChanged
    {
        internal static AsyncRunner _default;
        internal static int defaultInitialized;

        internal SynchronizationContext context;
        internal CancellationTokenSource cancellation;
        internal int busyCount;
        internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propertyChanged;

        public AsyncRunner()
        {
            this.context = SynchronizationContext.Current;
            this.cancellation = new CancellationTokenSource();
            this.propertyChanged = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
        }

        public static AsyncRunner Default
        {
            get
            {
                // Reading AsyncBridge's field runs its static constructor, which sets _default.
                if (Volatile.Read(ref defaultInitialized) < 1)
                    AsyncBridge.InitFlag = AsyncBridge.InitFlag;
                return _default;
            }
        }

        public CancellationToken CancellationToken
        {
            get { return this.cancellation.Token; }
        }

        public bool IsBusy
        {
            get { return this.busyCount > 0; }
        }

        /// <summary>
        /// Trips the token of the run in progress; the next run gets a fresh token.
        /// </summary>
        public void Cancel()
        {
            this.cancellation.Cancel();
        }

        /// <summary>
        /// Queues f on the UI thread; without a UI context it runs at once on this thread.
        /// </summary>
        public void PostToUIThread(FSharpFunc<Unit, Unit> f)
        {
            if (this.context == null)
                f.Invoke(null);
            else
                this.context.Post(new SendOrPostCallback(new AsyncBridge.CallbackInvoker(f).Invoke), null);
        }

        public FSharpAsync<Unit> SwitchToUIThread()
        {
            if (this.context == null)
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            return FSharpAsync.SwitchToContext(this.context);
        }

        internal void Begin()
        {
            if (this.cancellation.IsCancellationRequested)
                this.cancellation = new CancellationTokenSource();
            if (Interlocked.Increment(ref this.busyCount) == 1)
                this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsBusy"));
        }

        public void End()
        {
            if (Interlocked.Decrement(ref this.busyCount) == 0)
                this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsBusy"));
        }

        /// <summary>
        /// Runs computation on the thread pool under the current token; the continuations run on
        /// the UI thread, an OperationCanceledException counting as a cancel.
        /// </summary>
        public void StartWithContinuations<T>(FSharpAsync<T> computation, FSharpFunc<T, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<Unit, Unit> onCancel)
        {
            this.Begin();
            FSharpAsync.StartWithContinuations(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncBridge.TryFinallyRunnerFunc<T> { @this = this, computation = computation }),
                new AsyncBridge.PostSuccessFunc<T> { @this = this, onSuccess = onSuccess },
                new AsyncBridge.PostErrorFunc { @this = this, onError = onError, onCancel = onCancel },
                new AsyncBridge.PostCancelFunc { @this = this, onCancel = onCancel },
                FSharpOption<CancellationToken>.Some(this.CancellationToken));
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { this.propertyChanged.Publish.AddHandler(value); }
            remove { this.propertyChanged.Publish.RemoveHandler(value); }
        }
    }
}
