namespace MoNo.OpenGL
{
    /// <summary>
    /// Buffer object targets.
    /// </summary>
    public enum GLBufferTargetARB : uint
    {
        ARRAY_BUFFER = 0x8892,
    }
}
