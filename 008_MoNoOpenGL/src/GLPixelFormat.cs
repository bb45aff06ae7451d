namespace MoNo.OpenGL
{
    /// <summary>
    /// Pixel formats of glReadPixels, glDrawPixels and texture images.
    /// </summary>
    public enum GLPixelFormat : uint
    {
        StencilIndex = 0x1901,
        DepthComponent = 0x1902,
        Red = 0x1903,
        Green = 0x1904,
        Blue = 0x1905,
        Alpha = 0x1906,
        RGB = 0x1907,
        RGBA = 0x1908,
        BGR = 0x80E0,
        BGRA = 0x80E1,
        DepthStencil = 0x84F9,
    }
}
