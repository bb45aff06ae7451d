/*
 * Reports whether the framebuffer entry points are loaded, and wraps a newly generated framebuffer
 * name together with its intended size.
 */
using Impl = MoNo.OpenGL.Impl;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Offscreen buffering --

        #region Offscreen buffering extension

        public static bool FBOIsAvailable { get { return GL.glGenFramebuffers != null; } }

        #endregion // Offscreen buffering extension

        #region IFramebuffer

        public static unsafe IFramebuffer GenFramebuffer(Size2i size)
        {
            // Only the name is generated here; nothing is bound or attached.
            uint id = 0; GL.glGenFramebuffers(1, &id);
            return new Impl.Framebuffer(id, size);
        }

        #endregion // IFramebuffer

        #endregion // -- Offscreen buffering --
    }
}
