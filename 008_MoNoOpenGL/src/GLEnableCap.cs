namespace MoNo.OpenGL
{
    /// <summary>
    /// Capabilities switched by glEnable/glDisable, and the client arrays switched by glEnableClientState.
    /// </summary>
    public enum GLEnableCap : uint
    {
        LineStipple = 0x0B24,
        CullFace = 0x0B44,
        Lighting = 0x0B50,
        ColorMaterial = 0x0B57,
        DepthTest = 0x0B71,
        StencilTest = 0x0B90,
        Normalize = 0x0BA1,
        AlphaTest = 0x0BC0,
        AutoNormal = 0x0D80,
        PolygonOffsetPoint = 0x2A01,
        PolygonOffsetLine = 0x2A02,
        PolygonOffsetFill = 0x8037,
        VertexArray = 0x8074,
        NormalArray = 0x8075,
        ColorArray = 0x8076,
        TextureCoordArray = 0x8078,
    }
}
