/*
 * An opaque 8-bit RGB color. It packs into a 32-bit RGBA integer with alpha fixed at 255 and
 * converts implicitly to Color4b.
 */
using System;

namespace MoNo {
    public struct Color3b {
        public byte R;
        public byte G;
        public byte B;

        public Color3b(byte r, byte g, byte b) {
            R = r;
            G = g;
            B = b;
        }

        public static Color3b FromRGB(int r, int g, int b) {
            // In the default unchecked context the casts keep only the low 8 bits, so 300 becomes
            // 44.
            return new Color3b((byte) r, (byte) g, (byte) b);
        }

        public int ToRGBA() {
            // R goes to the top byte and alpha is fixed at 255, so (1, 2, 3) packs to 0x010203FF.
            // Any R of 128 or more sets the sign bit and makes the result negative.
            return R << 24 | G << 16 | B << 8 | 255;
        }

        public Color4b ToColor4b(Color3b c) {
            return new Color4b(c.R, c.G, c.B, 255);
        }

        public override string ToString() {
            return String.Format("R:{0:x2} G:{1:x2} B:{2:x2}", R, G, B);
        }

        public override int GetHashCode() {
            // The packed value serves as the hash, so colors equal under == hash equally.
            return ToRGBA();
        }

        public override bool Equals(object obj) {
            return obj is Color3b && (Color3b) obj == this;
        }

        public static bool operator ==(Color3b c1, Color3b c2) {
            return c1.R == c2.R && c1.G == c2.G && c1.B == c2.B;
        }

        public static bool operator !=(Color3b c1, Color3b c2) {
            return !(c1 == c2);
        }

        public static implicit operator Color4b(Color3b c) {
            return new Color4b(c.R, c.G, c.B, 255);
        }
    }
}
