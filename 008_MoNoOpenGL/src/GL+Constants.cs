/*
 * OpenGL enum values for the calls in this class; the uint ones match the uint parameters of the
 * extern functions, so they pass without a cast.
 */
namespace MoNo.OpenGL
{
    public static partial class GL
    {
        public const uint GL_LINE_LOOP = 0x0002;
        public const uint GL_QUADS = 0x0007;
        public const uint GL_QUAD_STRIP = 0x0008;
        public const uint GL_POLYGON_BIT = 0x00000008;
        public const uint GL_FRONT_AND_BACK = 0x0408;
        public const uint GL_LINE = 0x1B01;
        public const uint GL_TEXTURE_3D = 0x806F;

        /// <summary>
        /// Unprefixed names, int so that they also fit glTexGeni's int parameter.
        /// </summary>
        public const int ENABLE_BIT = 0x00002000;
        /// <summary>
        /// glPushAttrib takes a uint mask, so these int bits need a cast there.
        /// </summary>
        public const int TEXTURE_BIT = 0x00040000;
        public const int TEXTURE_GEN_S = 0x0C60;
        public const int TEXTURE_GEN_T = 0x0C61;
        public const int S = 0x2000;
        public const int T = 0x2001;
        public const int EYE_LINEAR = 0x2400;
        public const int TEXTURE_GEN_MODE = 0x2500;
        public const int EYE_PLANE = 0x2502;
    }
}
