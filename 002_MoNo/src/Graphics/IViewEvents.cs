/*
 * Input and window events a view raises. Mouse events use ViewMouseEventArgs rather than the
 * WinForms type, while key, paint and size events keep WinForms handlers.
 */
using System;
using MoNo.OpenGL;

namespace MoNo.Graphics
{
    public interface IViewEvents
    {
        event EventHandler<ViewMouseEventArgs> MouseDown;
        event EventHandler<ViewMouseEventArgs> MouseUp;
        event EventHandler<ViewMouseEventArgs> MouseClick;
        event EventHandler<ViewMouseEventArgs> MouseDoubleClick;
        event EventHandler<ViewMouseEventArgs> MouseMove;
        event EventHandler<ViewMouseEventArgs> MouseWheel;
        event System.Windows.Forms.KeyEventHandler KeyDown;
        event System.Windows.Forms.KeyEventHandler KeyUp;
        event System.Windows.Forms.KeyPressEventHandler KeyPress;
        event System.Windows.Forms.PreviewKeyDownEventHandler PreviewKeyDown;
        event EventHandler SizeChanged;
        event System.Windows.Forms.PaintEventHandler Paint;
        /// <summary>
        /// These pair with IView's IsTouchEnabled and IsGestureEnabled switches.
        /// </summary>
        event EventHandler<TouchEventArgs> Touched;
        event EventHandler<GestureEventArgs> Gestured;
    }
}
