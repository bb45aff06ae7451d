/*
 * Adapts three kinds of target to IViewContext so callers can use a view, a bare event source or a
 * WinForms Control through one type. NewInstance picks the adapter. ByView forwards every member
 * to the IView. ByControl wraps the Control in ViewEventsByControl and redraws through it.
 * ByViewEvents only exposes events and ignores redraw and cursor requests. Only ByView has scenes;
 * the other two return null from Scenes.
 */
using MoNo.Graphics;
using System.Windows.Forms;
using MoNo.Core;


namespace MoNo.Ctrl
{
    abstract class ViewProxy : IViewContext
    {
        public abstract IViewEvents Events { get; }
        public abstract ISceneHolder Scenes { get; }
        public abstract Cursor Cursor { get; set; }

        public abstract void Invalidate();
        public abstract void Refresh();

        /// <summary>
        /// Viewの代わりとしてのViewProxyを返します
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static ViewProxy NewInstance(IView view)
        {
            return new ByView { _view = view };
        }

        /// <summary>
        /// IViewEventsの代わりとしてのViewProxyを返します
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static ViewProxy NewInstance(IViewEvents events)
        {
            // An IViewEvents that is also an IView gets the full ByView adapter, so its scenes,
            // redraws and cursor are not lost.
            if (events is IView) return NewInstance((IView)events);

            return new ByViewEvents { _events = events };
        }
        /// <summary>
        /// Controlの代わりとしてViewEventsByControlを使うViewProxyを返します
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static ViewProxy NewInstance(Control control)
        {
            return new ByControl { _events = new ViewEventsByControl(control) };
        }

        private class ByView : ViewProxy
        {
            public IView _view;
            public override IViewEvents Events { get { return _view.Events; } }
            public override ISceneHolder Scenes { get { return _view.SceneGraph; } }

            public override void Invalidate()
            {
                _view.Invalidate();
            }

            public override void Refresh()
            {
                _view.Refresh();
            }

            public override Cursor Cursor {
                // The view must also be a Control; otherwise the cast throws InvalidCastException.
                get { return ((Control)_view).Cursor; }
                set { ((Control)_view).Cursor = value; }
            }
        }
        private class ByControl : ViewProxy
        {
            public ViewEventsByControl _events;
            public override IViewEvents Events { get { return _events; } }
            /// <summary>
            /// A bare Control has no scene holder, so callers must handle null here.
            /// </summary>
            public override ISceneHolder Scenes { get { return null; } }

            public override void Invalidate()
            {
                _events.Control.Invalidate();
            }

            public override void Refresh()
            {
                _events.Control.Refresh();
            }

            public override Cursor Cursor
            {
                get { return _events.Control.Cursor; }
                set { _events.Control.Cursor = value; }
            }
        }
        private class ByViewEvents : ViewProxy
        {
            public IViewEvents _events;
            public override IViewEvents Events { get { return _events; } }
            public override ISceneHolder Scenes { get { return null; } }

            /// <summary>
            /// There is no control behind these events, so Invalidate and Refresh do nothing.
            /// </summary>
            public override void Invalidate()
            {
            }

            public override void Refresh()
            {
            }

            /// <summary>
            /// Reads always return Cursors.Default and writes are dropped.
            /// </summary>
            public override Cursor Cursor
            {
                get { return Cursors.Default; }
                set {}
            }
        }


    }
}
