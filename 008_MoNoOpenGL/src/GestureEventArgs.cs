/*
 * Turns a window message into gesture event data: TryGetFromMessage filters by message number,
 * reads the gesture details through the LParam handle, copies them into read-only fields via the
 * private constructor, then closes the handle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using MoNo.OpenGL;

namespace MoNo.OpenGL
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/ms640204.aspx
    /// </summary>
    public class GestureEventArgs : EventArgs
    {
        public readonly Win32.GF Flags;
        public readonly Win32.GID ID;
        public readonly IntPtr TargetHandle;
        public readonly Point Location;
        public readonly ulong Arguments;
        public bool Handled { get; set; }

        GestureEventArgs(Win32.GESTUREINFO src)
        {
            this.Flags = src.dwFlags;
            this.ID = src.dwID;
            this.TargetHandle = src.hwndTarget;
            this.Location = new Point((int)src.ptsLocation.x, (int)src.ptsLocation.y);
            this.Arguments = src.ullArguments;
        }

        public static GestureEventArgs TryGetFromMessage(Message m)
        {
            // Any other message yields null, so every message can be passed in.
            if (m.Msg != 0x0119) return null;

            var gi = new Win32.GESTUREINFO();
            // GetGestureInfo needs the structure's byte size filled in before the call.
            gi.cbSize = Marshal.SizeOf(typeof(Win32.GESTUREINFO));

            if (!Win32.GetGestureInfo(m.LParam, ref gi)) return null;

            try
            {
                return new GestureEventArgs(gi);
            }
            finally
            {
                // Runs whether or not construction succeeds, and only after a successful read.
                Win32.CloseGestureInfoHandle(m.LParam);
            }
        }
    }
}
