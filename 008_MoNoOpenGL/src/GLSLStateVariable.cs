namespace MoNo.OpenGL
{
    /// <summary>
    /// GLSL state read through glGetIntegerv.
    /// </summary>
    public enum GLSLStateVariable : uint
    {
        CurrentProgram = 0x8B8D,
    }
}
