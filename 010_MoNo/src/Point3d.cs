using System;
using System.ComponentModel;
using System.Linq;

namespace MoNo {
	/// <summary>
	/// The Point3d class represents a 3d point
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(TypeConverterPoint3d))]
	public struct Point3d : ITuple3d, ITuple3<double>, IPoint3d, IBoundary3d {
		/// <summary>
		/// NaN and the two infinities serve as sentinels that IsNaN, IsInfinity and IsInvalid can
		/// detect. NaN never equals itself under ==.
		/// </summary>
		public static readonly Point3d Zero = new Point3d(0, 0, 0);
		public static readonly Point3d NaN = new Point3d(Double.NaN, Double.NaN, Double.NaN);
		public static readonly Point3d PositiveInfinity = new Point3d(Double.PositiveInfinity, Double.PositiveInfinity, Double.PositiveInfinity);
		public static readonly Point3d NegativeInfinity = new Point3d(Double.NegativeInfinity, Double.NegativeInfinity, Double.NegativeInfinity);
		/// <summary>
		/// Represents the X coordinate of the point
		/// </summary>
		public double X { get; private set; }
		/// <summary>
		/// Represents the Y coordinate of the point
		/// </summary>
		public double Y { get; private set; }
		/// <summary>
		/// Represents the Z coordinate of the point
		/// </summary>
		public double Z { get; private set; }
		/// <summary>
		/// Constructs a Point3d from three coordinates
		/// </summary>
		/// <param name="px">The x coordinate</param>
		/// <param name="py">The y coordinate</param>
		/// <param name="pz">The z coordinate</param>
		public Point3d(double px, double py, double pz):this() {
			X = px;
			Y = py;
			Z = pz;
		}
		/// <summary>
		/// Converts a Tuple to a Point3d
		/// </summary>
		/// <param name="t">The tuple</param>
		public Point3d(ITuple3<double> t) : this(t.X, t.Y, t.Z) {
		}
		/// <summary>
		/// Constructs a new Point3d from a Point2D and a z
		/// </summary>
		/// <param name="p">Point 2d</param>
		/// <param name="z">The z</param>
		public Point3d(Point2d p, double z) :this(p.X, p.Y, z) { }
		/// <summary>
		/// Constructs a new Point3d from a Point2d
		/// </summary>
		/// <param name="p">The point</param>
		public Point3d(Point2d p) : this(p.X, p.Y, 0.0) { }
		/// <summary>
		/// Calculates the distance between this point and an other by calcualting
		/// the length of the difference vector
		/// </summary>
		/// <param name="p">The other point</param>
		/// <returns>The distance between both points</returns>
		public double Distance(Point3d p) {
			return (p - this).Length;
		}
		/// <summary>
		/// Rounds the point
		/// </summary>
		/// <param name="digits">Denotes the number of digits to round to</param>
		/// <returns>The rounded point</returns>
		public Point3d Round(int digits) {
			return new Point3d(Math.Round(X, digits), Math.Round(Y, digits), Math.Round(Z, digits));
		}
		/// <summary>
		/// Transforms the point to a point2D
		/// </summary>
		/// <returns>The transformed point which is (X,Y)</returns>
		public Point2d To2d() {
			return new Point2d(this.X, this.Y);
		}
		public override string ToString() {
			return String.Format("({0}, {1}, {2})",X,Y,Z);
		}
		public override bool Equals(object o) {
			if (!(o is Point3d))
				return false;
			return this == (Point3d)o;
		}
		public override int GetHashCode() {
			// Equal points hash equally, but every point with the same coordinate sum shares a
			// hash.
			return (X + Y + Z).GetHashCode();
		}
      public double this[int i] {
         get {
            switch (i) {
               case 0:
                  return X;
               case 1:
                  return Y;
               case 2:
                  return Z;
            }
            // An index outside 0 to 2 yields NaN instead of throwing.
            return Double.NaN;
         }
      }
      /// <summary>
      /// A point acts as its own position, as a zero-size box and as a sphere of radius 0 when it
      /// is used as a boundary.
      /// </summary>
      public Point3d Position { get { return this; } }
      public Box3d BoundingBox { get { return new Box3d(this); } }
      public Sphere3d BoundingSphere { get { return new Sphere3d(this, 0); } }
		public static implicit operator double[] (Point3d p) {
			return new double[] { p.X, p.Y, p.Z };
		}
		public static implicit operator HmCod3d(Point3d p) {
			return new HmCod3d(p);
		}
		public static explicit operator Point3f(Point3d p) {
			return new Point3f((float)p.X, (float)p.Y, (float)p.Z);
		}
		/// <summary>
		/// Returns the sum of a point and a vector
		/// </summary>
		/// <param name="p">The point</param>
		/// <param name="v">The vector</param>
		/// <returns>The resulting point</returns>
		public static Point3d operator +(Point3d p, Vector3d v) {
			return new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
		}
		/// <summary>
		/// Returns the difference between a point and a vector
		/// </summary>
		/// <param name="p">The point</param>
		/// <param name="v">The vector</param>
		/// <returns>The resulting point</returns>
		public static Point3d operator -(Point3d p, Vector3d v) {
			return new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
		}
		/// <summary>
		/// Returns the vector that results when one point is subtracted from another point
		/// </summary>
		/// <param name="p1">The point that is to be subtracted from</param>
		/// <param name="p2">The point which is to subtract</param>
		/// <returns>The resulting vector</returns>
		public static Vector3d operator -(Point3d p1, Point3d p2) {
			return new Vector3d(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
		}
		/// <summary>
		/// Checks two points for equality
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <returns>True if this point are the same, false otherwise</returns>
		public static bool operator ==(Point3d p1, Point3d p2) {
			// The comparison is exact per coordinate with no tolerance, so a rounding difference
			// makes two points unequal.
			return p1.X == p2.X && p1.Y == p2.Y && p1.Z == p2.Z;
		  
		}
		/// <summary>
		/// Checks two points for inequality
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <returns>True if this points are not the same, false otherwise</returns>
		public static bool operator !=(Point3d p1, Point3d p2) {
			return !(p1 == p2);
		}
		/// <summary>
		/// Interpolates two points
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="w1">Weight 1</param>
		/// <param name="p2">Point 2</param>
		/// <param name="w2">Weight 2</param>
		/// <returns>The interpolated point</returns>
		public static Point3d Interpolate(Point3d p1, double w1, Point3d p2, double w2) {
			// The weights are normalized to p2's share w2 / (w1 + w2). A zero sum falls back to
			// the midpoint through the next overload.
			return Interpolate(p1,p2,w2/(w1+w2));
		}
		/// <summary>
		/// Interpolates two points linearly
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <param name="w2">Weighting factor of point 2. Weight of 1 = 1 - w2</param>
		/// <returns>The linearly interpolated point</returns>
		/// <remarks>This function linearly interpolate two points with weights 1-w2 and w2</remarks>
		public static Point3d Interpolate(Point3d p1, Point3d p2, double w2) {
			// A NaN or infinite weight falls back to the midpoint.
			if (Double.IsNaN(w2) || Double.IsInfinity(w2))
				return Point3d.Interpolate(p1, p2);
			else {
				double w1 = 1 - w2;
				return new Point3d(w1 * p1.X + w2 * p2.X, w1 * p1.Y + w2 * p2.Y, w1 * p1.Z + w2 * p2.Z);
			}
		}
		/// <summary>
		/// Interpolate function
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <returns>That point which lies in the center of p1 and p2</returns>
		/// <remarks>This function interpolates p1 and p2, the result lies in the center
		/// of both points</remarks>
		public static Point3d Interpolate(Point3d p1, Point3d p2) {
			return new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
		}
		/// <summary>
		/// Interpolates several points, returns the mean value
		/// </summary>
		/// <param name="points">The points to be interpolated</param>
		/// <returns>The mean value</returns>
		public static Point3d Interpolate(params Point3d[] points) {
			// The points are accumulated in homogeneous form, and Project divides the sum by the
			// accumulated weight to give the mean. For points (0,0,0) and (2,4,6), the mean is
			// (1,2,3). An empty array leaves the weight at zero and yields a non-finite point.
			HmCod3d sum = new HmCod3d();
			foreach (Point3d p in points)
				sum += p;
			return sum.Project();
		}
		/// <summary>
		/// Checks whether a point is infinite
		/// </summary>
		/// <param name="p">The point to check</param>
		/// <returns>True if one of its coordinates is infinite, false otherwise</returns>
		public static bool IsInfinity(Point3d p) {
			return Double.IsInfinity(p.X) || Double.IsInfinity(p.Y) || Double.IsInfinity(p.Z);
		}
		/// <summary>
		/// Checks whether a point is NaN (Not a number)
		/// </summary>
		/// <param name="p">The point</param>
		/// <returns>True if the point is NaN, false otherwise</returns>
		public static bool IsNaN(Point3d p) {
			return Double.IsNaN(p.X) || Double.IsNaN(p.Y) || Double.IsNaN(p.Z);
		}
		/// <summary>
		/// Determines whether the supplied point is valid. A point is valid
		/// if none of its coordinates are NaN or Infinity
		/// </summary>
		/// <param name="p">The point to validate</param>
		/// <returns>True if this point is not valid (invalid), false otherwise</returns>
		public static bool IsInvalid(Point3d p) {
			return IsNaN(p) || IsInfinity(p);
		}
		public static Point3d Parse(string X, string Y, string Z) {
			// Double.Parse follows the current culture and throws on bad or null text.
			return new Point3d(Double.Parse(X), Double.Parse(Y), Double.Parse(Z));
		}
	}
}
