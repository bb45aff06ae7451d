namespace MoNo.OpenGL
{
    /// <summary>
    /// Buffer object usage hints.
    /// </summary>
    public enum GLBufferUsageARB : uint
    {
        STATIC_DRAW = 0x88E4,
    }
}
