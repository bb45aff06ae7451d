/*
 * Adapts between .NET delegates and F# function values and async workflows so that an AsyncRunner
 * can run work and report back. Work is wrapped in an async TryFinally, or a plain try/finally for
 * synchronous delegates, so the runner's End runs however the work finishes, and one variant first
 * moves to a thread-pool thread. Outcomes go through PostToUIThread: a success value is bound to
 * its handler, and a failure is sent to the cancel or error handler by its exception type. The
 * static constructor creates the default runner, and the remaining classes are no-op handlers, a
 * do-nothing progress token and wrappers for delegates of up to four arguments.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MoNo;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Adapters
{
    internal static partial class AsyncBridge
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int InitFlag;

        /// <summary>
        /// Runs once, before AsyncBridge's own static members are first used; the nested classes
        /// have their own type initialisation, and using them does not trigger this constructor.
        /// </summary>
        static AsyncBridge()
        {
            AsyncRunner._default = new AsyncRunner();

            // Volatile.Write has release semantics, so a thread that reads the flag as 1 with a
            // volatile read also sees the runner stored on the line above. Swapping the two lines
            // would let a reader see the flag before the runner is assigned.
            Volatile.Write(ref AsyncRunner.defaultInitialized, 1);
        }
        /// <summary>
        /// Lets an F# unit callback be passed where a delegate taking one object argument is
        /// expected. The state argument is ignored, and null is passed as the unit value.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CallbackInvoker
        {
            public FSharpFunc<Unit, Unit> callback;

            public CallbackInvoker(FSharpFunc<Unit, Unit> callback) => this.callback = callback;

            internal void Invoke(object state) => callback.Invoke(null);
        }
        #region Misc helpers

        /// <summary>
        /// Returns the same already-built computation on every call. Used with Delay so the
        /// computation is reached only when the outer workflow runs.
        /// </summary>
        [Serializable]
        internal class ComputationFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation;

            internal ComputationFunc(FSharpAsync<Unit> computation) => this.computation = computation;

            public override FSharpAsync<Unit> Invoke(Unit unitVar) => computation;
        }

        [Serializable]
        internal partial class RunnerEndFunc : FSharpFunc<Unit, Unit>
        {
            public AsyncRunner @this;

            internal RunnerEndFunc(AsyncRunner @this) => this.@this = @this;

            /// <summary>
            /// Used as the finally part of TryFinallyAsyncFunc: it ends the runner and returns
            /// null, the runtime value of unit.
            /// </summary>
            public override Unit Invoke(Unit unitVar)
            {
                @this.End();

                return null;
            }
        }

        /// <summary>
        /// Has no constructor, so both fields are assigned after construction and must be set
        /// before Invoke.
        /// </summary>
        [Serializable]
        internal class TryFinallyAsyncFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AsyncRunner @this;
            public FSharpAsync<Unit> computation;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Delay defers reaching the computation until the workflow runs. TryFinally then
                // calls End after the computation completes, throws or is cancelled, so the
                // runner's end step is not skipped on failure.
                return DefaultAsyncBuilder
                    .TryFinally(
                                DefaultAsyncBuilder.Delay(new ComputationFunc(computation)),
                                new RunnerEndFunc(@this));
            }
        }

        /// <summary>
        /// Discards the exception and returns unit.
        /// </summary>
        [Serializable]
        internal class IgnoreExceptionFunc : FSharpFunc<Exception, Unit>
        {
            internal IgnoreExceptionFunc() { }
            public override Unit Invoke(Exception _arg1)
            {
                return null;
            }
        }

        [Serializable]
        internal class IgnoreUnitFunc : FSharpFunc<Unit, Unit>
        {
            internal IgnoreUnitFunc() { }
            public override Unit Invoke(Unit _arg1)
            {
                return null;
            }
        }

        /// <summary>
        /// Continuation for Bind: it ignores the unit produced by the thread switch and returns the
        /// stored computation.
        /// </summary>
        [Serializable]
        internal class ReturnComputationFunc<T> : FSharpFunc<Unit, FSharpAsync<T>>
        {
            public FSharpAsync<T> computation;

            internal ReturnComputationFunc(FSharpAsync<T> computation) => this.computation = computation;

            public override FSharpAsync<T> Invoke(Unit _arg1) => computation;
        }

        [Serializable]
        internal class SwitchedBindFunc<T> : FSharpFunc<Unit, FSharpAsync<T>>
        {
            public FSharpAsync<T> computation;

            internal SwitchedBindFunc(FSharpAsync<T> computation) => this.computation = computation;

            public override FSharpAsync<T> Invoke(Unit unitVar)
            {
                // Binding SwitchToThreadPool first makes the computation start on a thread-pool
                // thread rather than the thread that ran the workflow. The switch happens again
                // each time the returned workflow is run.
                return DefaultAsyncBuilder
                    .Bind(FSharpAsync.SwitchToThreadPool(), new ReturnComputationFunc<T>(computation));
            }
        }

        [Serializable]
        internal partial class RunnerEndAction : FSharpFunc<Unit, Unit>
        {
            public AsyncRunner @this;

            internal RunnerEndAction(AsyncRunner @this) => this.@this = @this;

            public override Unit Invoke(Unit unitVar)
            {
                @this.End();

                return null;
            }
        }

        /// <summary>
        /// Same shape as TryFinallyAsyncFunc, but generic in the result, and the thread-pool switch
        /// sits inside the protected part, so End also runs if the workflow is cancelled at the
        /// switch.
        /// </summary>
        [Serializable]
        internal class TryFinallyRunnerFunc<T> : FSharpFunc<Unit, FSharpAsync<T>>
        {
            public AsyncRunner @this;
            public FSharpAsync<T> computation;

            public override FSharpAsync<T> Invoke(Unit unitVar)
            {
                return DefaultAsyncBuilder
                    .TryFinally(
                                DefaultAsyncBuilder.Delay(new SwitchedBindFunc<T>(computation)),
                                new RunnerEndAction(@this));
            }
        }
        /// <summary>
        /// Captures a result together with its handler, so the pair can be queued as one unit
        /// callback and invoked later with that value.
        /// </summary>
        [Serializable]
        internal class BoundSuccessFunc<T> : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<T, Unit> onSuccess;
            public T Value;

            internal BoundSuccessFunc(FSharpFunc<T, Unit> onSuccess, T value)
            {
                this.onSuccess = onSuccess;
                this.Value = value;
            }

            public override Unit Invoke(Unit unitVar0) => onSuccess.Invoke(Value);
        }

        [Serializable]
        internal class PostSuccessFunc<T> : FSharpFunc<T, Unit>
        {
            public AsyncRunner @this;
            public FSharpFunc<T, Unit> onSuccess;

            /// <summary>
            /// Runs on whichever thread delivered the result. onSuccess is not called here; it is
            /// handed to PostToUIThread with the result already bound.
            /// </summary>
            public override Unit Invoke(T result)
            {
                @this.PostToUIThread(new BoundSuccessFunc<T>(onSuccess, result));

                return null;
            }
        }

        [Serializable]
        internal class ErrorOrCancelFunc : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<Exception, Unit> onError;
            public FSharpFunc<Unit, Unit> onCancel;
            public Exception Error;

            /// <summary>
            /// The three fields are fixed at construction, so the exception to route is captured
            /// when the callback is posted, not when it runs.
            /// </summary>
            internal ErrorOrCancelFunc(FSharpFunc<Exception, Unit> onError, FSharpFunc<Unit, Unit> onCancel, Exception error)
            {
                this.onError = onError;
                this.onCancel = onCancel;
                this.Error = error;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // OperationCanceledException and any subclass go to onCancel; every other
                // exception, and a null Error, go to onError. For example, a TaskCanceledException
                // goes to onCancel.
                var canceled = Error as OperationCanceledException;
                if (canceled != null)
                {
                    return onCancel.Invoke(null);
                }
                return onError.Invoke(Error);
            }
        }

        [Serializable]
        internal class PostErrorFunc : FSharpFunc<Exception, Unit>
        {
            public AsyncRunner @this;
            public FSharpFunc<Exception, Unit> onError;
            public FSharpFunc<Unit, Unit> onCancel;

            /// <summary>
            /// Posts the routing closure instead of calling a handler, so both the cancel-or-error
            /// decision and the handler run inside the posted callback.
            /// </summary>
            public override Unit Invoke(Exception e)
            {
                @this.PostToUIThread(new ErrorOrCancelFunc(onError, onCancel, e));

                return null;
            }
        }

        [Serializable]
        internal class PostCancelFunc : FSharpFunc<OperationCanceledException, Unit>
        {
            public AsyncRunner @this;
            public FSharpFunc<Unit, Unit> onCancel;

            /// <summary>
            /// The exception object is dropped; only onCancel is posted.
            /// </summary>
            public override Unit Invoke(OperationCanceledException _arg2)
            {
                @this.PostToUIThread(onCancel);

                return null;
            }
        }
        /// <summary>
        /// Synchronous counterpart of the async wrappers: End runs after the action whether it
        /// returns or throws, and an exception from the action still propagates after End.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class RunAndEndAction
        {
            public AsyncRunner @this;
            public Action computation;

            internal void Invoke()
            {
                try
                {
                    computation.Invoke();
                }
                finally
                {

                    // If End itself throws here, that exception replaces any exception thrown by
                    // the action.
                    @this.End();
                }
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class RunAndEndFunc<T>
        {
            public AsyncRunner @this;
            public Func<T> computation;

            /// <summary>
            /// The result is held until End has run, so the caller gets the value only after the
            /// runner has ended. If the function throws, End still runs, and the exception
            /// propagates with no result.
            /// </summary>
            internal T Invoke()
            {
                T result;
                try
                {
                    result = computation.Invoke();
                }
                finally
                {

                    @this.End();
                }

                return result;
            }
        }
        #endregion
    }
    internal static class ProgressBridge
    {
        /// <summary>
        /// A token that ignores every report. Push returns the same instance, so nested steps all
        /// share one object. Dispose does nothing, so disposing it repeatedly has no effect.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class NullProgressToken : IProgressToken
        {
            void IProgressToken.Notify(double stepweight) { }

            void IProgressToken.Notify() { }

            IProgressToken IProgressToken.Push(double stepweight, string caption) => this;

            void IDisposable.Dispose() { }
        }
        /// <summary>
        /// Adapts an Action that takes a token to an F# function returning unit.
        /// ProgressFuncWrapper below does the same for a Func and passes its result through.
        /// </summary>
        [Serializable]
        internal class ProgressActionFunc : FSharpFunc<IProgressToken, Unit>
        {
            public Action<IProgressToken> computation;

            internal ProgressActionFunc(Action<IProgressToken> computation) => this.computation = computation;

            public override Unit Invoke(IProgressToken token)
            {
                computation.Invoke(token);

                return null;
            }
        }

        [Serializable]
        internal class ProgressFuncWrapper<TResult> : FSharpFunc<IProgressToken, TResult>
        {
            public Func<IProgressToken, TResult> computation;

            internal ProgressFuncWrapper(Func<IProgressToken, TResult> computation) => this.computation = computation;

            public override TResult Invoke(IProgressToken token) => computation.Invoke(token);
        }
    }
    /// <summary>
    /// Wraps Action and Func delegates of zero to four arguments as F# function values. The
    /// zero-argument forms take unit and ignore it. The two- to four-argument forms derive from
    /// OptimizedClosures, so a call with all arguments at once reaches the delegate directly, while
    /// partial application is handled by the base class.
    /// </summary>
    internal static class DelegateWrappers
    {
        [Serializable]
        internal class ActionThunk0 : FSharpFunc<Unit, Unit>
        {
            public Action action;

            internal ActionThunk0(Action action) => this.action = action;

            public override Unit Invoke(Unit unitVar0)
            {
                // Action forms return null after the call, the runtime value of unit.
                action.Invoke();

                return null;
            }
        }

        [Serializable]
        internal class ActionThunk1<T> : FSharpFunc<T, Unit>
        {
            public Action<T> action;

            internal ActionThunk1(Action<T> action) => this.action = action;

            public override Unit Invoke(T arg)
            {
                action.Invoke(arg);

                return null;
            }
        }

        [Serializable]
        internal class ActionThunk2<T1, T2> : OptimizedClosures.FSharpFunc<T1, T2, Unit>
        {
            public Action<T1, T2> action;

            internal ActionThunk2(Action<T1, T2> action) => this.action = action;

            public override Unit Invoke(T1 arg1, T2 arg2)
            {
                action.Invoke(arg1, arg2);

                return null;
            }
        }

        [Serializable]
        internal class ActionThunk3<T1, T2, T3> : OptimizedClosures.FSharpFunc<T1, T2, T3, Unit>
        {
            public Action<T1, T2, T3> action;

            internal ActionThunk3(Action<T1, T2, T3> action) => this.action = action;

            public override Unit Invoke(T1 arg1, T2 arg2, T3 arg3)
            {
                action.Invoke(arg1, arg2, arg3);

                return null;
            }
        }

        [Serializable]
        internal class ActionThunk4<T1, T2, T3, T4> : OptimizedClosures.FSharpFunc<T1, T2, T3, T4, Unit>
        {
            public Action<T1, T2, T3, T4> action;

            internal ActionThunk4(Action<T1, T2, T3, T4> action) => this.action = action;

            public override Unit Invoke(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
            {
                action.Invoke(arg1, arg2, arg3, arg4);

                return null;
            }
        }

        [Serializable]
        internal class FuncThunk0<TResult> : FSharpFunc<Unit, TResult>
        {
            public Func<TResult> func;

            internal FuncThunk0(Func<TResult> func) => this.func = func;

            public override TResult Invoke(Unit unitVar0)
            {
                return func.Invoke();
            }
        }

        [Serializable]
        internal class FuncThunk1<T, TResult> : FSharpFunc<T, TResult>
        {
            public Func<T, TResult> func;

            internal FuncThunk1(Func<T, TResult> func) => this.func = func;

            public override TResult Invoke(T arg)
            {
                return func.Invoke(arg);
            }
        }

        [Serializable]
        internal class FuncThunk2<T1, T2, TResult> : OptimizedClosures.FSharpFunc<T1, T2, TResult>
        {
            public Func<T1, T2, TResult> func;

            internal FuncThunk2(Func<T1, T2, TResult> func) => this.func = func;

            public override TResult Invoke(T1 arg1, T2 arg2)
            {
                return func.Invoke(arg1, arg2);
            }
        }

        [Serializable]
        internal class FuncThunk3<T1, T2, T3, TResult> : OptimizedClosures.FSharpFunc<T1, T2, T3, TResult>
        {
            public Func<T1, T2, T3, TResult> func;

            internal FuncThunk3(Func<T1, T2, T3, TResult> func) => this.func = func;

            public override TResult Invoke(T1 arg1, T2 arg2, T3 arg3)
            {
                return func.Invoke(arg1, arg2, arg3);
            }
        }

        [Serializable]
        internal class FuncThunk4<T1, T2, T3, T4, TResult> : OptimizedClosures.FSharpFunc<T1, T2, T3, T4, TResult>
        {
            public Func<T1, T2, T3, T4, TResult> func;

            internal FuncThunk4(Func<T1, T2, T3, T4, TResult> func) => this.func = func;

            public override TResult Invoke(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
            {
                return func.Invoke(arg1, arg2, arg3, arg4);
            }
        }
    }
}
