using System;
using System.Linq;

namespace MoNo {
	[Serializable()]
	public struct Point2i:ITuple2i, ITuple2<int> {
		/// <summary>
		/// Zero is the integer origin. Integer coordinates are exact, and arithmetic on them
		/// truncates and can overflow silently.
		/// </summary>
		public static readonly Point2i Zero = new Point2i(0, 0);
		/// <summary>
		/// Represents the X coordinate of the point
		/// </summary>
		public int X { get; private set; }
		/// <summary>
		/// Represents the Y coordinate of the point
		/// </summary>
		public int Y { get; private set; }
		/// <summary>
		/// Constructs a new Point2i
		/// </summary>
		/// <param name="px">The X value of this point</param>
		/// <param name="py">The Y value of this point</param>
		public Point2i(int px, int py)
			: this() {
			X = px;
			Y = py;
		}
		public Point2i(int[] p) : this(p[0], p[1]) { }
		public override string ToString() {
			return String.Format("({0}, {1})", X, Y);
		}
		public override bool Equals(object o) {
			if (!(o is Point2i))
				return false;
			return this == (Point2i)o;
		}
		public override int GetHashCode() {
			// X fills the low bits and Y is shifted up by 16. A negative X sets every high bit and
			// masks Y, and values beyond 16 bits overlap.
			return X | (Y << 16);
		}
		/// <summary>
		/// Provides array like access to the points coordinates
		/// </summary>
		/// <param name="i">Index of the coordinate to access (0-based, 0==X, 1==Y, else 0)</param>
		/// <returns>The x or y coordinate</returns>
		public int this[int i] {
			get {
				switch (i) {
					case 0: return X;
					case 1: return Y;
				}
				// The getter returns 0 for an index outside 0 and 1, and the setter ignores such
				// an index.
				return 0;
			}
			set {
				switch (i) {
					case 0: X = value; break;
					case 1: Y = value; break;
				}
			}
		}
		public static implicit operator int[](Point2i p) {
			return new int[] { p.X, p.Y };
		}
      public static implicit operator Point2d(Point2i p) {
         return new Point2d(p.X, p.Y);
      }
		/// <summary>
		/// Adds a point with a vector
		/// </summary>
		/// <param name="p">The Point</param>
		/// <param name="v">The vector</param>
		/// <returns>The resulting point</returns>
		public static Point2i operator +(Point2i p, Vector2i v) {
			return new Point2i(p.X + v.X, p.Y + v.Y);
		}
		/// <summary>
		/// Subtracts a vector from a point
		/// </summary>
		/// <param name="p">The point</param>
		/// <param name="v">The vector</param>
		/// <returns>The point which is the result of subtracting</returns>
		public static Point2i operator -(Point2i p, Vector2i v) {
			return new Point2i(p.X - v.X, p.Y - v.Y);
		}
		/// <summary>
		/// Subtrats a point from another point
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <returns>The resulting vector </returns>
		public static Vector2i operator -(Point2i p1, Point2i p2) {
			return new Vector2i(p1.X - p2.X, p1.Y - p2.Y);
		}
		public static bool operator ==(Point2i p1, Point2i p2) {
			return p1.X == p2.X && p1.Y == p2.Y;
		}
		public static bool operator !=(Point2i p1, Point2i p2) {
			return !(p1 == p2);
		}
		public static Point2i Interpolate(Point2i p1, int w1, Point2i p2, int w2) {
			// Integer division truncates toward zero. A zero weight sum throws
			// DivideByZeroException, and the products can overflow.
			return new Point2i((w1 * p1.X + w2 * p2.X) / (w1 + w2), (w1 * p1.Y + w2 * p2.Y) / (w1 + w2));
		}
		/// <summary>
		/// Linearly interpolates two points
		/// </summary>
		/// <param name="p1">Point 1</param>
		/// <param name="p2">Point 2</param>
		/// <returns>The interpolated point</returns>
		public static Point2i Interpolate(Point2i p1, Point2i p2) {
			// Integer halving truncates toward zero, so (0,0) and (3,3) give (1,1).
			return new Point2i((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
		}
		public static Point2i Parse(string X, string Y) {
			return new Point2i(Int32.Parse(X), Int32.Parse(Y));
		}
	}
}
