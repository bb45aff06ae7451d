namespace MoNo.OpenGL
{
    /// <summary>
    /// Light names; light i is Light0 + i.
    /// </summary>
    public enum GLLightName
    {
        Light0 = 0x4000,
    }
}
