namespace MoNo.OpenGL
{
    /// <summary>
    /// Clip plane names; plane i is ClipPlane0 + i.
    /// </summary>
    public enum GLClipPlaneName : uint
    {
        ClipPlane0 = 0x3000,
    }
}
