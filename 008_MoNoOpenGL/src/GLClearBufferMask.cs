namespace MoNo.OpenGL
{
    /// <summary>
    /// Buffers cleared by glClear.
    /// </summary>
    [System.Flags]
    public enum GLClearBufferMask : uint
    {
        DepthBufferBit = 0x00000100,
        StencilBufferBit = 0x00000400,
        ColorBufferBit = 0x00004000,
    }
}
