namespace MoNo.OpenGL
{
    /// <summary>
    /// Texture state read through glGetIntegerv.
    /// </summary>
    public enum GLTextureStateVariable : uint
    {
        MaxTextureSize = 0x0D33,
        ActiveTexture = 0x84E0,
        MaxTextureUnits = 0x84E2,
    }
}
