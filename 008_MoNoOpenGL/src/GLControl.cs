/*
 * Hosts an OpenGL context inside a Windows Forms control and routes touch input. MGL.CreateContext
 * creates the context lazily the first time Context is read. Painting makes the context current,
 * lets Paint handlers draw, logs a GL error and swaps buffers, while resizing resets the viewport
 * and repaints. WndProc turns touch and gesture messages into Touched and Gestured events and
 * records whether the handler set Handled, and the mouse overrides use that flag to drop the mouse
 * message generated from a handled touch.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

namespace MoNo.OpenGL
{
    public class GLControl : UserControl
    {
        MGL.IContext _con;

        public MGL.IContext Context {
            get { if (_con == null) _con = MGL.CreateContext(this); return _con; }
        }
        protected override void Dispose(bool disposing) {
            if (disposing && Context != null) {
                Context.Dispose();
            }

            base.Dispose(disposing);
        }

        protected bool GrabContext() {
            return Context != null && Context.MakeCurrent();
        }
        protected void SwapBuffer() {
            if (Context != null) {
                Context.SwapBuffers();
            }
        }

        /// <summary>
        /// Left empty so no background fill is painted over the GL surface before each frame.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
        }

        /// <summary>
        /// Lets the catch block receive corrupted-state exceptions, such as access violations
        /// inside the driver on .NET Framework, which would otherwise bypass it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void OnPaint(PaintEventArgs e) {

            try {
                // Drawing happens only once the context is current on this thread. base.OnPaint
                // raises Paint so that handlers issue their GL calls before the swap presents the
                // frame.
                if (GrabContext()) {
                    base.OnPaint(e);
                    CheckGLError();
                    Context.SwapBuffers();
                }
            }
            catch (Exception ex) {
                MGL.HandleGLException("GLControl.OnPaint()", ex);
            }
        }

        protected override void OnSizeChanged(EventArgs e) {
            // A zero width or height, as when the control is minimized, is skipped; otherwise the
            // viewport covers the whole control and Invalidate forces a redraw at the new size.
            if (Width != 0 && Height != 0 && GrabContext()) {
                GL.glViewport(0, 0, Width, Height);
                Invalidate();
            }
            base.OnSizeChanged(e);
        }
        

        Boolean isTouchEnabled = false;
        /// <summary>
        /// Whether the system will be fire Mouse*, Touch*, or Gesture* events.
        /// </summary>
        public Boolean IsTouchEnabled {
            get {
                return isTouchEnabled;
            }
            set {
                if (IsTouchOS() == false) return;
                else {
                    // The flag changes only when the requested value differs and the register or
                    // unregister call returns true, so a failed call leaves it unchanged.
                    // Short-circuiting means no call is made for an unchanged value.
                    if ((isTouchEnabled != value) && (value ?
                            Win32.RegisterTouchWindow(Handle, 0) :
                            Win32.UnregisterTouchWindow(Handle))) {
                        isTouchEnabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Defined as the inverse of IsTouchEnabled, so enabling gestures unregisters touch; on an
        /// OS that fails IsTouchOS it stays true.
        /// </summary>
        public Boolean IsGestureEnabled {
            get {
                return !IsTouchEnabled;
            }
            set {
                IsTouchEnabled = !value;
            }
        }
        
        protected override void OnMouseDown(MouseEventArgs e) {
            if (EnsureNotHandledTouchEvent() == false) return;
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            if (EnsureNotHandledTouchEvent() == false) return;
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e) {
            if (EnsureNotHandledTouchEvent() == false) return;
            base.OnMouseMove(e);
        }

        Boolean isTouchEventHandled = false;

        /// <summary>
        /// Returns false only when the last touch or gesture was handled and the current message's
        /// extra info matches TABLET_SIGNATURE under TABLET_MASK. The flag is cleared on every
        /// call, so after a handled touch only the next mouse message is checked.
        /// </summary>
        Boolean EnsureNotHandledTouchEvent() {
            const UInt32 TABLET_MASK = 0xFF515700;
            const UInt32 TABLET_SIGNATURE = 0xFF515700;

            var result = !isTouchEventHandled
                     || ((Win32.GetMessageExtraInfo() & TABLET_MASK) != TABLET_SIGNATURE);
            isTouchEventHandled = false;
            return result;
        }

        public event EventHandler<TouchEventArgs> Touched;
        public event EventHandler<GestureEventArgs> Gestured;
        protected virtual void OnTouched(TouchEventArgs e) {
            if (Touched != null)
                Touched(this, e);
        }
        protected virtual void OnGestured(GestureEventArgs e) {
            if (Gestured != null)
                Gestured(this, e);
        }


        protected override void WndProc(ref Message m) {
            var touchEvt = TouchEventArgs.TryGetFromMesssage(m);
            if (touchEvt != null) {
                OnTouched(touchEvt);
                isTouchEventHandled = touchEvt.Handled;

                // A Result of 1 marks the message as processed, and base.WndProc is not called for
                // it.
                m.Result = new IntPtr(1);
            }
            else {
                var gstEvt = GestureEventArgs.TryGetFromMessage(m);
                if (gstEvt != null) {
                    OnGestured(gstEvt);
                    isTouchEventHandled = gstEvt.Handled;

                    m.Result = new IntPtr(1);
                }
                else {
                    base.WndProc(ref m);
                }
            }
        }

        /// <summary>
        /// GetError is called once, so at most one error code is logged per frame.
        /// </summary>
        private static void CheckGLError() {
            var err = MGL.GetError();
            if (err != GLErrorCode.NoError) {
                Console.WriteLine("Error @ MGL.Control: {0}", err);
            }
        }
        /// <summary>
        /// Accepts a Win32NT version above 6.0: 6.1 and 10.0 pass, while 6.0 and 5.1 do not.
        /// </summary>
        private Boolean IsTouchOS() {
            OperatingSystem winCurrent = Environment.OSVersion;
            if (winCurrent.Platform == PlatformID.Win32NT) {
                if (winCurrent.Version.Major > 6)
                    return true;
                if (winCurrent.Version.Major == 6 && winCurrent.Version.Minor > 0)
                    return true;
            }
            return false;
        }
    }
}
