namespace MoNo.OpenGL
{
    /// <summary>
    /// Parameters of glTexGen*.
    /// </summary>
    public enum GLTextureGenParam : uint
    {
        TextureGenMode = 0x2500,
    }
}
