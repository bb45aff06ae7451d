/*
 * Front and back color buffers, with the same values as GLFace.Front and GLFace.Back.
 */
namespace MoNo.OpenGL
{
    public enum GLScreenBuffer : uint
    {
        Front = 0x0404,
        Back = 0x0405
    }
}
