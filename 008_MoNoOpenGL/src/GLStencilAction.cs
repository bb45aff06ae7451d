/*
 * Stencil buffer actions as OpenGL values; Zero is the plain value 0.
 */
namespace MoNo.OpenGL
{
    public enum GLStencilAction : uint
    {
        Keep = 0x1E00,
        Zero = 0,
        Replace = 0x1E01,
        Incr = 0x1E02,
        Decr = 0x1E03,
        Invert = 0x150A,
        IncrWrap = 0x8507,
        DecrWrap = 0x8508
    }
}
