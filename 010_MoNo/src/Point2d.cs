using System;
using System.ComponentModel;
using System.Linq;

namespace MoNo {
	/// <summary>
	/// Represents a 2d point with double precision
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(TypeConverterPoint2d))]
	public struct Point2d:ITuple2d, ITuple2<double> {
		/// <summary>
		/// Zero is the origin. The struct is immutable from outside because its setters are
		/// private.
		/// </summary>
		public static readonly Point2d Zero = new Point2d(0, 0);
		/// <summary>
		/// Represents the X coordinate of the point
		/// </summary>
		public double X { get; private set; }
		/// <summary>
		/// Represents the Y coordinate of the point
		/// </summary>
		public double Y { get; private set; }
		/// <summary>
		/// Constructs a new Point2d
		/// </summary>
		/// <param name="px">The X value of this point</param>
		/// <param name="py">The Y value of this point</param>
		public Point2d(double px, double py):this() {
			X = px;
			Y = py;
		}
		/// <summary>
		/// Only the first two entries are read. A shorter array throws IndexOutOfRangeException,
		/// and any extra entries are ignored.
		/// </summary>
		public Point2d(double[] p) : this(p[0], p[1]) { }
		/// <summary>
		/// Calculates the distance between 2 points
		/// </summary>
		/// <param name="p">The other point</param>
		/// <returns>The distance</returns>
		public double Distance(Point2d p) {
			return (p - this).Length;
		}
		/// <summary>
		/// Rounds this point to a certain precision
		/// </summary>
		/// <param name="digits">The number of digits after the comma</param>
		/// <returns>The rounded point</returns>
		public Point2d Round(int digits) {
			// Math.Round uses banker's rounding by default, so 0.125 rounded to two digits gives
			// 0.12.
			return new Point2d(Math.Round(X, digits), Math.Round(Y, digits));
		}
		/// <summary>
		/// Converts the Point2d to a point3d using Z=0
		/// </summary>
		/// <returns>The converted point</returns>
		public Point3d To3d() {
			return new Point3d(X, Y, 0.0);
		}
		public override string ToString() {
			return String.Format("({0}, {1})",X,Y);
		}
		public override bool Equals(object o) {
			if (!(o is Point2d))
				return false;
			return this == (Point2d)o;
		}
		public override int GetHashCode() {
			// Equal points hash equally, but X + Y collides for every point on the same diagonal,
			// for example (1,2) and (2,1).
			return (X+Y).GetHashCode();
		}
      /// <summary>
      /// An index outside 0 and 1 yields NaN instead of throwing.
      /// </summary>
      public double this[int i] {
         get {
            switch (i) {
               case 0:
                  return X;
               case 1:
                  return Y;
            }
            return Double.NaN;
         }
      }
		/// <summary>
		/// Each conversion allocates a new array, so writing into it does not change the point.
		/// </summary>
		public static implicit operator double[] (Point2d p) {
			return new double[] { p.X, p.Y };
		}
		public static implicit operator HmCod2d(Point2d p) {
			return new HmCod2d(p);
		}
		/// <summary>
		/// This conversion is explicit because it loses double precision.
		/// </summary>
		public static explicit operator Point2f(Point2d p) {
			return new Point2f((float)p.X, (float)p.Y);
		}
		/// <summary>
		/// Adds a point with a vector
		/// </summary>
		/// <param name="p">The Point</param>
		/// <param name="v">The vector</param>
		/// <returns>The resulting point</returns>
		public static Point2d operator +(Point2d p, Vector2d v) {
			return new Point2d(p.X + v.X, p.Y + v.Y);
		}
		/// <summary>
		/// Subtracts a vector from a point
		/// </summary>
		/// <param name="p">The point</param>
		/// <param name="v">The vector</param>
		/// <returns>The point which is the result of subtracting</returns>
		public static Point2d operator -(Point2d p, Vector2d v) {
			return new Point2d(p.X - v.X, p.Y - v.Y);
		}
		/// <summary>
		/// Subtrats a point from another point
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <returns>The resulting vector </returns>
		public static Vector2d operator -(Point2d p1, Point2d p2) {
			return new Vector2d(p1.X - p2.X, p1.Y - p2.Y);
		}
		public static bool operator ==(Point2d p1, Point2d p2) {
			// The comparison is exact with no tolerance, and a point holding NaN is never equal to
			// itself under ==.
			return p1.X == p2.X && p1.Y == p2.Y;
		}
		public static bool operator !=(Point2d p1, Point2d p2) {
			return !(p1 == p2);
		}
		public static Point2d Interpolate(Point2d p1, double w1, Point2d p2, double w2) {
			// The weights are normalized to the share of p2. For w1 = 1 and w2 = 3, that share is
			// 0.75. Weights that sum to zero give NaN or infinity, which falls back to the
			// midpoint.
			return Interpolate(p1,p2,w2/ (w1 + w2));
		}
		/// <summary>
		/// Interpolates two points linearly
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <param name="w2">Weight of point 2. Weight of point 1 is thus 1-w2</param>
		/// <returns></returns>
		public static Point2d Interpolate(Point2d p1, Point2d p2, double w2) {
			// A NaN or infinite weight falls back to the midpoint instead of producing an invalid
			// point. Weights outside 0 to 1 still extrapolate.
			if (Double.IsNaN(w2)||Double.IsInfinity(w2))
				return Point2d.Interpolate(p1, p2);
			else {
				double w1 = 1 - w2;
				return new Point2d(w1 * p1.X + w2 * p2.X, w1 * p1.Y + w2 * p2.Y);
			}
		}
		/// <summary>
		/// Linearly interpolates two points
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <returns>The interpolated point</returns>
		public static Point2d Interpolate(Point2d p1, Point2d p2) {
			// The coordinates are added before halving, so very large coordinates can overflow to
			// infinity.
			return new Point2d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
		}
		/// <summary>
		/// Checks whether a point is infinite
		/// </summary>
		/// <param name="p">The Point</param>
		/// <returns>True if one of its coordinates is infinite, false otherwise</returns>
		public static bool IsInfinity(Point2d p) {
			return Double.IsInfinity(p.X) || Double.IsInfinity(p.Y);
		}
		/// <summary>
		/// Checks whether a point is NaN (not a number)
		/// </summary> 
		/// <param name="p">The point</param>
		/// <returns>True if one of its coordinates are NaN. False otherwise</returns>
		public static bool IsNaN(Point2d p) {
			return Double.IsNaN(p.X) || Double.IsNaN(p.Y);
		}
		/// <summary>
		/// Determines whether the supplied point is valid. A point is valid
		/// if none of its coordinates are NaN or Infinity
		/// </summary>
		/// <param name="p">The point to validate</param>
		/// <returns>True if this point is not valid (invalid), false otherwise</returns>
		public static bool IsInvalid(Point2d p) {
			// IsInvalid returns true for bad points, which is the opposite of what a name like
			// IsValid would suggest.
			return  IsNaN(p) || IsInfinity(p);
		}
		public static Point2d Parse(string x, string y) {
			// Double.Parse follows the current culture, so the decimal separator depends on the
			// locale.
			return new Point2d(Double.Parse(x), Double.Parse(y));
		}
	}
}
