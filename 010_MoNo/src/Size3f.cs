/*
 * Single-precision triple of extents mirroring Size3d. It offers volume, containment, Box3f
 * conversion, parsing and a widening cast to Size3d.
 */
using System;
using System.ComponentModel;

namespace MoNo {
    [Serializable]
    [TypeConverter(typeof(TypeConverterSize3f))]
    public struct Size3f : ITuple3f, ITuple3<float> {
        float x;
        float y;
        float z;
        public float X { get { return x; } }
        public float Y { get { return y; } }
        public float Z { get { return z; } }
        public Size3f(float sx, float sy, float sz) {
            x = sx;
            y = sy;
            z = sz;
        }
        public Size3f(float s) : this(s, s, s) { }
        public Size3f(float[] s) : this(s[0], s[1], s[2]) { }

        /// <summary>
        /// Computed in float, so large extents can overflow to infinity sooner than in Size3d.
        /// </summary>
        public float Volume {
            get {
                return x * y * z;
            }
        }
        public bool Includes(Size3f s) {
            return x >= s.X && y >= s.Y && z >= s.Z;
        }
        public Box3f ToBox3f() {
            return new Box3f(this);
        }
        public override string ToString() {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }
        public override bool Equals(object o) {
            if (!(o is Size3f)) {
                return false;
            }
            return this == (Size3f)o;
        }
        public override int GetHashCode() {
            return (x + y + z).GetHashCode();
        }
        /// <summary>
        /// Implicit because every float value converts to double exactly.
        /// </summary>
        public static implicit operator Size3d(Size3f s) {
            return new Size3d((double)s.X, (double)s.Y, (double)s.Z);
        }
        public static bool operator ==(Size3f s1, Size3f s2) {
            return s1.X == s2.X && s1.Y == s2.Y && s1.Z == s2.Z;
        }
        public static bool operator !=(Size3f s1, Size3f s2) {
            return !(s1 == s2);
        }
        public static Size3f operator *(float scalar, Size3f size) {
            return new Size3f(scalar * size.X, scalar * size.Y, scalar * size.Z);
        }
        /// <summary>
        /// float.Parse uses the current culture and throws on text it cannot read.
        /// </summary>
        public static Size3f Parse(string x, string y, string z) {
            return new Size3f(float.Parse(x), float.Parse(y), float.Parse(z));
        }
    }
}
