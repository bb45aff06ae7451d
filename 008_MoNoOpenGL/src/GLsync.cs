namespace MoNo.OpenGL
{
    /// <summary>
    /// Opaque fence object of the driver; only ever handled through a GLsync pointer.
    /// </summary>
    public struct GLsync
    {
    }
}
