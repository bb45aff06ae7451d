/*
 * Tests what MoNo.Wpf does outside WPF: an OperationContext passes a view's events, redraws and
 * cursor on to its parent and lets go of them when aborted or when it has no parent. Other tests
 * cover the lookup of highlights by type, the wheel message forwarder on a control with no window,
 * and view commands given something that is not a view.
 */
using System;
using System.Windows.Forms;
using MoNo.Ctrl;
using MoNo.Graphics;
using MoNo.Wpf;
using Xunit;

namespace MoNo.Tests
{
    // Only what MoNo.Wpf holds outside WPF runs here (WPF types do not load under Mono).
    // OperationContext attaches through Operation, which builds and touches Breath (static).
    [Collection("MoNo.Core statics")]
    public class Part001Tests
    {
        /// <summary>
        /// Down raises a left-button press at (10, 20) through the inherited FireMouseDown, so a
        /// test can drive the events a context listens to.
        /// </summary>
        private class Events : ViewEvents
        {
            public void Down()
            {
                FireMouseDown(this, new ViewMouseEventArgs(null, new MouseEventArgs(MouseButtons.Left, 1, 10, 20, 0)));
            }
        }

        /// <summary>
        /// Counts Invalidate and Refresh calls and keeps the last cursor, so each forwarded call
        /// can be checked.
        /// </summary>
        private class Parent : IViewContext
        {
            public readonly Events Source = new Events();
            public readonly SceneHolder Holder = new SceneHolder();
            public int Invalidated, Refreshed;
            public IViewEvents Events { get { return Source; } }
            public ISceneHolder Scenes { get { return Holder; } }
            public Cursor Cursor { get; set; }
            public void Invalidate() { ++Invalidated; }
            public void Refresh() { ++Refreshed; }
        }

        /// <summary>
        /// Draws nothing; the two instances serve only as distinct objects for Assert.Same.
        /// </summary>
        private class Deco : IDecoration
        {
            public void PreDraw(ISceneContext sc) { }
            public void PostDraw(ISceneContext sc) { }
        }

        /// <summary>
        /// Derived reaches a highlight both through its base class and through this interface,
        /// which lets the lookup order be checked.
        /// </summary>
        private interface IMarked { }
        private class Base { }
        private class Derived : Base, IMarked { }

        [Fact]
        public void OperationContextRunsAChildOperationOnItsParentUntilAborted()
        {
            var parent = new Parent();
            var con = new OperationContext(parent);
            var downs = 0;
            con.Events.MouseDown += (s, e) => ++downs;
            parent.Source.Down();
            con.Invalidate();
            con.Refresh();
            con.Cursor = Cursors.Hand;

            Assert.Equal(1, downs);
            Assert.Equal(1, parent.Invalidated);
            Assert.Equal(1, parent.Refreshed);
            Assert.Same(Cursors.Hand, parent.Cursor);
            // While the context is attached, its scenes sit among the parent's world scenes.
            Assert.Contains(con.Scenes.WorldScenes, parent.Holder.WorldScenes);

            var scenes = con.Scenes;
            var aborted = 0;
            con.Aborted += (s, e) => ++aborted;
            ((IOperationContext)con).OnAborted();

            // The abort drops the context's events, takes its scenes out of the parent and resets
            // the parent's cursor to the default; a second press no longer reaches the handler, so
            // downs stays 1.
            Assert.Equal(1, aborted);
            Assert.Null(con.Events);
            Assert.DoesNotContain(scenes.WorldScenes, parent.Holder.WorldScenes);
            Assert.Same(Cursors.Default, parent.Cursor);
            parent.Source.Down();
            Assert.Equal(1, downs);
        }

        [Fact]
        public void OperationContextWithoutParentHasNoOperation()
        {
            // With no parent, forwarding calls do nothing and reads give null, yet OnTerminated
            // still raises Terminated.
            var con = new OperationContext(null);
            var terminated = 0;
            con.Terminated += (s, e) => ++terminated;
            con.Cursor = Cursors.Hand;
            con.Invalidate();
            con.Refresh();

            Assert.Null(con.Events);
            Assert.Null(con.Scenes);
            Assert.Null(con.Cursor);
            ((IOperationContext)con).OnTerminated();
            Assert.Equal(1, terminated);
        }

        [Fact]
        public void HighlightComesFromTheNearestRegisteredTypeElseTheDefault()
        {
            var onBase = new Deco();
            var onInterface = new Deco();
            HighlightRegistry.RegisterHighlight(typeof(Base), onBase);
            try
            {
                Assert.Same(onBase, HighlightRegistry.GetHighlight(typeof(Derived)));
                // FindHighlight matches only the type registered itself, while GetHighlight walks
                // up to Base; a type with no registered ancestor gets DefaultHighlight.
                Assert.Null(HighlightRegistry.FindHighlight(typeof(Derived)));
                Assert.Same(HighlightRegistry.DefaultHighlight, HighlightRegistry.GetHighlight(typeof(Parent)));

                HighlightRegistry.RegisterHighlight(typeof(IMarked), onInterface);
                // The registration on the interface wins over the one on the base class, and
                // removing it brings the base one back.
                Assert.Same(onInterface, HighlightRegistry.GetHighlight(typeof(Derived)));
                Assert.True(HighlightRegistry.RemoveHighlight(typeof(IMarked)));
                Assert.Same(onBase, HighlightRegistry.GetHighlight(typeof(Derived)));
            }
            finally
            {
                // The registry is static, so both registrations are removed even when an assertion
                // fails.
                HighlightRegistry.RemoveHighlight(typeof(Base));
                HighlightRegistry.RemoveHighlight(typeof(IMarked));
            }
        }

        [Fact]
        public void WheelForwarderLeavesAControlWithoutAWindowAlone()
        {
            var control = new Control();
            var forwarder = new MessageForwarder(control, Api.WM_MOUSEWHEEL);
            try
            {
                var m = Message.Create(IntPtr.Zero, Api.WM_MOUSEWHEEL, IntPtr.Zero, IntPtr.Zero);
                // The forwarder declines the message and does not create the control's handle.
                Assert.False(forwarder.PreFilterMessage(ref m));
                Assert.False(control.IsHandleCreated);
                // A viewport closed with its window: the filter still sees wheel messages.
                control.Dispose();
                Assert.False(forwarder.PreFilterMessage(ref m));
            }
            finally
            {
                // Removed from the application's filters so the forwarder sees no messages in
                // later tests.
                Application.RemoveMessageFilter(forwarder);
            }
        }

        [Fact]
        public void ViewCommandsRunOnlyOnAView()
        {
            // Commands refuse null and non-view parameters, and Execute on a string returns
            // without throwing.
            Assert.False(Commands.ViewFit.CanExecute(null));
            Assert.False(Commands.ViewAlign.CanExecute("not a view"));
            Commands.ViewFitXY.Execute("not a view");
        }
    }
}
