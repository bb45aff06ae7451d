/*
 * A three-component double vector with arithmetic, the cross product as binary *, dot product,
 * unsigned angle, rounding, and conversions to double[], HmCod3d, Vector3f and Vector2d. Every
 * operation returns a new value.
 */
using System;
using System.ComponentModel;

namespace MoNo {

  /// <summary>
  /// Public fields x, y and z back the X, Y and Z properties; the struct is read as three
  /// doubles in a row.
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(TypeConverterVector3d))]
  public struct Vector3d : ITuple3d {

    public double x;

    public double y;

    public double z;

    #region ITuple3<double> Members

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

    public double Z {
      get {
        return z;
      }
      set {
        z = value;
      }
    }

    #endregion

    public Vector3d(double vx, double vy, double vz) {
      x = vx;
      y = vy;
      z = vz;
    }

    public double LengthSquared {
      get { return x*x + y*y + z*z; }
    }

    public double Length {
      get { return Math.Sqrt(LengthSquared); }
    }

    public Direction3d Direction {
      get { return Direction3d.FromVector(this); }
    }

    /// <summary>
    /// Zero length, or a length whose reciprocal overflows, makes invLength infinite, and defvec is
    /// returned; otherwise (0, 0, 2) becomes (0, 0, 1). NaN components are not caught and give a
    /// NaN vector.
    /// </summary>
    public Vector3d Normalize(Vector3d defvec) {
      double invLength = 1/Length;
      if (!double.IsInfinity(invLength)) {
        return invLength * this;
      }
      else {
        return defvec;
      }
    }

    public Vector3d Normalize() {
      return Normalize(Zero);
    }

    /// <summary>
    /// Math.Round rounds midpoints to even, so 2.5 at zero digits gives 2 and 3.5 gives 4; digits
    /// outside 0 to 15 throws ArgumentOutOfRangeException.
    /// </summary>
    public Vector3d Round(int digits) {
      return new Vector3d(Math.Round(X, digits), Math.Round(Y, digits), Math.Round(Z, digits));
    }

    /// <summary>
    /// Drops z, so it undoes Vector2d.To3d only when z was 0.
    /// </summary>
    public Vector2d To2d() {
      return new Vector2d(x, y);
    }

    /// <summary>
    /// Allocates a new array on each conversion, holding x, y, z in that order.
    /// </summary>
    public static implicit operator double[](Vector3d v) {
      return new double[] { v.X, v.Y, v.Z };
    }

    public static implicit operator HmCod3d(Vector3d v) {
      return new HmCod3d(v);
    }

    /// <summary>
    /// Narrows each component to float, losing precision; magnitudes beyond float range become
    /// infinity.
    /// </summary>
    public static explicit operator Vector3f(Vector3d v) {
      return new Vector3f((float) v.X, (float) v.Y, (float) v.Z);
    }

    /// <summary>
    /// Widening from float is exact.
    /// </summary>
    public static explicit operator Vector3d(Vector3f v) {
      return new Vector3d(v.X, v.Y, v.Z);
    }

    public static Vector3d operator+(Vector3d v1, Vector3d v2) {
      return new Vector3d(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
    }

    public static Vector3d operator-(Vector3d v1, Vector3d v2) {
      return new Vector3d(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
    }

    public static Vector3d operator*(double coef, Vector3d v) {
      return new Vector3d(coef * v.X, coef * v.Y, coef * v.Z);
    }

    public static Vector3d operator*(Vector3d v, double coef) {
      return coef * v;
    }

    /// <summary>
    /// The cross product.
    /// </summary>
    public static Vector3d operator*(Vector3d v1, Vector3d v2) {
      // Right-handed: Ex * Ey gives Ez, swapping the operands negates the result, and parallel
      // vectors give Zero.
      return new Vector3d(v1.Y * v2.Z - v1.Z * v2.Y,
                          v1.Z * v2.X - v1.X * v2.Z,
                          v1.X * v2.Y - v1.Y * v2.X);
    }

    public static Vector3d operator-(Vector3d v) {
      return new Vector3d(-v.X, -v.Y, -v.Z);
    }

    public static bool operator==(Vector3d v1, Vector3d v2) {
      return v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z;
    }

    public static bool operator!=(Vector3d v1, Vector3d v2) {
      return !(v1 == v2);
    }

    public static double Dot(Vector3d v1, Vector3d v2) {
      return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
    }

    /// <summary>
    /// Atan2 of the cross product's length and the dot product needs no normalization, since both
    /// scale by |v1||v2|. Ex and Ey give Atan2(1, 0) = π/2, and a zero vector gives 0.
    /// </summary>
    public static double AngleOf(Vector3d v1, Vector3d v2) {
      // Unsigned angle between v1 and v2 in radians, in the range 0 to π.
      return Math.Atan2((v1 * v2).Length, Dot(v1, v2));
    }

    public static readonly Vector3d Ex = new Vector3d(1, 0, 0);

    public static readonly Vector3d Ey = new Vector3d(0, 1, 0);

    public static readonly Vector3d Ez = new Vector3d(0, 0, 1);

    public static readonly Vector3d One = new Vector3d(1, 1, 1);

    public static Vector3d Zero {
      get {
        return new Vector3d(0, 0, 0);
      }
    }

    public override string ToString() {
      return string.Format("({0}, {1}, {2})", x, y, z);
    }

    public override bool Equals(object o) {
      return o is Vector3d && this == (Vector3d) o;
    }

    /// <summary>
    /// Equal vectors hash equal, but permutations such as (1, 2, 3) and (3, 2, 1) collide.
    /// </summary>
    public override int GetHashCode() {
      return (x + y + z).GetHashCode();
    }

    public static Vector3d Parse(string x, string y, string z) {
      return new Vector3d(double.Parse(x), double.Parse(y), double.Parse(z));
    }
  }
}
