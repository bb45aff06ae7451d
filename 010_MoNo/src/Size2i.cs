/*
 * An immutable pair of int extents with area, a containment test and conversion to Box2i.
 */
using System;
using System.ComponentModel;

namespace MoNo {
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Size2i : ITuple2i, ITuple2<int> {
        int x;
        int y;
        public int X {
            get {
                return x;
            }
        }
        public int Y {
            get {
                return y;
            }
        }
        public Size2i(int sx, int sy) {
            this.x = sx;
            this.y = sy;
        }
        /// <summary>
        /// Takes s[0] and s[1]; a shorter array throws and extra elements are ignored.
        /// </summary>
        public Size2i(int[] s)
            : this(s[0], s[1]) {
        }
        /// <summary>
        /// The product is taken in int, so in the default unchecked context values past
        /// int.MaxValue wrap around.
        /// </summary>
        public int Area {
            get {
                return x * y;
            }
        }
        public bool Includes(Size2i s) {
            return (x >= s.X && y >= s.Y);
        }
        public Box2i ToBox2i() {
            return new Box2i(this);
        }
        public override string ToString() {
            return string.Format("({0}, {1})", x, y);
        }
        public override bool Equals(object o) {
            if (!(o is Size2i)) {
                return false;
            }
            return this == (Size2i)o;
        }
        /// <summary>
        /// y is shifted into the upper 16 bits and ORed with x, so (3, 2) hashes to 3 | 131072 =
        /// 131075. A negative x sets high bits that can mask y.
        /// </summary>
        public override int GetHashCode() {
            return x | (y << 16);
        }
        public static bool operator ==(Size2i s1, Size2i s2) {
            return s1.X == s2.X && s1.Y == s2.Y;
        }
        public static bool operator !=(Size2i s1, Size2i s2) {
            return !(s1 == s2);
        }
        public static Size2i operator *(int scalar, Size2i size) {
            return new Size2i(scalar * size.X, scalar * size.Y);
        }
    }
}
