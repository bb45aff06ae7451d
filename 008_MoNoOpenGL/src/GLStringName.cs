namespace MoNo.OpenGL
{
    /// <summary>
    /// Names of the strings returned by glGetString.
    /// </summary>
    public enum GLStringName : uint
    {
        Vendor = 0x1F00,
        Renderer = 0x1F01,
        Version = 0x1F02,
        Extensions = 0x1F03,
        ShadingLangVersion = 0x8B8C,
    }
}
