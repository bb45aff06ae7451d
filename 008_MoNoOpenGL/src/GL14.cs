namespace MoNo.OpenGL
{
    /// <summary>
    /// Internal texture formats of GL 1.4.
    /// </summary>
    public static class GL14
    {
        /// <summary>
        /// Member values are passed to GL unchanged as enum tokens, so they must not be renumbered.
        /// </summary>
        public enum GLInternalDepthFormat : uint
        {
            DEPTH_COMPONENT16 = 0x81A5,
            DEPTH_COMPONENT32 = 0x81A7,
        }

        public enum GLBaseInternalPixelFormat : uint
        {
            LUMINANCE8 = 0x8040,
            LUMINANCE16 = 0x8042,
            RGB16 = 0x8054,
            RGBA16 = 0x805B,
        }
    }
}
