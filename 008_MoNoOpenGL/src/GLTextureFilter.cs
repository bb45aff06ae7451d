namespace MoNo.OpenGL
{
    /// <summary>
    /// Texture minification and magnification filters.
    /// </summary>
    public enum GLTextureFilter
    {
        Nearest = 0x2600,
        Linear = 0x2601,
        /// <summary>The name 002's TextureDecoration gives Linear.</summary>
        LinearNeighboringPixel = Linear
    }
}
