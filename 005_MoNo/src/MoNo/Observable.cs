/*
 * Subscribes an F# callback to an observable through a weak reference, so the source does not keep
 * the callback alive. The returned handle holds the callback strongly. After the callback is
 * collected, the observer disposes its own subscription on the next value.
 */
using System;
using Microsoft.FSharp.Core;

namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Observable
    {
        /// <summary>
        /// Subscribes callback without the source keeping it alive: only the returned subscription
        /// holds it. Once it is collected, the next value ends the subscription.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static IDisposable subscribeWeakly<T>(FSharpFunc<T, Unit> callback, IObservable<T> source)
        {
            var observer = new WeakObserver<T> { target = new WeakReference(callback) };
            IDisposable subscription = source.Subscribe(observer);
            observer.subscription = subscription;
            // Holding the callback in the handle keeps it reachable; once the handle is dropped,
            // the callback can be collected.
            return new WeakSubscription<T> { callback = callback, subscription = subscription };
        }

        internal sealed class WeakObserver<T> : IObserver<T>
        {
            internal WeakReference target;
            internal IDisposable subscription;

            public void OnNext(T value)
            {
                // Target is null once the callback was collected; the observer then ends its
                // subscription instead of calling it.
                var callback = (FSharpFunc<T, Unit>)target.Target;
                if (callback != null)
                    callback.Invoke(value);
                else if (subscription != null)
                    subscription.Dispose();
            }

            /// <summary>
            /// Errors and completion are ignored; the callback only ever sees values.
            /// </summary>
            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }

        internal sealed class WeakSubscription<T> : IDisposable
        {
            internal FSharpFunc<T, Unit> callback;
            internal IDisposable subscription;

            public void Dispose()
            {
                subscription.Dispose();
            }
        }
    }
}
