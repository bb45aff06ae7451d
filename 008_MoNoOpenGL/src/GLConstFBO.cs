namespace MoNo.OpenGL
{
    /// <summary>
    /// Framebuffer object targets.
    /// </summary>
    public static class GLConstFBO
    {
        public const uint GL_FRAMEBUFFER = 0x8D40;
        public const uint GL_RENDERBUFFER = 0x8D41;
    }
}
