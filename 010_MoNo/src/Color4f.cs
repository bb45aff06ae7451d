/*
 * A float RGBA color with channels meant for 0..1. Bytes come in divided by 255 and go back out
 * multiplied by 255 and truncated.
 */
using System;

namespace MoNo
{
    public struct Color4f
    {
        public float R;
        public float G;
        public float B;
        //alpha
        public float A;

        public Color4f(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color4f(Color3f rgb, float a) : this(rgb.R,rgb.G,rgb.B,a) { }

        /// <summary>
        /// Divides by 255, so 255 maps to 1 and 51 maps to 0.2.
        /// </summary>
        public Color4f(byte r, byte g, byte b, byte a) {
            R = r/255f;
            G = g / 255f;
            B = b / 255f;
            A = a / 255f;
        }

        /// <summary>
        /// Overload resolution picks the byte constructor, since the fields are bytes, so channels
        /// are rescaled to 0..1 rather than copied as 0..255.
        /// </summary>
        public Color4f(Color4b col) : this(col.R, col.G, col.B, col.A) { }

        public Color3f ToColor3f() {
            return new Color3f(R,G,B);
        }

        public Color4b ToColor4b() {
            // The casts truncate, so 0.5 gives 127.
            return new Color4b((byte) (255*R), (byte) (255*G), (byte) (255*B), (byte) (255*A));
        }

        public override string ToString() {
            return String.Format("Color4f( {0}, {1}, {2}, {3} )",R,G,B,A);
        }
    }
}
