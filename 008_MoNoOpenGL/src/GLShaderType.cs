namespace MoNo.OpenGL
{
    /// <summary>
    /// Stage a shader object is compiled for.
    /// </summary>
    public enum GLShaderType : uint
    {
        /// <summary>Vertex shader</summary>
        VertexShader = 0x8B31,
        /// <summary>Fragment shader</summary>
        FragmentShader = 0x8B30,
        /// <summary>Geometry shader</summary>
        GeometryShader = 0x8DD9
    }
}
