/*
 * An immutable triple of int extents with volume, componentwise containment, Box3i conversion and
 * parsing from three strings.
 */
using System;
using System.ComponentModel;

namespace MoNo {
    [Serializable]
    [TypeConverter(typeof(TypeConverterSize3i))]
    public struct Size3i : ITuple3i, ITuple3<int> {
        int x;
        int y;
        int z;
        public int X { get { return x; } }
        public int Y { get { return y; } }
        public int Z { get { return z; } }
        public Size3i(int sx, int sy, int sz) {
            x = sx;
            y = sy;
            z = sz;
        }
        public Size3i(int s) : this(s, s, s) { }
        public Size3i(int[] s) : this(s[0], s[1], s[2]) { }

        /// <summary>
        /// The product is taken in int, so large extents can wrap around in an unchecked context.
        /// </summary>
        public int Volume {
            get {
                return x * y * z;
            }
        }
        public bool Includes(Size3i s) {
            return x >= s.X && y >= s.Y && z >= s.Z;
        }
        public Box3i ToBox3i() {
            return new Box3i(this);
        }
        public override string ToString() {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }
        public override bool Equals(object o) {
            if (!(o is Size3i)) {
                return false;
            }
            return this == (Size3i)o;
        }
        /// <summary>
        /// y and z share the same shift, so (1, 2, 3) and (1, 3, 2) both hash to 1 + 2048 + 3072 =
        /// 5121.
        /// </summary>
        public override int GetHashCode() {
            return (x + (y << 10) + (z << 10)).GetHashCode();
        }
        public static bool operator ==(Size3i s1, Size3i s2) {
            return s1.X == s2.X && s1.Y == s2.Y && s1.Z == s2.Z;
        }
        public static bool operator !=(Size3i s1, Size3i s2) {
            return !(s1 == s2);
        }
        public static Size3i operator *(int scalar, Size3i size) {
            return new Size3i(scalar * size.X, scalar * size.Y, scalar * size.Z);
        }
        /// <summary>
        /// int.Parse throws on non-integer text or values outside the int range.
        /// </summary>
        public static Size3i Parse(string x, string y, string z) {
            return new Size3i(int.Parse(x), int.Parse(y), int.Parse(z));
        }
    }
}
