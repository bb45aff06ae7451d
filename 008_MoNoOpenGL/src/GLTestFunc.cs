/*
 * Comparison functions for per-fragment tests, stored as the OpenGL values 0x0200 through 0x0207.
 */
namespace MoNo.OpenGL
{
    public enum GLTestFunc : uint
    {
        Never = 0x0200,
        Less = 0x0201,
        Greater = 0x0204,
        Equal = 0x0202,
        NotEqual = 0x0205,
        LessOrEqual = 0x0203,
        GreaterOrEqual = 0x0206,
        Always = 0x0207
    }
}
