namespace MoNo.OpenGL
{
    /// <summary>
    /// Texture limits read through glGetIntegerv.
    /// </summary>
    public enum GLTextureEnvCount : uint
    {
        GLMaxTextureCoords = 0x8871,
        GLMaxCombinedTextureImageUnits = 0x8B4D,
    }
}
