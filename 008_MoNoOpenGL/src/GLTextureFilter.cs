namespace MoNo.OpenGL
{
    /// <summary>
    /// Texture minification and magnification filters.
    /// </summary>
    public enum GLTextureFilter
    {
        Nearest = 0x2600,
        Linear = 0x2601
    }
}
