/*
 * Drives the F# reactive values, commands, continuation workflows, progress runner and collection
 * types from C#, with each xUnit fact building its own sources and checking what they report. F
 * turns C# lambdas into F# function values so that builders and module functions taking FSharpFunc
 * can be called, and Unit results are returned as null. Recorder gathers the values an observable
 * pushes, and Log records in order the callbacks that Cont.execute fires, so a fact can compare a
 * whole event sequence with an expected list. The async facts wait on ManualResetEventSlim with a
 * five-second limit, so a workflow that never ends fails the fact instead of stalling the run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using MoNo.CSharpUtils;
using Xunit;

namespace MoNo.Tests
{
    public class Part005Tests
    {
        /// <summary>
        /// Wraps the delegate with FSharpFunc.FromConverter, so each call of the F# function
        /// invokes f once with the same argument.
        /// </summary>
        private static FSharpFunc<A, B> F<A, B>(Func<A, B> f) => FSharpFunc<A, B>.FromConverter(x => f(x));

        /// <summary>
        /// Observer that appends each pushed value and ignores errors and completion, so a fact can
        /// assert on the exact sequence a source emitted.
        /// </summary>
        private class Recorder<T> : IObserver<T>
        {
            public readonly List<T> Values = new List<T>();
            public void OnNext(T value) => Values.Add(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        /// <summary>
        /// Gathers one entry per workflow callback, and a fact compares Events against the sequence
        /// it expects.
        /// </summary>
        private class Log
        {
            public readonly List<string> Events = new List<string>();
            /// <summary>
            /// Passes repeat straight to Cont.execute, with callbacks for completion, error,
            /// cancellation, session start and session finish in that argument order. The error
            /// entry carries the exception message, so a Failure shows up as "error boom".
            /// </summary>
            public void Run(Cont<ISession, Unit> cont, bool repeat = false) =>
                Cont.execute<ISession>(repeat,
                    F<Unit, Unit>(_ => { Events.Add("completed"); return null; }),
                    F<Exception, Unit>(e => { Events.Add("error " + e.Message); return null; }),
                    F<Unit, Unit>(_ => { Events.Add("canceled"); return null; }),
                    F<ISession, Unit>(s => { Events.Add("start"); return null; }),
                    F<ISession, Unit>(s => { Events.Add("finish"); return null; }),
                    cont);
        }

        [Fact]
        public void ReactiveNotifiesAndMapBindFollow()
        {
            var source = new Reactive<int>(1);
            var names = new List<string>();
            ((INotifyPropertyChanged)source).PropertyChanged += (s, e) => names.Add(e.PropertyName);
            var seen = new Recorder<int>();
            ((IObservable<int>)source).Subscribe(seen);
            IReactive<int> doubled = Reactive.map<int, int, Reactive<int>>(F<int, int>(x => x * 2), source);
            var other = new Reactive<int>(100);
            // The bound function picks the inner reactive from the source value: above 5 it is the
            // shared other, and otherwise it is a constant made with Reactive.ofValue.
            IReactive<int> bound = Reactive.bind<int, IReactive<int>, int, Reactive<int>>(
                F<int, IReactive<int>>(x => x > 5 ? (IReactive<int>)other : Reactive.ofValue(x)), source);

            // Assigning 1, the value the source already holds, is expected to add no
            // PropertyChanged entry. names ends with a single "Val" from the change to 7, and seen
            // holds 1 only once.
            source.Val = 1;
            source.Val = 7;
            Assert.Equal(new[] { 1, 7 }, seen.Values);
            Assert.Equal(new[] { "Val" }, names);
            // doubled is derived from the source through map, so after the change to 7 it reads 7
            // * 2 = 14 without any further call.
            Assert.Equal(14, doubled.Val);
            // Source 7 is above 5, so bound reads other (100). A later write to other (101) shows
            // through bound, and lowering the source to 3 switches bound to the constant 3.
            Assert.Equal(100, bound.Val);
            other.Val = 101;
            Assert.Equal(101, bound.Val);
            source.Val = 3;
            Assert.Equal(3, bound.Val);
        }

        [Fact]
        public void ReactiveBoolAndOptionFollowSources()
        {
            var a = new Reactive<bool>(true);
            var b = new Reactive<bool>(false);
            IReactive<bool> both = ReactiveBool.andR(a, b);
            IReactive<bool> notA = ReactiveBool.notR(a);
            // both starts as true && false = false. The later writes to b and then a are expected
            // to flow through andR, and notA reads true once a is false.
            Assert.False(both.Val);
            b.Val = true;
            Assert.True(both.Val);
            a.Val = false;
            Assert.False(both.Val);
            Assert.True(notA.Val);

            var name = new ReactiveOption<string>();
            // MapSome applies the function only to a present value. Before Obj is set the result
            // is None, which reaches C# as null, and after Obj = "abc" it is Some 3.
            IReactive<FSharpOption<int>> length = name.MapSome(s => s.Length);
            Assert.Null(length.Val);
            name.Obj = "abc";
            Assert.Equal(3, length.Val.Value);
        }

        /// <summary>
        /// INotifyPropertyChanged source whose setter raises PropertyChanged for "Count" on every
        /// assignment, even of an equal value.
        /// </summary>
        private class Holder : INotifyPropertyChanged
        {
            private int _count;
            public event PropertyChangedEventHandler PropertyChanged;
            public int Count
            {
                get { return _count; }
                set { _count = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count")); }
            }
        }

        [Fact]
        public void OfPropertyAndTwoWayWriteBack()
        {
            var holder = new Holder();
            // Builds by hand the F# quotation of reading holder.Count: a property get on the
            // constant holder, cast to Expr<int>, which ofProperty takes along with the object
            // itself. count then starts at 0, the first value the recorder sees.
            var expr = FSharpExpr.Cast<int>(FSharpExpr.PropertyGet(FSharpExpr.Value(holder), typeof(Holder).GetProperty("Count"), null));
            IReactive<int> count = Reactive.ofProperty(expr, holder);
            var seen = new Recorder<int>();
            count.Subscribe(seen);
            // Writes to twoWay go to this function, which sets holder.Count. The assertions expect
            // the 5 to reach the holder, the two-way value and count's observer, with one "Val"
            // change reported by twoWay.
            IReactiveW<int> twoWay = Reactive.toTwoWay(F<int, Unit>(x => { holder.Count = x; return null; }), count);
            var names = new List<string>();
            twoWay.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            twoWay.Val = 5;
            Assert.Equal(5, holder.Count);
            Assert.Equal(5, twoWay.Val);
            Assert.Equal(new[] { 0, 5 }, seen.Values);
            Assert.Equal(new[] { "Val" }, names);
        }

        /// <summary>
        /// Its properties raise nothing on their own, so every name the fact records comes from an
        /// explicit RaisePropertyChanged call.
        /// </summary>
        private class Model : Notification.Object
        {
            public int A { get; set; }
            public int B { get; set; }
        }

        [Fact]
        public void NotificationObjectRaisesNamesOfQuotedProperties()
        {
            var model = new Model();
            var names = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (s, e) => names.Add(e.PropertyName);
            // Quotation of reading the named property of model, the form from which
            // RaisePropertyChanged takes a property name.
            FSharpExpr get(string name) => FSharpExpr.PropertyGet(FSharpExpr.Value(model), typeof(Model).GetProperty(name), null);
            // A tuple of property gets raises one event per element in tuple order, B before A. A
            // single property get raises its one name, and a quotation of anything else, here the
            // constant 1, is rejected with ArgumentException.
            model.RaisePropertyChanged(FSharpExpr.NewTuple(Microsoft.FSharp.Collections.ListModule.OfArray(new[] { get("B"), get("A") })));
            model.RaisePropertyChanged(get("A"));
            Assert.Equal(new[] { "B", "A", "A" }, names);
            Assert.Throws<ArgumentException>(() => model.RaisePropertyChanged(FSharpExpr.Value(1)));
        }

        /// <summary>
        /// Exception with the fixed message "boom", so its report can be matched as the log entry
        /// "error boom".
        /// </summary>
        private class Failure : Exception
        {
            public Failure() : base("boom") { }
        }

        [Fact]
        public void ContWorkflowBindsAndReportsErrorAndCancel()
        {
            var cont = Computations.cont;
            var log = new Log();
            var seen = new List<int>();
            // Run delays the body. Return 20 binds x, Return(x + 1) binds y = 21, and Zero ends
            // the workflow, so one value is seen and only "completed" is logged, with none of the
            // start or finish entries that the facts waiting for an event produce.
            log.Run(cont.Run(F<Unit, Cont<ISession, Unit>>(_ =>
                cont.Bind(cont.Return(20), F<int, Cont<ISession, Unit>>(x =>
                    cont.Bind(cont.Return(x + 1), F<int, Cont<ISession, Unit>>(y => { seen.Add(y); return cont.Zero(); })))))));
            Assert.Equal(new[] { 21 }, seen);
            Assert.Equal(new[] { "completed" }, log.Events);

            log = new Log();
            // A throw inside a bound step goes to the error callback with its message, and
            // completion is then not reported.
            log.Run(cont.Bind(cont.Zero(), F<Unit, Cont<ISession, Unit>>(_ => { throw new Failure(); })));
            Assert.Equal(new[] { "error boom" }, log.Events);

            log = new Log();
            // Command.ofArg over a reactive holding None (null in C#) yields a workflow that
            // cancels instead of producing a value, so the bound step never runs and only
            // "canceled" is logged. Execute takes the Unit argument as null.
            var none = new Reactive<FSharpOption<int>>(null);
            Cont<ISession, int> fromArg = Command.ofArg(none).Execute.Invoke(null);
            log.Run(cont.Bind(fromArg, F<int, Cont<ISession, Unit>>(_ => cont.Zero())));
            Assert.Equal(new[] { "canceled" }, log.Events);
        }

        private class Resource : IDisposable
        {
            public bool Disposed;
            /// <summary>
            /// Flag set by Dispose, checked after a reactive or a Using workflow lets go of the
            /// resource.
            /// </summary>
            public void Dispose() => Disposed = true;
        }

        [Fact]
        public void DisposableReactiveDisposesOnlyTheValueItLets()
        {
            var kept = new Resource();
            // With NotifyEquivalent on, assigning the same instance again is expected not to
            // dispose it. Assigning a new Resource disposes the one that was held.
            var reactive = new DisposableReactive<Resource>(kept) { NotifyEquivalent = true };
            reactive.Val = kept;
            Assert.False(kept.Disposed);
            reactive.Val = new Resource();
            Assert.True(kept.Disposed);
        }

        [Fact]
        public void ContUsingDisposesAndLinqSelectsMany()
        {
            var cont = Computations.cont;
            var log = new Log();
            var resource = new Resource();
            // Using hands the body the resource while it is still undisposed, and the resource is
            // disposed once the workflow has run.
            log.Run(cont.Using(resource, F<Resource, Cont<ISession, Unit>>(r => { Assert.False(r.Disposed); return cont.Zero(); })));
            Assert.True(resource.Disposed);

            int result = 0;
            // Query syntax chains the two Create workflows: x = 2, y = 2 * 10 = 20, and select
            // gives 22, which Do passes to the assignment.
            var query = from x in ContUtil.Create(() => 2)
                        from y in ContUtil.Create(() => x * 10)
                        select x + y;
            log.Run(query.Do(v => result = v));
            Assert.Equal(22, result);
            // The same log served the Using run and the query run, so each adds one "completed".
            Assert.Equal(new[] { "completed", "completed" }, log.Events);
        }

        [Fact]
        public void RepeatedWorkflowWaitsForEachEventUntilAborted()
        {
            var cont = Computations.cont;
            var clicks = new FSharpEvent<int>();
            var got = new List<int>();
            ISession session = null;
            var log = new Log();
            // With repeat true the workflow starts over after each completion. A session opens
            // (start) and waits for a click, the click runs the bound step and ends the session
            // (finish, completed), and a new session waits again. start keeps the latest session,
            // so Abort cancels the third one, which logs finish and canceled, and click 3 no
            // longer reaches got.
            Cont.execute<ISession>(true,
                F<Unit, Unit>(_ => { log.Events.Add("completed"); return null; }),
                F<Exception, Unit>(e => { log.Events.Add("error"); return null; }),
                F<Unit, Unit>(_ => { log.Events.Add("canceled"); return null; }),
                F<ISession, Unit>(s => { session = s; log.Events.Add("start"); return null; }),
                F<ISession, Unit>(s => { log.Events.Add("finish"); return null; }),
                cont.Bind(Cont.ofObservable<int>(clicks.Publish), F<int, Cont<ISession, Unit>>(x => { got.Add(x); return cont.Zero(); })));
            clicks.Trigger(1);
            clicks.Trigger(2);
            session.Abort();
            clicks.Trigger(3);
            Assert.Equal(new[] { 1, 2 }, got);
            Assert.Equal(new[] { "start", "finish", "completed", "start", "finish", "completed", "start", "finish", "canceled" }, log.Events);

            log = new Log();
            // A repeated workflow that never waits is expected to complete once instead of
            // looping.
            log.Run(cont.Zero(), true);
            Assert.Equal(new[] { "completed" }, log.Events);
        }

        [Fact]
        public void AsyncSessionCompletesAndAbortCancels()
        {
            var runner = new AsyncRunner();
            var cont = Computations.cont;
            var done = new ManualResetEventSlim();
            var log = new Log();
            ISession session = null;
            var gate = new ManualResetEvent(false);
            var async = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // answer waits for gate before returning 42, so execute returns with the workflow
            // still pending. That lets the fact see a session and a busy runner before it opens
            // the gate.
            FSharpAsync<int> answer = async.Bind(FSharpAsync.AwaitWaitHandle(gate, null), F<bool, FSharpAsync<int>>(_ => async.Return(42)));
            Cont<ISession, Unit> work = cont.Bind(Cont.ofAsync(runner, answer), F<int, Cont<ISession, Unit>>(x =>
            {
                log.Events.Add("got " + x);
                return cont.Zero();
            }));
            Cont.execute<ISession>(false,
                F<Unit, Unit>(_ => { log.Events.Add("completed"); done.Set(); return null; }),
                F<Exception, Unit>(e => { done.Set(); return null; }),
                F<Unit, Unit>(_ => { log.Events.Add("canceled"); done.Set(); return null; }),
                F<ISession, Unit>(s => { session = s; return null; }),
                F<ISession, Unit>(s => { log.Events.Add("finish"); return null; }),
                work);
            Assert.NotNull(session);
            Assert.True(runner.IsBusy);
            gate.Set();
            // The end is awaited through done before the log is read. The bound step's entry comes
            // first, then finish, then completed, and afterwards the runner is no longer busy.
            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { "got 42", "finish", "completed" }, log.Events);
            Assert.False(runner.IsBusy);

            var blocked = new ManualResetEventSlim();
            done.Reset();
            log.Events.Clear();
            Cont.execute<ISession>(false,
                F<Unit, Unit>(_ => { log.Events.Add("completed"); done.Set(); return null; }),
                F<Exception, Unit>(e => { log.Events.Add("error"); done.Set(); return null; }),
                F<Unit, Unit>(_ => { log.Events.Add("canceled"); done.Set(); return null; }),
                F<ISession, Unit>(s => { session = s; return null; }),
                F<ISession, Unit>(s => null),
                Cont.ofAsync(runner, FSharpAsync.Sleep(10000)));
            session.Abort();
            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { "canceled" }, log.Events);
        }

        [Fact]
        public void StepThrowingAfterAWaitReachesTheErrorCallback()
        {
            var cont = Computations.cont;
            var clicks = new FSharpEvent<int>();
            var log = new Log();
            // A step that throws after an event wait reaches the error callback, which is logged
            // after the session's start and finish.
            log.Run(cont.Bind(Cont.ofObservable<int>(clicks.Publish), F<int, Cont<ISession, Unit>>(_ => { throw new Failure(); })));
            clicks.Trigger(1);
            Assert.Equal(new[] { "start", "finish", "error boom" }, log.Events);

            var done = new ManualResetEventSlim();
            string end = null;
            // The same holds after an async wait: the step that follows a short sleep throws, and
            // the fact waits for the end callback and expects the error with its message.
            Cont.execute<ISession>(false,
                F<Unit, Unit>(_ => { end = "completed"; done.Set(); return null; }),
                F<Exception, Unit>(e => { end = "error " + e.Message; done.Set(); return null; }),
                F<Unit, Unit>(_ => { end = "canceled"; done.Set(); return null; }),
                F<ISession, Unit>(s => null),
                F<ISession, Unit>(s => null),
                cont.Bind(Cont.ofAsync(new AsyncRunner(), FSharpAsync.Sleep(10)), F<Unit, Cont<ISession, Unit>>(_ => { throw new Failure(); })));
            Assert.True(done.Wait(5000));
            Assert.Equal("error boom", end);
        }

        [Fact]
        public void CommandRunsWorkflowAndFollowsCanExecute()
        {
            var arg = new Reactive<FSharpOption<string>>(null);
            Command<Unit, string> command = Command.ofArg(arg);
            var enabled = new Reactive<bool>(true);
            // guarded can execute only while the argument is present and the guard is true. None
            // gives false, Some "doc" gives true, and turning enabled off gives false again.
            Command<Unit, string> guarded = Command.guardBy(enabled, command);
            Assert.False(guarded.CanExecute.Val);
            arg.Val = FSharpOption<string>.Some("doc");
            Assert.True(guarded.CanExecute.Val);
            enabled.Val = false;
            Assert.False(guarded.CanExecute.Val);

            var log = new Log();
            string got = null;
            // Executing yields the argument's current value, "doc", to the bound step, and the run
            // completes.
            log.Run(Computations.cont.Bind(guarded.Execute.Invoke(null), F<string, Cont<ISession, Unit>>(s => { got = s; return Computations.cont.Zero(); })));
            Assert.Equal("doc", got);
            Assert.Equal(new[] { "completed" }, log.Events);
        }

        [Fact]
        public void ProgressReportsWeightsInOrder()
        {
            var runner = new ProgressRunner(new AsyncRunner());
            var percentages = new List<int>();
            ((INotifyPropertyChanged)runner).PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "CurrentProgressPercentage") percentages.Add(runner.CurrentProgressPercentage);
            };
            // inner reports half of its own work done through the token, then returns 7.
            Progress<int> inner = new Progress<int>(F<IProgressToken, int>(token => { token.Notify(0.5); return 7; }));
            // Binding a (weight, progress) pair gives inner 0.5 of the whole. Binding a bare 0.25
            // adds a step of that weight before returning x * 2 = 14.
            var p = Computations.progress.Bind(Tuple.Create(0.5, inner), F<int, Progress<int>>(x =>
                Computations.progress.Bind(0.25, F<Unit, Progress<int>>(_ => Computations.progress.Return(x * 2)))));
            Assert.Equal(14, runner.Run(p));
            // The expected list follows the weights: 0 at the start, 25 when inner is half done
            // (0.5 of its 0.5 share), 50 when inner ends, 75 after the 0.25 step and 100 at the
            // end.
            Assert.Equal(new[] { 0, 25, 50, 75, 100 }, percentages);
            Assert.False(runner.IsBusy);
        }

        [Fact]
        public void ImmutarrayMapConcatSum()
        {
            var a = new Immutarray<int>(new[] { 1, 2, 3 });
            Immutarray<int> squares = ImmutarrayModule.map(F<int, int>(x => x * x), a);
            // concat keeps the given order, 1, 2, 3 and then the squares 1, 4, 9, so the sum is 6
            // + 14 = 20.
            Immutarray<int> all = ImmutarrayModule.concat<Immutarray<int>, int>(new[] { a, squares });
            Assert.Equal(new[] { 1, 2, 3, 1, 4, 9 }, all.ToArray());
            Assert.Equal(20, ImmutarrayModule.sum(all));
            // toImmutarray returns a function value, which is applied to the array with Invoke.
            Assert.Equal(new[] { 4, 5 }, Collection.ArrayModule.toImmutarray<int>().Invoke(new[] { 4, 5 }).ToArray());
            // max of an empty array throws ArgumentException instead of returning a default.
            Assert.Throws<ArgumentException>(() => ImmutarrayModule.max(ImmutarrayModule.empty<int>()));
        }

        [Fact]
        public void PriorityQueuesKeepOrder()
        {
            var queue = new PriorityQueue<int, string>();
            foreach (var p in new[] { 5, 1, 4, 2, 3 })
                queue.Enqueue(p, "v" + p);
            var order = new List<int>();
            // Reading First and removing index 0 until the queue is empty is expected to give the
            // priorities in ascending order, whatever the insertion order.
            while (queue.Count > 0)
            {
                order.Add(queue.First().Item1);
                queue.RemoveAt(0);
            }
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, order);

            var map = new PriorityMapQueue<int, string>();
            // Values act as the keys: enqueueing "a" again with priority 9 returns false, while
            // priority 1 returns true and puts "a" first. Remove then drops "a" altogether, and
            // "b" with priority 3 comes first.
            Assert.True(map.Enqueue(5, "a"));
            Assert.True(map.Enqueue(3, "b"));
            Assert.False(map.Enqueue(9, "a"));
            Assert.True(map.Enqueue(1, "a"));
            Assert.Equal("a", map.First().Item2);
            Assert.True(map.Remove("a"));
            Assert.False(map.Contains("a"));
            Assert.Equal("b", map.First().Item2);
        }
    }
}
