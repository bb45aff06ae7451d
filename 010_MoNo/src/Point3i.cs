using System;
using System.ComponentModel;
using System.Linq;

namespace MoNo {
    /// <summary>
    /// Structure that represents Point and Vector with integer coordinates
    /// </summary>
    [System.Serializable]
    [TypeConverter(typeof(TypeConverterPoint3i))]
    public struct Point3i : ITuple3i, ITuple3<int> {
        /// <summary>
        /// Coordinates have private setters, but the indexer setter can still mutate them in place.
        /// </summary>
        public Int32 X { get; private set; }
        public Int32 Y { get; private set; }
        public Int32 Z { get; private set; }

        public Point3i(Int32 px, Int32 py, Int32 pz) : this() { X = px; Y = py; Z = pz; }
        /// <summary>
        /// The parameter named Z shadows the property; the value passed in becomes the Z
        /// coordinate.
        /// </summary>
        public Point3i(Point2i p, Int32 Z) : this(p.X, p.Y, Z) { }
        public Point3i(Point2i p) : this(p.X, p.Y, 0) { }
        public Point3i(Int32[] p) : this(p[0], p[1], p[2]) { }

        /// <summary>
        /// Returns the coordinates of this Point3 in the form of (px, py, pz)
        /// </summary>
        public override string ToString() {
            return String.Format("({0}, {1}, {2})", X, Y, Z);
        }

        public override bool Equals(object o) {
            if(!(o is Point3i)) return false;
            return this == (Point3i) o;
        }

        public override int GetHashCode() {
            // Shifts spread the coordinates over bits, so permuted points usually hash
            // differently, but values wider than 10 bits overlap and collide.
            return(X + (Y << 10) + (Z << 20)).GetHashCode();
        }

        /// <summary>
        /// Provides index manner access to the tuple
        /// </summary>
        public Int32 this[int i] {
            get {
                switch(i) {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    case 2:
                        return Z;
                    default:
                        // An index outside 0..2 yields 0, indistinguishable from a real zero
                        // coordinate.
                        return 0;
                }
            }
            // Assigning through the indexer on a copy does not affect the original; out-of-range
            // indices are ignored.
            set {
                switch(i) {
                    case 0:
                        X = value;
                        break;
                    case 1:
                        Y = value;
                        break;
                    case 2:
                        Z = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns an array of three int coordinate information
        /// </summary>
        public static implicit operator Int32[](Point3i p) {
            return new Int32[]{ p.X, p.Y, p.Z };
        }
        /// <summary>
        /// Type conversion can be performed by placing coordinate information in one of the items in the double type
        /// </summary>
        public static implicit operator Point3d(Point3i p) {
            return new Point3d(p.X, p.Y, p.Z);
        }

        /// <summary>
        /// Move the point only in the direction indicated by the vector
        /// </summary>
        public static Point3i operator +(Point3i p, Vector3i v) {
            // Integer addition is unchecked by default, so overflow wraps around silently.
            return new Point3i(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }
        /// <summary>
        /// Aligns the specified negative vector to move the point
        /// </summary>
        public static Point3i operator -(Point3i p, Vector3i v) {
            return new Point3i(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        }

        /// <summary>
        /// Returns a vector representing the direction from p2 to p1
        /// </summary>
        public static Vector3i operator -(Point3i p1, Point3i p2) {
            return new Vector3i(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
        }

        /// <summary>
        /// Determine if the point is equal by comparing the coordinates of each point
        /// </summary>
        public static bool operator ==(Point3i p1, Point3i p2) {
            return p1.X == p2.X && p1.Y == p2.Y && p1.Z == p2.Z;
        }
        /// <summary>
        /// Determine if the point is not equal by comparing the coordinates of each point.
        /// </summary>
        public static bool operator !=(Point3i p1, Point3i p2) {
            return !(p1 == p2);
        }

        /// <summary>
        /// Returns a point proportional to the distance by taking the weighted average of the coordinates of each coordinate
        /// </summary>
        public static Point3i Interpolate(Point3i p1, Int32 w1, Point3i p2, Int32 w2) {
            // Integer division truncates toward zero: weights 1 and 1 between 0 and 3 give 1, not
            // 1.5. A zero weight sum throws DivideByZeroException.
            return new Point3i((w1 * p1.X + w2 * p2.X) / (w1 + w2),
                (w1 * p1.Y + w2 * p2.Y) / (w1 + w2),
                (w1 * p1.Z + w2 * p2.Z) / (w1 + w2));
        }

        /// <summary>
        /// Returns the middle point of the coordinate information marked at p1 and p2.
        /// </summary>
        public static Point3i Interpolate(Point3i p1, Point3i p2) {
            // Truncates toward zero, so the midpoint of -3 and 0 is -1 while the midpoint of 0 and
            // 3 is 1.
            return new Point3i((p1.X + p2.X) / 2,
                (p1.Y + p2.Y) / 2,
                (p1.Z + p2.Z) / 2);
        }

        /// <summary>
        /// Returns a point created from the string specified as a parameter
        /// </summary>
        public static Point3i Parse(String X, String Y, String Z) {
            // Uses Int32.Parse with the current culture; text with a decimal point throws
            // FormatException.
            return new Point3i(Int32.Parse(X), Int32.Parse(Y), Int32.Parse(Z));
        }

        #region Data

        /// <summary>
        /// Returns a point of coordinate information consisting of all 0 values
        /// </summary>
        public readonly static Point3i Zero = new Point3i(0, 0, 0);

        #endregion
    }
}
