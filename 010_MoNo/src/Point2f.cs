using System;
using System.Linq;

namespace MoNo {
	/// <summary>
	/// Represents a 2d point with single precision
	/// </summary>
	[Serializable()]
	public struct Point2f : ITuple2f, ITuple2<float> {
		/// <summary>
		/// Zero is the single-precision origin. The public setters are private, but the indexer can
		/// still change X and Y on a variable.
		/// </summary>
		public static readonly Point2f Zero = new Point2f(0, 0);
		/// <summary>
		/// Represents the X coordinate of the point
		/// </summary>
		public float X{get;private set;}
		/// <summary>
		/// Represents the Y coordinate of the point
		/// </summary>
		public float Y{get;private set;}
		/// <summary>
		/// Constructs a new Point2f
		/// </summary>
		/// <param name="px">The X value of this point</param>
		/// <param name="py">The Y value of this point</param>
		public Point2f(float px, float py):this() {
			X = px;
			Y = py;
		}
		public Point2f(float[] p) : this(p[0], p[1]) { }
		/// <summary>
		/// Calculates the distance between 2 points
		/// </summary>
		/// <param name="p">The other point</param>
		/// <returns>The distance</returns>
		public double Distance(Point2f p) {
			// The difference of two Vector2f values is single precision, and its length is widened
			// to double on return.
			return (p - this).Length;
		}
		/// <summary>
		/// Rounds this point to a certain precision
		/// </summary>
		/// <param name="digits">The number of digits after the comma</param>
		/// <returns>The rounded point</returns>
		public Point2f Round(int digits) {
			// Rounding is done in double and then cast back to float, so the result may not be
			// exactly the requested decimal.
			return new Point2f((float)Math.Round(X, digits), (float)Math.Round(Y, digits));
		}
		/// <summary>
		/// Converts the Point2f to a point3f using Z=0
		/// </summary>
		/// <returns>The converted point</returns>
		public Point3f To3d() {
			return new Point3f(X, Y, 0.0f);
		}
		public override string ToString() {
			return String.Format("({0}, {1})", X, Y);
		}
		public override bool Equals(object o) {
			if (!(o is Point2f))
				return false;
			return this == (Point2f)o;
		}
		public override int GetHashCode() {
			// X + Y is summed in float before hashing, so points on the same diagonal collide.
			return (X + Y).GetHashCode();
		}
		/// <summary>
		/// Provides array like access to the points coordinates
		/// </summary>
		/// <param name="i">Index of the coordinate to access (0-based, 0==X, 1==Y, else float.NaN)</param>
		/// <returns>The x or y coordinate</returns>
		public float this[int i] {
			get {
				switch (i) {
					case 0: return X;
					case 1: return Y; 
				}
				// The getter returns NaN for an index outside 0 and 1, and the setter silently
				// ignores such an index.
				return Single.NaN;
			}
			// The setter mutates this struct, so it only has an effect on a variable, not on a
			// returned copy or a readonly field.
			set {
				switch (i) {
					case 0: X = value; break;
					case 1: Y = value; break;
				}
			}
		}
		public static implicit operator float[](Point2f p) {
         return new float[] { p.X, p.Y };
		}
      /// <summary>
      /// This widening conversion is implicit because float to double loses no value.
      /// </summary>
      public static implicit operator Point2d(Point2f p) {
         return new Point2d(p.X, p.Y);
      }
		public static implicit operator HmCod2f(Point2f p) {
			return new MoNo.HmCod2f(p);
		}
		/// <summary>
		/// Adds a point with a vector
		/// </summary>
		/// <param name="p">The Point</param>
		/// <param name="v">The vector</param>
		/// <returns>The resulting point</returns>
		public static Point2f operator +(Point2f p, Vector2f v) {
			return new Point2f(p.X + v.X, p.Y + v.Y);
		}
		/// <summary>
		/// Subtracts a vector from a point
		/// </summary>
		/// <param name="p">The point</param>
		/// <param name="v">The vector</param>
		/// <returns>The point which is the result of subtracting</returns>
		public static Point2f operator -(Point2f p, Vector2f v) {
			return new Point2f(p.X - v.X, p.Y - v.Y);
		}
		/// <summary>
		/// Subtrats a point from another point
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <returns>The resulting vector </returns>
		public static Vector2f operator -(Point2f p1, Point2f p2) {
			return new Vector2f(p1.X - p2.X, p1.Y - p2.Y);
		}
		public static bool operator ==(Point2f p1, Point2f p2) {
			return p1.X == p2.X && p1.Y == p2.Y;
		}
		public static bool operator !=(Point2f p1, Point2f p2) {
			return !(p1 == p2);
		}
		public static Point2f Interpolate(Point2f p1, float w1, Point2f p2, float w2) {
			// Float division by a zero weight sum gives NaN or infinity, and the next overload
			// catches that and falls back to the midpoint.
			return Interpolate(p1, p2, w2 / (w1 + w2));
		}
		/// <summary>
		/// Interpolates two points linearly
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <param name="w2">Weight of point 2. Weight of point 1 is thus 1-w2</param>
		/// <returns></returns>
		public static Point2f Interpolate(Point2f p1, Point2f p2, float w2) {
			if (Single.IsNaN(w2) || Single.IsInfinity(w2))
				return Point2f.Interpolate(p1, p2);
			else {
				float w1 = 1 - w2;
				// The weights are applied as w1 = 1 - w2 and w2, so a value of w2 below 0 or above
				// 1 extrapolates.
				return new Point2f(w1 * p1.X + w2 * p2.X, w1 * p1.Y + w2 * p2.Y);
			}
		}
		/// <summary>
		/// Linearly interpolates two points
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <returns>The interpolated point</returns>
		public static Point2f Interpolate(Point2f p1, Point2f p2) {
			// The float sum can overflow to infinity before it is halved.
			return new Point2f((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
		}
		/// <summary>
		/// Checks whether a point is infinite
		/// </summary>
		/// <param name="p">The Point</param>
		/// <returns>True if one of its coordinates is infinite, false otherwise</returns>
		public static bool IsInfinity(Point2f p) {
			return Single.IsInfinity(p.X) || Single.IsInfinity(p.Y);
		}
		/// <summary>
		/// Checks whether a point is NaN (not a number)
		/// </summary> 
		/// <param name="p">The point</param>
		/// <returns>True if one of its coordinates are NaN. False otherwise</returns>
		public static bool IsNaN(Point2f p) {
			return Single.IsNaN(p.X) || Single.IsNaN(p.Y);
		}
		/// <summary>
		/// Determines whether the supplied point is valid. A point is valid
		/// if none of its coordinates are NaN or Infinity
		/// </summary>
		/// <param name="p">The point to validate</param>
		/// <returns>True if this point is not valid (invalid), false otherwise</returns>
		public static bool IsInvalid(Point2f p) {
			return IsNaN(p) || IsInfinity(p);
		}
		public static Point2f Parse(string x, string y) {
			// Single.Parse follows the current culture, like the Point2d parser.
			return new Point2f(Single.Parse(x), Single.Parse(y));
		}
	}
}
