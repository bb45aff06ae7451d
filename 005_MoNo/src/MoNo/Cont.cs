using System;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MoNo
{
    /// <summary>
    /// A continuation: given the successor that receives its value, it runs and returns the
    /// session that is still running (Some) or None when it finished at once.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Cont<r, a>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<ISuccessor<r, a>, FSharpOption<r>> item;

        internal Cont(FSharpFunc<ISuccessor<r, a>, FSharpOption<r>> item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Cont<r, a> NewCont(FSharpFunc<ISuccessor<r, a>, FSharpOption<r>> item)
        {
            return new Cont<r, a>(item);
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public FSharpFunc<ISuccessor<r, a>, FSharpOption<r>> Item
        {
            get { return this.item; }
        }

        public int Tag
        {
            get { return 0; }
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Cont
    {
        /// <summary>
        /// Runs cont. A session it leaves running is reported to onSessionStart, and to
        /// onSessionFinish when the workflow ends; then exactly one of onCompleted, onError and
        /// onCanceled is called. With repeat, a completed workflow that waited starts again.
        /// </summary>
        public static void execute<r>(bool repeat, FSharpFunc<Unit, Unit> onCompleted, FSharpFunc<Exception, Unit> onError, FSharpFunc<Unit, Unit> onCanceled,
            FSharpFunc<r, Unit> onSessionStart, FSharpFunc<r, Unit> onSessionFinish, Cont<r, Unit> cont)
        {
            new Executor<r>
            {
                repeat = repeat, onCompleted = onCompleted, onError = onError, onCanceled = onCanceled,
                onSessionStart = onSessionStart, onSessionFinish = onSessionFinish, cont = cont
            }.Start();
        }

        /// <summary>
        /// Runs the async on the runner when the continuation runs; its result, error or cancel is
        /// handed to the successor on the UI thread.
        /// </summary>
        public static Cont<ISession, T> ofAsync<T>(AsyncRunner runner, FSharpAsync<T> computation)
        {
            return Cont<ISession, T>.NewCont(FSharpFunc<ISuccessor<ISession, T>, FSharpOption<ISession>>.FromConverter(successor =>
            {
                var session = new ChainedSession(runner.Cancel);
                runner.StartWithContinuations(computation,
                    FSharpFunc<T, Unit>.FromConverter(x =>
                    {
                        // A step after the wait that throws ends the workflow with an error.
                        FSharpOption<ISession> next;
                        try { next = successor.OnContinue(x); }
                        catch (Exception e) { session.Continue(null); successor.OnError(e); return null; }
                        session.Continue(next);
                        return null;
                    }),
                    FSharpFunc<Exception, Unit>.FromConverter(e => { session.Continue(null); successor.OnError(e); return null; }),
                    FSharpFunc<Unit, Unit>.FromConverter(_ => { session.Continue(null); successor.OnCancel(); return null; }));
                return FSharpOption<ISession>.Some(session);
            }));
        }

        /// <summary>
        /// Waits for the first value of the observable. Its completion without a value, or an
        /// abort of the session, cancels.
        /// </summary>
        public static Cont<ISession, T> ofObservable<T>(IObservable<T> source)
        {
            return Cont<ISession, T>.NewCont(FSharpFunc<ISuccessor<ISession, T>, FSharpOption<ISession>>.FromConverter(successor =>
            {
                var waiter = new ObservableSession<T> { successor = successor };
                IDisposable subscription = source.Subscribe(waiter);
                if (waiter.finished)
                {
                    subscription.Dispose();
                    return waiter.next;
                }
                waiter.subscription = subscription;
                return FSharpOption<ISession>.Some(waiter);
            }));
        }

        /// <summary>
        /// Runs the progress computation in the background with a token of the progress runner.
        /// </summary>
        public static Cont<ISession, T> ofProgress<T>(ProgressRunner runner, Progress<T> p)
        {
            return ofAsync(runner.AsyncRunner, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(runner.Run(p)))));
        }

        /// <summary>
        /// Session of a workflow: aborting it aborts the step running now, which is this one or a
        /// later one it continued into.
        /// </summary>
        internal sealed class ChainedSession : ISession
        {
            internal Action abort;
            internal FSharpOption<ISession> next;
            internal bool continued;

            internal ChainedSession(Action abort)
            {
                this.abort = abort;
            }

            internal void Continue(FSharpOption<ISession> next)
            {
                this.continued = true;
                this.next = next;
            }

            public void Abort()
            {
                if (!continued)
                    abort();
                else if (next != null)
                    next.Value.Abort();
            }
        }

        internal sealed class ObservableSession<T> : ISession, IObserver<T>
        {
            internal ISuccessor<ISession, T> successor;
            internal IDisposable subscription;
            internal bool finished;
            internal FSharpOption<ISession> next;

            bool Finish()
            {
                if (finished)
                    return false;
                finished = true;
                if (subscription != null)
                    subscription.Dispose();
                return true;
            }

            public void OnNext(T value)
            {
                if (!Finish())
                    return;
                try { next = successor.OnContinue(value); }
                catch (Exception e) { successor.OnError(e); }
            }

            public void OnError(Exception error)
            {
                if (Finish())
                    successor.OnError(error);
            }

            public void OnCompleted()
            {
                if (Finish())
                    successor.OnCancel();
            }

            public void Abort()
            {
                if (Finish())
                    successor.OnCancel();
                else if (next != null)
                    next.Value.Abort();
            }
        }

        internal sealed class Executor<r> : ISuccessor<r, Unit>
        {
            internal bool repeat;
            internal FSharpFunc<Unit, Unit> onCompleted;
            internal FSharpFunc<Exception, Unit> onError;
            internal FSharpFunc<Unit, Unit> onCanceled;
            internal FSharpFunc<r, Unit> onSessionStart;
            internal FSharpFunc<r, Unit> onSessionFinish;
            internal Cont<r, Unit> cont;
            internal FSharpOption<r> session;
            internal bool running;

            internal void Start()
            {
                running = true;
                FSharpOption<r> started;
                try
                {
                    started = cont.Item.Invoke(this);
                }
                catch (Exception e)
                {
                    ((ISuccessor<r, Unit>)this).OnError(e);
                    return;
                }
                // A workflow that ended inside Invoke has already been reported.
                if (started != null && running)
                {
                    session = started;
                    onSessionStart.Invoke(started.Value);
                }
            }

            void End()
            {
                running = false;
                FSharpOption<r> s = session;
                session = null;
                if (s != null)
                    onSessionFinish.Invoke(s.Value);
            }

            FSharpOption<r> ISuccessor<r, Unit>.OnContinue(Unit x)
            {
                // Only a run that waited in a session starts again: one that completes at once
                // would repeat without end.
                bool waited = session != null;
                End();
                onCompleted.Invoke(null);
                if (repeat && waited)
                    Start();
                return null;
            }

            void ISuccessor<r, Unit>.OnCancel()
            {
                End();
                onCanceled.Invoke(null);
            }

            void ISuccessor<r, Unit>.OnError(Exception e)
            {
                End();
                onError.Invoke(e);
            }
        }

        /// <summary>
        /// Computation expression builder for continuations over ISession.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class Builder
        {
            public Cont<ISession, b> Bind<a, b>(Cont<ISession, a> m, FSharpFunc<a, Cont<ISession, b>> f)
            {
                return Command.BindCont(f, m);
            }

            public Cont<ISession, a> Return<a>(a x)
            {
                return Cont<ISession, a>.NewCont(new Command.ContinueWithValue<a>(x));
            }

            public Cont<ISession, Unit> Zero()
            {
                return Return<Unit>(null);
            }

            public FSharpFunc<Unit, Cont<ISession, a>> Delay<a>(FSharpFunc<Unit, Cont<ISession, a>> f)
            {
                return f;
            }

            /// <summary>
            /// The delayed body is built only when the continuation runs, each time it runs.
            /// </summary>
            public Cont<ISession, a> Run<a>(FSharpFunc<Unit, Cont<ISession, a>> f)
            {
                return Bind(Zero(), f);
            }

            public Cont<ISession, b> Combine<a, b>(Cont<ISession, a> c1, FSharpFunc<Unit, Cont<ISession, b>> f)
            {
                return Bind(c1, FSharpFunc<a, Cont<ISession, b>>.FromConverter(_ => f.Invoke(null)));
            }

            /// <summary>
            /// The resource is disposed when the body's workflow ends, whichever way it ends.
            /// </summary>
            public Cont<ISession, b> Using<a, b>(a resource, FSharpFunc<a, Cont<ISession, b>> f) where a : IDisposable
            {
                return Cont<ISession, b>.NewCont(FSharpFunc<ISuccessor<ISession, b>, FSharpOption<ISession>>.FromConverter(successor =>
                {
                    Cont<ISession, b> body;
                    try
                    {
                        body = f.Invoke(resource);
                    }
                    catch
                    {
                        if (resource != null) resource.Dispose();
                        throw;
                    }
                    return body.Item.Invoke(new DisposingSuccessor<b> { resource = resource, callback = successor });
                }));
            }
        }

        internal sealed class DisposingSuccessor<b> : ISuccessor<ISession, b>
        {
            internal IDisposable resource;
            internal ISuccessor<ISession, b> callback;

            void Dispose()
            {
                if (resource != null) resource.Dispose();
            }

            FSharpOption<ISession> ISuccessor<ISession, b>.OnContinue(b x)
            {
                Dispose();
                return callback.OnContinue(x);
            }

            void ISuccessor<ISession, b>.OnCancel()
            {
                Dispose();
                callback.OnCancel();
            }

            void ISuccessor<ISession, b>.OnError(Exception e)
            {
                Dispose();
                callback.OnError(e);
            }
        }
    }
}
