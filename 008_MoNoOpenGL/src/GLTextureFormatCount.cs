namespace MoNo.OpenGL
{
    /// <summary>
    /// Sized internal texture formats by component count.
    /// </summary>
    public enum GLTextureFormatCount : uint
    {
        RGB8 = 0x8051,
        RGBA8 = 0x8058,
        RGBA32F = 0x8814,
        RGB32F = 0x8815,
    }
}
