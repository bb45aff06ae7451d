/*
 * A float RGB color meant for channels in 0..1. It converts to Color4f with alpha 1, and to byte
 * colors with alpha 255.
 */
using System;
using System.ComponentModel;

namespace MoNo {
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Color3f {
        public float R;
        public float G;
        public float B;

        public Color3f(float r, float g, float b) {
            R = r;
            G = g;
            B = b;
        }

        public Color4f ToColor4f() {
            return new Color4f(R, G, B, 1);
        }

        public Color3b ToColor3b() {
            // Each channel is multiplied by 255 and truncated by the cast, so 0.5 gives 127 and 1
            // gives 255.
            return new Color3b((byte) (255*R), (byte) (255*G), (byte) (255*B));
        }

        public Color4b ToColor4b() {
            return new Color4b((byte) (255*R), (byte) (255*G), (byte) (255*B), (byte) 255);
        }
    }
}
