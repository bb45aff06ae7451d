/*
 * Texture wrap modes, repeat or clamp, as OpenGL values.
 */
namespace MoNo.OpenGL
{
    public enum GLTextureWrap
    {
        Repeat = 0x2901,
        Clamp = 0x2900
    }
}
