/*
 * OpenGL face selectors for the front, back or both faces.
 */
namespace MoNo.OpenGL
{
    public enum GLFace : uint
    {
        Front = 0x0404,
        Back = 0x0405,
        FrontAndBack = 0x0408
    }
}
