using System;
using System.ComponentModel;
using System.Linq;

namespace MoNo {
    /// <summary>
    /// Structure for points with float precision
    /// </summary>
    [System.Serializable]
    [TypeConverter(typeof(TypeConverterPoint3f))]
    public struct Point3f : ITuple3f, ITuple3<float>, IPoint3d, MoNo.IBoundary3d {
        public float X { get; private set; }
        public float Y { get; private set; }
        public float Z { get; private set; }

        /// <summary>
        /// Chaining to this() zero-initialises the auto-property backing fields, which a struct
        /// constructor must do before assigning them.
        /// </summary>
        public Point3f(float px, float py, float pz) : this() { X = px; Y = py; Z = pz; }
        /// <summary>
        /// Reads only the first three elements; an array shorter than three throws
        /// IndexOutOfRangeException and extra elements are ignored.
        /// </summary>
        public Point3f(float[] p) : this() { X = p[0]; Y = p[1]; Z = p[2]; }


        /// <summary>
        /// Returns the Length of the float vector from this point to p, so the distance is
        /// symmetric apart from rounding.
        /// </summary>
        public double Distance(Point3f p) {
            return (p - this).Length;
        }

        /// <summary>
        /// Each coordinate is rounded as a double and cast back to float, so the result may still
        /// not be exactly representable with the given number of digits.
        /// </summary>
        public Point3f Round(Int32 digits) {
            return new Point3f((float) Math.Round(X, digits),
                 (float) Math.Round(Y, digits),
                 (float) Math.Round(Z, digits));
        }

        /// <summary>
        /// Returns the coordinates of this Point3 in the form of (px, py, pz).
        /// </summary>
        public override string ToString() {
            return String.Format("({0}, {1}, {2})", X, Y, Z);
        }

        public override bool Equals(object o) {
            if(!(o is Point3f)) return false;
            // Equality is exact per coordinate, so two points that differ only by rounding noise
            // are unequal, and a point holding NaN never equals itself.
            return this == (Point3f) o;
        }

        public override int GetHashCode() {
            // Summing coordinates makes permutations such as (1,2,3) and (3,2,1) share a hash;
            // equal points still always hash alike, except 0 and -0.0, which compare equal.
            return(X + Y + Z).GetHashCode();
        }

        /// <summary>
        /// Provides index manner access to the tuple
        /// </summary>
        public float this[int i] {
            // An index outside 0..2 yields NaN instead of throwing.
            get {
                switch(i) {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    case 2:
                        return Z;
                    default:
                        return float.NaN;
                }
            }
            // The setter changes a copy when used on a struct returned from a property or
            // collection; out-of-range indices are silently ignored.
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
        /// Returns an array of three float coordinate information
        /// </summary>
        public static implicit operator float[](Point3f p) {
            return new float[]{ p.X, p.Y, p.Z };
        }
        /// <summary>
        /// Accuracy can be converted to double type.
        /// The accuracy is increased from 32 bits floating point to 64 bits floating point.
        /// </summary>
        public static implicit operator Point3d(Point3f p) {
            return new Point3d(p.X, p.Y, p.Z);
        }
        /// <summary>
        /// Conversion to homogeneous coordinates
        /// </summary>
        public static implicit operator HmCod3f(Point3f p) {
            return new HmCod3f(p);
        }

        /// <summary>
        /// Move the point only in the direction indicated by the vector
        /// </summary>
        public static Point3f operator +(Point3f p, Vector3f v) {
            return new Point3f(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }
        /// <summary>
        /// Aligns the specified negative vector to move the point
        /// </summary>
        public static Point3f operator -(Point3f p, Vector3f v) {
            return new Point3f(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        }

        /// <summary>
        /// Returns a vector representing the direction from p2 to p1
        /// </summary>
        public static Vector3f operator -(Point3f p1, Point3f p2) {
            // Operand order matters: b - a is the vector that carries a onto b, so a + (b - a) ==
            // b.
            return new Vector3f(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
        }

        /// <summary>
        /// Determine if the point is equal by comparing the coordinates of each point
        /// </summary>
        public static bool operator ==(Point3f p1, Point3f p2) {
            return p1.X == p2.X && p1.Y == p2.Y && p1.Z == p2.Z;
        }
        /// <summary>
        /// Determine if the point is equal by comparing the coordinates of each point.
        /// </summary>
        public static bool operator !=(Point3f p1, Point3f p2) {
            return !(p1 == p2);
        }

        /// <summary>
        /// Returns a point proportional to the distance by taking the weighted average of each coordinate value
        /// </summary>
        public static Point3f Interpolate(Point3f p1, Single w1, Point3f p2, Single w2) {
            // Weights need not sum to one: w1 = 1, w2 = 3 places the result three quarters of the
            // way to p2. A zero sum gives an infinite scale and NaN or infinite coordinates.
            var s = 1.0f / (w1 + w2);
            return new Point3f(s * (w1 * p1.X + w2 * p2.X),
                 s * (w1 * p1.Y + w2 * p2.Y),
                 s * (w1 * p1.Z + w2 * p2.Z));
        }

        /// <summary>
        /// Returns a point proportional to the distance by taking the weighted average of each coordinate value
        /// </summary>
        public static Point3f Interpolate(Point3f p1, Point3f p2, Single w2) {
            // w2 = 0 returns p1 and w2 = 1 returns p2; values outside 0..1 extrapolate along the
            // line.
            var w1 = 1.0f - w2;
            return new Point3f(w1 * p1.X + w2 * p2.X,
                 w1 * p1.Y + w2 * p2.Y,
                 w1 * p1.Z + w2 * p2.Z);
        }

        /// <summary>
        /// Returns the midpoint of p1 and p2
        /// </summary>
        public static Point3f Interpolate(Point3f p1, Point3f p2) {
            // Adds before halving, so coordinates near float.MaxValue can overflow to infinity.
            return new Point3f((p1.X + p2.X) / 2,
                (p1.Y + p2.Y) / 2,
                (p1.Z + p2.Z) / 2);
        }

        /// <summary>
        /// Determines whether a given point is an infinite value
        /// </summary>
        public static bool IsInfinity(Point3f p) {
            return Single.IsInfinity(p.X) || Single.IsInfinity(p.Y) || Single.IsInfinity(p.Z);
        }
        /// <summary>
        /// Determines whether the given point is a value that is not an arithmetic number.
        /// </summary>
        public static bool IsNaN(Point3f p) {
            return Single.IsNaN(p.X) || Single.IsNaN(p.Y) || Single.IsNaN(p.Z);
        }

        /// <summary>
        /// Determine if a given point is an infinite value or a value that is not an arithmetic number.
        /// </summary>
        public static bool IsInvalid(Point3f p) {
            // True when any single coordinate is NaN or infinite, not only when all of them are.
            return IsNaN(p) || IsInfinity(p);
        }

        /// <summary>
        /// Returns a point created from the string specified as a parameter
        /// </summary>
        public static Point3f Parse(String X, String Y, String Z) {
            // Uses Single.Parse with the current culture, so the decimal separator depends on the
            // thread's culture.
            return new Point3f(Single.Parse(X), Single.Parse(Y), Single.Parse(Z));
        }

        #region IBoundary3d 成员

        public Point3d Position {
            // The double-precision position is what the bounding box and sphere below are built
            // from.
            get { return this.To3d(); }
        }

        public Box3d BoundingBox {
            get { return Position.BoundingBox; }
        }

        public Sphere3d BoundingSphere {
            get { return Position.BoundingSphere; }
        }

        #endregion

        /// <summary>
        /// Returns a point of coordinate information consisting of all 0 values
        /// </summary>
        public readonly static Point3f Zero = new Point3f(0, 0, 0);

        /// <summary>
        /// NaN represents a point
        /// </summary>
        public readonly static Point3f NaN = new Point3f(Single.NaN, Single.NaN, Single.NaN);

        /// <summary>
        /// Returns a point consisting of the arithmetic coordinates of the Single.PositiveInfinity constant
        /// </summary>
        public readonly static Point3f PositiveInfinity = new Point3f(Single.PositiveInfinity, Single.PositiveInfinity, Single.PositiveInfinity);

        /// <summary>
        /// Returns the points of the coordinates that are the numerical representations of Single.NegativeInfinity
        /// </summary>
        public readonly static Point3f NegativeInfinity = new Point3f(Single.NegativeInfinity, Single.NegativeInfinity, Single.NegativeInfinity);
    }
}
