namespace MoNo.OpenGL
{
    /// <summary>
    /// Program object parameters of glGetProgramiv.
    /// </summary>
    public enum GLProgramStatus : uint
    {
        /// <summary>
        /// Members are cast to the pname of glGetProgramiv, so each value must stay its GL token.
        /// </summary>
        DeleteStatus = 0x8B80,
        LinkStatus = 0x8B82,
        ValidateStatus = 0x8B83,
        InfoLogLength = 0x8B84,
        AttachedShaders = 0x8B85,
        ActiveUniforms = 0x8B86,
        ActiveUniformMaxLength = 0x8B87,
        ActiveAttributes = 0x8B89,
        ActiveAttributeMaxLength = 0x8B8A,
    }
}
