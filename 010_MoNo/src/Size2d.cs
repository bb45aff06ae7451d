/*
 * An immutable pair of double extents with area, a containment test, conversion to Box2d and
 * parsing from two strings.
 */
using System;
using System.ComponentModel;

namespace MoNo {
    [Serializable]
    [TypeConverter(typeof(TypeConverterSize2d))]
    public struct Size2d : ITuple2d, ITuple2<double> {
        double x;
        double y;
        public double X {
            get {
                return x;
            }
        }
        public double Y {
            get {
                return y;
            }
        }
        public Size2d(double sx, double sy) {
            this.x = sx;
            this.y = sy;
        }
        public Size2d(double s)
            : this(s, s) {
        }
        /// <summary>
        /// Reads the first two elements; a shorter array throws IndexOutOfRangeException and extra
        /// elements are ignored.
        /// </summary>
        public Size2d(double[] s)
            : this(s[0], s[1]) {
        }
        public double Area {
            get {
                return x * y;
            }
        }
        /// <summary>
        /// True only when this size is at least as large on both axes, so equal sizes include each
        /// other.
        /// </summary>
        public bool Includes(Size2d s) {
            return (x >= s.X && y >= s.Y);
        }
        public Box2d ToBox2d() {
            return new Box2d(this);
        }
        public override string ToString() {
            return string.Format("({0}, {1})", x, y);
        }
        public override bool Equals(object o) {
            if (!(o is Size2d)) {
                return false;
            }
            return this == (Size2d)o;
        }
        /// <summary>
        /// Hashing the sum makes (1, 2) and (2, 1) collide; == still separates them.
        /// </summary>
        public override int GetHashCode() {
            return (x + y).GetHashCode();
        }
        public static bool operator ==(Size2d s1, Size2d s2) {
            return s1.X == s2.X && s1.Y == s2.Y;
        }
        public static bool operator !=(Size2d s1, Size2d s2) {
            return !(s1 == s2);
        }
        public static Size2d operator *(double scalar, Size2d size) {
            return new Size2d(scalar * size.X, scalar * size.Y);
        }
        /// <summary>
        /// double.Parse follows the current culture's number format and throws FormatException on
        /// text it cannot read.
        /// </summary>
        public static Size2d Parse(string x, string y) {
            return new Size2d(double.Parse(x), double.Parse(y));
        }
    }
}
