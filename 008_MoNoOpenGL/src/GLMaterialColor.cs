namespace MoNo.OpenGL
{
    /// <summary>
    /// Material properties; AmbientAndDiffuse sets both colors in one call.
    /// </summary>
    public enum GLMaterialColor : uint
    {
        /// <summary>ambient color</summary>
        Ambient = 0x1200,
        /// <summary>diffuse color</summary>
        Diffuse = 0x1201,
        /// <summary>ambient and diffuse color</summary>
        AmbientAndDiffuse = 0x1602,
        /// <summary>specular color</summary>
        Specular = 0x1202,
        /// <summary>emission color</summary>
        Emission = 0x1600
    }
}
