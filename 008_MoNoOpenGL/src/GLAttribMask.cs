namespace MoNo.OpenGL
{
    /// <summary>
    /// Attribute groups saved by glPushAttrib.
    /// </summary>
    [System.Flags]
    public enum GLAttribMask : uint
    {
        GL_VIEWPORT_BIT = 0x00000800,
    }
}
