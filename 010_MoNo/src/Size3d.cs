/*
 * An immutable triple of double extents with volume, a componentwise containment test, Box3d
 * conversion, string parsing and a narrowing cast to Size3f.
 */
using System;
using System.ComponentModel;

namespace MoNo {
    [Serializable]
    [TypeConverter(typeof(TypeConverterSize3d))]
    public struct Size3d : ITuple3d, ITuple3<double> {
        double x;
        double y;
        double z;
        public double X { get { return x; } }
        public double Y { get { return y; } }
        public double Z { get { return z; } }
        public Size3d(double sx, double sy, double sz) {
            x = sx;
            y = sy;
            z = sz;
        }
        public Size3d(double s) : this(s, s, s) { }
        /// <summary>
        /// Needs at least three elements; later ones are ignored.
        /// </summary>
        public Size3d(double[] s) : this(s[0], s[1], s[2]) { }

        public double Volume {
            get {
                return x * y * z;
            }
        }
        public bool Includes(Size3d s) {
            return x >= s.X && y >= s.Y && z >= s.Z;
        }
        public Box3d ToBox3d() {
            return new Box3d(this);
        }
        public override string ToString() {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }
        public override bool Equals(object o) {
            if (!(o is Size3d)) {
                return false;
            }
            return this == (Size3d)o;
        }
        /// <summary>
        /// The plain sum makes permutations such as (1, 2, 3) and (3, 2, 1) share a hash.
        /// </summary>
        public override int GetHashCode() {
            return (x + y + z).GetHashCode();
        }
        /// <summary>
        /// Explicit because narrowing to float loses precision and can turn very large values into
        /// infinity.
        /// </summary>
        public static explicit operator Size3f(Size3d s) {
            return new Size3f((float)s.X, (float)s.Y, (float)s.Z);
        }
        public static bool operator ==(Size3d s1, Size3d s2) {
            return s1.X == s2.X && s1.Y == s2.Y && s1.Z == s2.Z;
        }
        public static bool operator !=(Size3d s1, Size3d s2) {
            return !(s1 == s2);
        }
        public static Size3d operator *(double scalar, Size3d size) {
            return new Size3d(scalar * size.X, scalar * size.Y, scalar * size.Z);
        }
        /// <summary>
        /// Each part goes through double.Parse with the current culture, throwing FormatException
        /// on bad text.
        /// </summary>
        public static Size3d Parse(string x, string y, string z) {
            return new Size3d(double.Parse(x), double.Parse(y), double.Parse(z));
        }
    }
}
