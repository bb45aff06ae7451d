/*
 * Extension methods that raise event delegates only when a handler is attached, so callers need no
 * null check, plus a replaceable static error callback.
 */
using System;
using System.Windows.Forms;
using MoNo.Ctrl;
using MoNo.Graphics;

namespace MoNo
{
    public static class CtrlUT
    {
        /// <summary>
        /// Calling an extension method on a null delegate is legal, so the null check here is all
        /// that is needed, and it tests the same reference that is then invoked.
        /// </summary>
        public static void Fire(this EventHandler handler, Object sender, EventArgs e) { if (handler != null) handler(sender, e); }
        /// <summary>
        /// Delegates to the overload above with EventArgs.Empty.
        /// </summary>
        public static void Fire(this EventHandler handler, Object sender) { handler.Fire(sender, EventArgs.Empty); }
        public static void Fire(this MouseEventHandler handler, Object sender, MouseEventArgs e) { if (handler != null) handler(sender, e); }
        public static void Fire(this KeyEventHandler handler, Object sender, KeyEventArgs e) { if (handler != null) handler(sender, e); }
        public static void Fire(this KeyPressEventHandler handler, Object sender, KeyPressEventArgs e) { if (handler != null) handler(sender, e); }
        public static void Fire(this PreviewKeyDownEventHandler handler, Object sender, PreviewKeyDownEventArgs e) { if (handler != null) handler(sender, e); }
        public static void Fire(this PaintEventHandler handler, Object sender, PaintEventArgs e) { if (handler != null) handler(sender, e); }
        public static void Fire<TEventArgs>(this EventHandler<TEventArgs> handler, Object sender, TEventArgs e) where TEventArgs : EventArgs { if (handler != null) handler(sender, e); }
        /// <summary>
        /// When the sender is statically an IView, this overload beats the generic one because
        /// IView is more specific than Object.
        /// </summary>
        public static void Fire(this EventHandler<HandleMouseEventArgs> handler, IView view, HandleMouseEventArgs e) { if (handler != null) handler(view, e); }

        /// <summary>
        /// The default shows a modal error box titled with the exception's type name, with the
        /// message and stack trace on separate lines; assigning a new action replaces it
        /// everywhere.
        /// </summary>
        public static Action<Exception> ErrorHandler { get; set; } = (e => System.Windows.Forms.MessageBox.Show(e.Message + "\n" + e.StackTrace, e.GetType().ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error));
    }
}
