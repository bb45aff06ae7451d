/*
 * A two-component double vector. Every operator returns a new value and leaves its operands
 * unchanged. Equality is exact, so two vectors match only when both components compare equal as
 * doubles.
 */
using System;
using System.ComponentModel;

namespace MoNo {
  
  [Serializable]
  [TypeConverter(typeof(TypeConverterVector2d))]
  public struct Vector2d : ITuple2d {

    public double x;

    public double y;

    #region ITuple2<double> Members

    public double X {
      get {
        return x;
      }
      set {
        x = value;
      }
    }

    public double Y {
      get {
        return y;
      }
      set {
        y = value;
      }
    }

    #endregion

    public Vector2d(double vx, double vy) {
      x = vx;
      y = vy;
    }

    public double LengthSquared {
      get { return x*x + y*y; }
    }

    public double Length {
      get { return Math.Sqrt(LengthSquared);  }
    }

    /// <summary>
    /// Scales by 1/Length, so (3, 4) with length 5 becomes (0.6, 0.8). A zero length, or one so
    /// small that its reciprocal overflows, makes invLength infinite, and defvec is returned
    /// instead. A NaN component passes the check and yields a NaN vector.
    /// </summary>
    public Vector2d Normalize(Vector2d defvec) {
      double invLength = 1/Length;
      if (!double.IsInfinity(invLength)) {
        return invLength * this;
      }
      else {
        return defvec;
      }
    }

    public Vector2d Normalize() {
      return Normalize(Zero);
    }

    public Vector3d To3d() {
      return new Vector3d(x, y, 0);
    }

    public static Vector2d operator+(Vector2d v1, Vector2d v2) {
      return new Vector2d(v1.X + v2.X, v1.Y + v2.Y);
    }

    public static Vector2d operator-(Vector2d v1, Vector2d v2) {
      return new Vector2d(v1.X - v2.X, v1.Y - v2.Y);
    }

    public static Vector2d operator*(double coef, Vector2d v) {
      return new Vector2d(coef * v.X, coef * v.Y);
    }

    public static Vector2d operator-(Vector2d v) {
      return new Vector2d(-v.X, -v.Y);
    }

    public static bool operator==(Vector2d v1, Vector2d v2) {
      return v1.X == v2.X && v1.Y == v2.Y;
    }

    public static bool operator!=(Vector2d v1, Vector2d v2) {
      return !(v1 == v2);
    }

    public static double Dot(Vector2d v1, Vector2d v2) {
      return v1.X * v2.X + v1.Y * v2.Y;
    }

    /// <summary>
    /// The z component of the 2D cross product: positive when v2 lies counterclockwise of v1 in a
    /// y-up frame, e.g. Det(Ex, Ey) = 1.
    /// </summary>
    public static double Det(Vector2d v1, Vector2d v2) {
      return v1.X * v2.Y - v1.Y * v2.X;
    }

    /// <summary>
    /// Signed angle from v1 to v2 in radians, between -π and π: Ex to Ey gives π/2, Ey to Ex gives
    /// -π/2, and a zero vector gives 0.
    /// </summary>
    public static double AngleOf(Vector2d v1, Vector2d v2) {
      return Math.Atan2(Det(v1, v2), Dot(v1, v2));
    }

    public static readonly Vector2d Ex = new Vector2d(1, 0);

    public static readonly Vector2d Ey = new Vector2d(0, 1);

    public static readonly Vector2d One = new Vector2d(1, 1);

    public static Vector2d Zero {
      get {
        return new Vector2d(0, 0);
      }
    }

    public override string ToString() {
      return string.Format("({0}, {1})", x, y);
    }

    public override bool Equals(object o) {
      return o is Vector2d && this == (Vector2d) o;
    }

    /// <summary>
    /// Equal vectors hash equal, but swapped components such as (1, 2) and (2, 1) collide.
    /// </summary>
    public override int GetHashCode() {
      return (x + y).GetHashCode();
    }

    /// <summary>
    /// double.Parse follows the current culture's number format.
    /// </summary>
    public static Vector2d Parse(string x, string y) {
      return new Vector2d(double.Parse(x), double.Parse(y));
    }
  }
}
