namespace MoNo.OpenGL
{
    /// <summary>
    /// Internal formats of renderbuffer storage.
    /// </summary>
    public enum GLInternalFormat : uint
    {
        StencilIndex = 0x1901,
        DepthComponent = 0x1902,
        RGBA = 0x1908,
        DepthStencil = 0x84F9,
    }
}
