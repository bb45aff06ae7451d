namespace MoNo.OpenGL
{
    /// <summary>
    /// Shader object parameters of glGetShaderiv.
    /// </summary>
    public enum GLShaderStatus : uint
    {
        ShaderType = 0x8B4F,
        DeleteStatus = 0x8B80,
        CompileStatus = 0x8B81,
        InfoLogLength = 0x8B84,
        SourceLength = 0x8B88,
    }
}
