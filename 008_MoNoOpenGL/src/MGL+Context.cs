/*
 * Creates Win32 OpenGL rendering contexts and records the one made current in the shared static
 * _current. A context is built by choosing and setting a pixel format on a window DC or a
 * memory-bitmap DC and then creating the GL context, which the constructor makes current at once.
 * Each successful MakeCurrent runs the actions queued with PostDisposer, so they run while their
 * own context is current. A scoped color-map selection mode turns lighting off and sets a flag
 * that Enable, Color, SetSelectionColor and VertexArrayScope consult.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Win32 = MoNo.OpenGL.Win32;
using WGL = MoNo.OpenGL.WGL;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Context --

        #region CurrentContext

        public static IContext CurrentContext { get { return _current; } }

        #endregion // CurrentContext

        #region IsColorMapSelectionMode / EnterColorMapSelectionMode

        /// <summary>
        /// Both go to the context in _current, so a context must have been made current first.
        /// </summary>
        public static bool IsColorMapSelectionMode { get { return _current.IsColorMapSelectionMode; } }
        public static IDisposable EnterColorMapSelectionMode() { return _current.EnterColorMapSelectionMode(); }

        #endregion // IsColorMapSelectionMode / EnterColorMapSelectionMode

        #region GLException

        public static bool IgnoreGLError { get; set; } = false;

        public static bool ThrowsGLExceptions { get; set; } = false;

        /// <summary>
        /// Writes the location and the exception to standard error, then rethrows the same
        /// exception only when ThrowsGLExceptions is set; otherwise the caller carries on.
        /// </summary>
        public static void HandleGLException(string location, Exception e)
        {
            Console.Error.WriteLine("ERROR @ {0}: {1} / {2}", location, e.GetType().Name, e.Message);

            if (ThrowsGLExceptions) throw e;
        }

        #endregion // GLException

        #region IContext

        public interface IContext : IDisposable
        {
            IntPtr DC { get; }
            IntPtr RC { get; }
            bool IsColorMapSelectionMode { get; }

            IDisposable EnterColorMapSelectionMode();

            bool MakeCurrent();

            void SwapBuffers();

            void CleanUp();

            void PostDisposer(Action disposer);
        }

        class Context : IContext
        {
            #region private

            private readonly IntPtr _dc;
            private IntPtr _rc;
            private bool _colorMapSelectionMode = false;
            private readonly System.Collections.Generic.List<Action> _disposers = new System.Collections.Generic.List<Action>();

            #endregion // private

            /// <summary>
            /// The order of steps matters because Enable ignores lighting changes while the flag is
            /// set. Lighting is saved and switched off before the flag goes up, and on Dispose the
            /// flag is cleared before the saved lighting state is written back; in the other order
            /// both lighting writes would be dropped.
            /// </summary>
            private class ColorMapSelectionMode : IDisposable
            {
                /// <summary>
                /// The field initializer ties the scope to the context that is current when the
                /// scope is made, and Dispose clears the flag on that same context even if another
                /// has become current since.
                /// </summary>
                private readonly Context _con = (Context)CurrentContext;
                private readonly bool _lighting;
                public ColorMapSelectionMode()
                {
                    _lighting = LightingEnabled;
                    LightingEnabled = false;
                    _con._colorMapSelectionMode = true;
                }

                public void Dispose()
                {
                    _con._colorMapSelectionMode = false;
                    LightingEnabled = _lighting;
                }
            }

            /// <summary>
            /// Making the context current here also sets _current, so a context returned by
            /// CreateContext is immediately the one MGL calls act on.
            /// </summary>
            public Context(IntPtr dc, IntPtr rc)
            {
                _dc = dc;
                _rc = rc;
                MakeCurrent();
            }

            #region  IContext members

            public IntPtr DC {  get { return _dc; } }
            public IntPtr RC {  get { return _rc; } }
            public bool IsColorMapSelectionMode {  get { return _colorMapSelectionMode; } }

            public IDisposable EnterColorMapSelectionMode() { return new ColorMapSelectionMode(); }

            /// <summary>
            /// On success _current points here and the queued actions run now, with this context
            /// current; on failure nothing changes and false is returned.
            /// </summary>
            public bool MakeCurrent()
            {
                if (WGL.wglMakeCurrent(_dc, _rc))
                {
                    _current = this;
                    CleanUp();
                    return true;
                }
                return false;
            }

            public void SwapBuffers()
            {
                try
                {
                    WGL.wglSwapBuffers(_dc);
                }
                catch (Exception e)
                {
                    HandleGLException("SwapBuffers()", e);
                }
            }

            public void CleanUp()
            {
                // A disposer may post another one (re-entering the lock): run a copy of the list.
                lock (_disposers)
                {
                    // Copying and clearing before running means an action posted during the loop
                    // is not run in this pass; it waits for the next CleanUp.
                    var disposers = _disposers.ToArray();
                    _disposers.Clear();
                    foreach (Action disposer in disposers)
                    {
                        disposer();
                    }
                }
            }

            public void PostDisposer(Action disposer)
            {
                // Once the context has been disposed (_rc is zero), posted actions are dropped,
                // since no context is left to run them in.
                if (_rc != IntPtr.Zero)
                {
                    lock (_disposers)
                    {
                        _disposers.Add(disposer);
                    }
                }
            }
            #endregion // IContext members

            /// <summary>
            /// Before deleting, queued actions are run with this context current. If it is not
            /// current already, MakeCurrent switches to it and runs CleanUp itself, and the
            /// explicit CleanUp then finds an empty list. If switching fails, the queued actions
            /// are skipped but the context is still deleted. Afterwards a previously current
            /// context that is different and still live is made current again. A second Dispose
            /// does nothing because _rc is zero.
            /// </summary>
            public void Dispose()
            {
                if (_rc != IntPtr.Zero)
                {
                    var prev = _current;
                    if (prev == this || MakeCurrent())
                    {
                        CleanUp();
                    }
                    WGL.wglDeleteContext(_rc);
                    _rc = IntPtr.Zero;
                    if (prev != null && prev != this && prev.RC != IntPtr.Zero)
                    {
                        prev.MakeCurrent();
                    }
                }
            }
        }

        #region CreateContext / CreateOffscreenContext

        public static IContext CreateContext(Control control) { return CreateContextFromHwnd(control.Handle); }

        public static IContext CreateContextFromHwnd(IntPtr hwnd) { return CreateContextFromHwnd(hwnd, MakePixelFormatForWindow(32, 0, 0, 32, 32)); }

        public static IContext CreateContextFromHwnd(IntPtr hwnd, Win32.PIXELFORMATDESCRIPTOR pfd)
        {
            IntPtr dc = Win32.GetDC(hwnd); WGL.wglSwapBuffers(dc);
            return CreateContext(dc, pfd);
        }

        public static IContext CreateOffscreenContext(int width, int height, out IntPtr hbitmap) { return CreateOffscreenContext(width, height, MakePixelFormatForBitmap(32, 0, 0, 32, 32), out hbitmap); }

        /// <summary>
        /// Builds an offscreen target: a memory DC with a DIB section of width × height at the
        /// format's color depth selected into it, so GL renders into the bitmap. The bitmap handle
        /// goes to the caller through hbitmap, and the pointer to its bits is not kept.
        /// </summary>
        public static unsafe IContext CreateOffscreenContext(int width, int height, Win32.PIXELFORMATDESCRIPTOR pfd, out IntPtr hbitmap)
        {
            IntPtr mdc = Win32.CreateCompatibleDC(IntPtr.Zero); WGL.wglSwapBuffers(mdc);
            var bmi = new Win32.BITMAPINFOHEADER(width, height, pfd.cColorBits);
            void* ptr = null;
            hbitmap = Win32.CreateDIBSection(mdc, &bmi, 0, &ptr, IntPtr.Zero, 0);
            Win32.SelectObject(mdc, hbitmap);
            return CreateContext(mdc, pfd);
        }

        /// <summary>
        /// Returns null at the first failing step (no matching format, format not set, or no
        /// context created); on success the new context is already current.
        /// </summary>
        public static IContext CreateContext(IntPtr dc, Win32.PIXELFORMATDESCRIPTOR pfd)
        {
            int fmt = Win32.ChoosePixelFormat(dc, ref pfd);
            if (fmt == 0)
            {
                return null;
            }

            if (Win32.SetPixelFormat(dc, fmt, ref pfd) == 0)
            {
                return null;
            }

            IntPtr rc = WGL.wglCreateContext(dc);
            if (rc == IntPtr.Zero)
            {
                return null;
            }

            return new Context(dc, rc);
        }

        #endregion // CreateContext / CreateOffscreenContext

        #region MakePixelFormat

        /// <summary>
        /// Starts from a zeroed descriptor and fills in the requested bit counts; under the Win32
        /// descriptor rules, an iPixelType of 0 selects RGBA pixels and an iLayerType of 0 selects
        /// the main plane.
        /// </summary>
        public static Win32.PIXELFORMATDESCRIPTOR MakePixelFormat(uint dwFlags, byte cColorBits, byte cAlphaBits, byte cAccumBits, byte cDepthBits, byte cStencilBits)
        {
            Win32.PIXELFORMATDESCRIPTOR pfd = new Win32.PIXELFORMATDESCRIPTOR();
            Win32.ZeroPixelDescriptor(ref pfd);
            pfd.nVersion = 1;
            pfd.dwFlags = dwFlags;
            pfd.iPixelType = 0;
            pfd.cColorBits = cColorBits;
            pfd.cAlphaBits = cAlphaBits;
            pfd.cAccumBits = cAccumBits;
            pfd.cDepthBits = cDepthBits;
            pfd.cStencilBits = cStencilBits;
            pfd.iLayerType = 0;
            return pfd;
        }

        /// <summary>
        /// Window format: double-buffered and drawable to a window. The default overload above asks
        /// for 32 color bits, 0 alpha, 0 accumulation, 32 depth and 32 stencil bits.
        /// </summary>
        public static Win32.PIXELFORMATDESCRIPTOR MakePixelFormatForWindow(byte cColorBits, byte cAlphaBits, byte cAccumBits, byte cDepthBits, byte cStencilBits)
        {
            return MakePixelFormat((uint)Win32.PFD.DOUBLEBUFFER | (uint)Win32.PFD.SUPPORT_OPENGL | (uint)Win32.PFD.DRAW_TO_WINDOW | (uint)Win32.PFD.GENERIC_ACCELERATED, cColorBits, cAlphaBits, cAccumBits, cDepthBits, cStencilBits);
        }

        /// <summary>
        /// Bitmap format: single-buffered and drawable to a bitmap, so it has no back buffer.
        /// </summary>
        public static Win32.PIXELFORMATDESCRIPTOR MakePixelFormatForBitmap(byte cColorBits, byte cAlphaBits, byte cAccumBits, byte cDepthBits, byte cStencilBits)
        {
            return MakePixelFormat((uint)Win32.PFD.SUPPORT_OPENGL | (uint)Win32.PFD.DRAW_TO_BITMAP | (uint)Win32.PFD.GENERIC_FORMAT, cColorBits, cAlphaBits, cAccumBits, cDepthBits, cStencilBits);
        }

        #endregion // MakePixelFormat

        #endregion // IContext

        #endregion // -- Context --
   }
}
