/*
 * Sequential values, not flags, so only one can be chosen at a time.
 */
namespace MoNo.Graphics
{
    public enum ViewOperations
    {
        None = 0,
        Zoom = 1,
        Rotation = 2,
        Pan = 3,
        Perspective = 4,
        Focus = 5,
        Spin = 6,
    }
}
