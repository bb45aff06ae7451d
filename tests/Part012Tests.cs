/*
 * Tests the core library's WPF command wrappers, continuation runner, view-operation plug-in
 * loading, message receiver and undo history. Workflows are built as Cont values from an F#
 * function that receives a successor. Counting bumps a shared counter and continues at once, while
 * Run invokes a workflow with a Capture successor that records the value it continues with. Some
 * tests replace statics (the synchronisation context, the plug-in container and the active
 * history); the collection attribute groups them with other tests that touch the same statics.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Threading;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using MoNo.Core;
using MoNo.Wpf;
using Xunit;

namespace MoNo.Tests
{
    [Collection("MoNo.Core statics")]
    public class Part012Tests
    {
        /// <summary>
        /// The count is a one-element array so the lambda can bump a value the test reads. Calling
        /// OnContinue with unit finishes the workflow at once and returns whatever session the
        /// successor asks for.
        /// </summary>
        private static Cont<ISession, Unit> Counting(int[] count)
        {
            return Cont<ISession, Unit>.NewCont(FSharpFunc<ISuccessor<ISession, Unit>, FSharpOption<ISession>>.FromConverter(k => { count[0]++; return k.OnContinue(null); }));
        }

        [Fact]
        public void CreateWpfCommandRunsAndFollowsItsCanExecuteSource()
        {
            // A plain SynchronizationContext lets the command post CanExecuteChanged without a WPF
            // dispatcher; the event arrives asynchronously, so the test waits on it below.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var can = new Reactive<bool>(false);
            int got = -1;
            var cmd = MoNo.Wpf.Command.createWpfCommand<int>(FSharpOption<IReactive<bool>>.Some(can), FSharpFunc<int, Unit>.FromConverter(x => { got = x; return null; }));
            var changed = new ManualResetEventSlim();
            cmd.CanExecuteChanged += (s, e) => changed.Set();
            Assert.False(cmd.CanExecute(null));
            can.Val = true;
            // Waits up to five seconds for the guard change to be posted.
            Assert.True(changed.Wait(5000));
            Assert.True(cmd.CanExecute(null));
            cmd.Execute(7);
            Assert.Equal(7, got);
            // A parameter of another type runs the action with default(T).
            cmd.Execute("x");
            // default(int) is 0.
            Assert.Equal(0, got);
        }

        [Fact]
        public void WpfContCommandRunsItsWorkflowOnTheRunnerAndHonoursItsGuard()
        {
            var runner = new ContRunner();
            var count = new int[1];
            var guard = new Reactive<bool>(true);
            // Each Execute runs the workflow once through the runner, so two calls leave the count
            // at 2.
            ICommand cmd = MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(runner, FSharpOption<IReactive<bool>>.Some(guard), Counting(count));
            Assert.True(cmd.CanExecute(null));
            cmd.Execute(null);
            cmd.Execute(null);
            Assert.Equal(2, count[0]);
            guard.Val = false;
            Assert.False(cmd.CanExecute(null));
            // With no guard, the command reports that it can execute.
            Assert.True(MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(runner, null, Counting(count)).CanExecute(null));
        }

        [Fact]
        public void ContRunnerAbortsTheSessionLeftRunning()
        {
            var runner = new ContRunner();
            bool aborted = false;
            var session = new SessionStub(() => aborted = true);
            // A workflow that stays open in a session until aborted.
            var cont = Cont<ISession, Unit>.NewCont(FSharpFunc<ISuccessor<ISession, Unit>, FSharpOption<ISession>>.FromConverter(k => FSharpOption<ISession>.Some(session)));
            runner.RunContinuation(cont, null);
            // Aborting calls Abort on the kept session, which sets the flag.
            runner.AbortSession();
            Assert.True(aborted);
        }

        private class SessionStub : ISession
        {
            private readonly Action _abort;
            public SessionStub(Action abort) { _abort = abort; }
            public void Abort() { _abort(); }
        }

        /// <summary>
        /// The Export attribute lets the TypeCatalog offer this type as an IViewOperationPlugin.
        /// </summary>
        [Export(typeof(MoNo.Graphics.IViewOperationPlugin))]
        public class PanPlugin : MoNo.Graphics.IViewOperationPlugin
        {
            /// <summary>
            /// No operation is needed; the test only looks the plug-in up by its Key.
            /// </summary>
            public MoNo.Graphics.ViewOperation Operation { get { return null; } }
            public string Key { get { return "Pan"; } }
            public string Name { get { return "Pan only"; } }
        }

        [Fact]
        public void LoadModulesAnswersTheDefaultPluginForAnUnknownKey()
        {
            // The studio's WPF assemblies cannot load under Mono, so the container is given the
            // plug-in types directly.
            var saved = CoreUT.PluginContainer;
            // The catalog holds just the default plug-in and PanPlugin; the saved container is put
            // back in finally.
            CoreUT.PluginContainer = new CompositionContainer(new TypeCatalog(typeof(MoNo.Graphics.DefaultViewOperationPlugin), typeof(PanPlugin)));
            try
            {
                var container = MoNo.Graphics.ViewOperationPlugin.loadModules();
                Assert.IsType<PanPlugin>(container.Get("Pan"));
                var standard = container.Get("Default");
                Assert.IsType<MoNo.Graphics.DefaultViewOperationPlugin>(standard);
                Assert.IsType<MoNo.Graphics.StandardViewOperation>(standard.Operation);
                // A key with no plug-in falls back to the container's DefaultValue.
                Assert.Same(container.DefaultValue, container.Get("no such operation"));
            }
            finally
            {
                CoreUT.PluginContainer = saved;
            }
        }

        /// <summary>
        /// A message answered with an int; the subclass AskMore tests that handlers are matched by
        /// message type.
        /// </summary>
        public class Ask : IMessage<int> { public int Q; }
        public class AskMore : Ask { }

        private class Capture<T> : ISuccessor<ISession, T>
        {
            public T Value;
            /// <summary>
            /// Returning None asks for no further session.
            /// </summary>
            public FSharpOption<ISession> OnContinue(T x) { Value = x; return null; }
            public void OnCancel() { }
            /// <summary>
            /// Rethrowing makes a failed workflow throw out of Run, where Assert.Throws can catch
            /// it.
            /// </summary>
            public void OnError(Exception e) { throw e; }
        }

        private static int Run(Cont<ISession, int> cont)
        {
            var k = new Capture<int>();
            // Runs synchronously; Value keeps the default 0 unless OnContinue is called.
            cont.Item.Invoke(k);
            return k.Value;
        }

        [Fact]
        public void ReceiverAnswersWithTheNewestMatchingHandler()
        {
            // Under Mono the Messenger dependency property does not link a messenger to its
            // receiver, so messages are handed to the receiver itself.
            var receiver = new MessageReceiver();
            receiver.RegisterHandler<Ask, int>(new Func<Ask, int>(a => a.Q + 1));
            // A handler for a message type also takes its subclasses.
            Assert.Equal(2, Run(receiver.ReceiveMessage<int>(new AskMore { Q = 1 })));
            receiver.RegisterHandler<AskMore, int>(new Func<AskMore, int>(a => a.Q * 10));
            // The newer AskMore handler now wins for AskMore (1 × 10 = 10), while a plain Ask
            // still reaches the first handler (1 + 1 = 2).
            Assert.Equal(10, Run(receiver.ReceiveMessage<int>(new AskMore { Q = 1 })));
            Assert.Equal(2, Run(receiver.ReceiveMessage<int>(new Ask { Q = 1 })));
        }

        [Fact]
        public void MessageWithoutReceiverFailsWhenRun()
        {
            // Sending only builds the workflow; the receiver is looked up when it runs.
            var pending = new Messenger().Send<int>(new Ask { Q = 5 });
            // The missing receiver reaches the successor's OnError, and Capture rethrows it.
            Assert.Equal("MessageReceiver Not Found", Assert.Throws<Exception>(() => Run(pending)).Message);
        }

        [Fact]
        public void ReactiveMemorableUndoneAndRedoneThroughHistory()
        {
            var m = new ReactiveMemorable<string>("a");
            var h = new History();
            // Edits to memorables are recorded into the active history.
            History.ActiveHistory = h;
            ((IMemorable)m).AddRef();
            // Each assignment followed by Commit makes one undo step: a to b, then b to c.
            m.Val = "b";
            h.Commit();
            m.Val = "c";
            h.Commit();
            h.Undo();
            Assert.Equal("b", m.Val);
            h.Undo();
            Assert.Equal("a", m.Val);
            h.Redo();
            Assert.Equal("b", m.Val);
            // Setting an equal value starts no edit.
            m.Val = "b";
            h.Commit();
            // Undo, undo and redo leave the history at age 1, and the commit after an unchanged
            // value keeps it there.
            Assert.Equal(1, h.CurrentAge);
        }
    }
}
