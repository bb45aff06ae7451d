using MoNo.OpenGL.GlutImpl;

namespace MoNo.OpenGL
{
    /// <summary>
    /// GLUT's shapes and stroke fonts, drawn by the managed code in GlutImpl, and the GL constants
    /// its callers pass along with them.
    /// </summary>
    public static class GLUT
    {
        public const uint GLUT_STROKE_ROMAN = (uint)GLStrokeFont.Roman;
        public const uint GLUT_STROKE_MONO_ROMAN = (uint)GLStrokeFont.MonoRoman;

        public const uint GL_LINE_LOOP = GL.GL_LINE_LOOP;
        public const uint GL_XOR = 0x1506;
        public const uint GL_MODELVIEW = 0x1700;
        public const uint GL_PROJECTION = 0x1701;
        public const uint GL_RENDER = 0x1C00;
        public const uint GL_SELECT = 0x1C02;
        public const uint GL_COLOR_LOGIC_OP = 0x0BF2;

        public static void glutSolidSphere(double radius, int slices, int stacks) { glutShapes.glutSolidSphere(radius, slices, stacks); }

        public static void glutStrokeCharacter(uint font, int character) { GlutImpl.glutStrokeCharacter.Run(font, character); }
        public static int glutStrokeWidth(uint font, int character) { return GlutImpl.glutStrokeWidth.Run(font, character); }
    }
}
