/*
 * Texture binding targets for 1D, 2D, 3D and rectangle textures, as OpenGL values.
 */
namespace MoNo.OpenGL
{
    public enum GLTextureTarget : uint
    {
        Texture1D = 0x0DE0,
        Texture2D = 0x0DE1,
        Texture3D = 0x806F,
        TextureRect = 0x84F5
    }
}
