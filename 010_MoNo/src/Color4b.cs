/*
 * An 8-bit RGBA color that round-trips through a packed 32-bit integer holding R in the top byte
 * and A in the lowest. FromRGBA(int) and ToRGBA are inverses of each other. The packed value also
 * serves as the hash, and the implicit conversion to Color4f rescales each channel to 0..1.
 */
using System;

namespace MoNo
{
    public struct Color4b
    {
        public byte R;
        public byte G;
        public byte B;
        //alpha
        public byte A;

        public Color4b(byte r, byte g, byte b, byte a) {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color4b(Color3b rgb, byte a) : this(rgb.R,rgb.G,rgb.B,a) { }

        public static Color4b FromRGB(int r, int g, int b) {
            return FromRGBA(r, g, b, 255);
        }

        public static Color4b FromRGBA(int r, int g, int b, int a) {
            // In the default unchecked context the casts keep only the low 8 bits of each int.
            return new Color4b((byte) r, (byte) g, (byte) b, (byte) a);
        }

        public static Color4b FromRGBA(int rgba) {
            // The mask is needed because >> on a negative int carries the sign bit in: 0xFF000000
            // >> 24 is −1, and masking turns it into 255. For example, 0x11223344 unpacks to R
            // 0x11, G 0x22, B 0x33, A 0x44.
            var r = (255 & rgba >> 24);
            var g = (255 & rgba >> 16);
            var b = (255 & rgba >> 8);
            var a = (255 & rgba >> 0);
            return FromRGBA(r,g,b,a);
        }

        public int ToRGBA() {
            return R << 24 | G << 16 | B << 8 | A;
        }

        public Color3b ToColor3b() {
            return new Color3b(R,G,B);
        }

        public override string ToString() {
            return String.Format("R:{0:x2} G:{1:x2} B:{2:x2} A:{3:x2}", R, G, B, A);
        }

        public override int GetHashCode() {
            return ToRGBA();
        }

        public override bool Equals(object obj) {
            return obj is Color4b && (Color4b) obj == this;
        }

        public static bool operator ==(Color4b c1, Color4b c2) {
            return c1.R == c2.R && c1.G == c2.G && c1.B == c2.B && c1.A == c2.A;
        }

        public static bool operator !=(Color4b c1, Color4b c2) {
            return !(c1 == c2);
        }

        public static implicit operator Color4f(Color4b c) {
            return new Color4f(c);
        }
    }
}
