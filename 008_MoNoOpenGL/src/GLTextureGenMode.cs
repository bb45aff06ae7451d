/*
 * Texture coordinate generation modes as OpenGL values, stored as an int-based enum.
 */
namespace MoNo.OpenGL
{
    public enum GLTextureGenMode
    {
        EyeLinear = 0x2400, ObjectLinear = 0x2401, SphereMap = 0x2402,
    }
}
