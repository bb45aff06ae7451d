/*
 * Matrix stack selectors for fixed-function matrix calls, as OpenGL values.
 */
namespace MoNo.OpenGL
{
    public enum GLMatrixMode : uint
    {
        ModelView = 0x1700,
        Projection = 0x1701,
        Texture = 0x1702,
        Color = 0x1800
    }
}
