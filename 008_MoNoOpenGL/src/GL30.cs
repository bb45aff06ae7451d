namespace MoNo.OpenGL
{
    /// <summary>
    /// Floating-point internal texture formats (GL 3.0, ARB_texture_float).
    /// </summary>
    public static class GL30
    {
        public enum GLSizedInternalPixelFormat : uint
        {
            LUMINANCE32F = 0x8818,
            RGBA16F = 0x881A,
            RGB16F = 0x881B,
            LUMINANCE16F = 0x881E,
        }
    }
}
