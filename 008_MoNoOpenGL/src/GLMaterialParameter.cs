namespace MoNo.OpenGL
{
    /// <summary>
    /// Material parameters of glMaterial* that are not colours.
    /// </summary>
    public enum GLMaterialParameter : uint
    {
        Shininess = 0x1601,
    }
}
