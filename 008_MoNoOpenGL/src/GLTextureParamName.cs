namespace MoNo.OpenGL
{
    /// <summary>
    /// Texture parameters of glTexParameter*.
    /// </summary>
    public enum GLTextureParamName : uint
    {
        TextureMagFilter = 0x2800,
        TextureMinFilter = 0x2801,
        TextureWrapS = 0x2802,
        TextureWrapT = 0x2803,
        TextureWrapR = 0x8072,
    }
}
