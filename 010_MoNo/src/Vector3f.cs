/*
 * A single-precision vector with the same operators and cross product as Vector3d, plus a NaN
 * constant. Length and Normalize's reciprocal go through double, while sums and products stay in
 * float.
 */
using System;
using System.ComponentModel;

namespace MoNo {

  /// <summary>
  /// Public fields x, y and z back the X, Y and Z properties; the struct is read as three
  /// floats in a row.
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(TypeConverterVector3f))]
  public struct Vector3f : ITuple3f {

    public float x;

    public float y;

    public float z;

    #region ITuple3<float> Members

    public float X {
      get {
        return x;
      }
      set {
        x = value;
      }
    }

    public float Y {
      get {
        return y;
      }
      set {
        y = value;
      }
    }

    public float Z {
      get {
        return z;
      }
      set {
        z = value;
      }
    }

    #endregion

    public Vector3f(float vx, float vy, float vz) {
      x = vx;
      y = vy;
      z = vz;
    }

    /// <summary>
    /// Summed in float, so components above about 1.8e19 overflow the squares to infinity before
    /// Length widens to double.
    /// </summary>
    public float LengthSquared {
      get { return x*x + y*y + z*z; }
    }

    public double Length {
      get { return Math.Sqrt(LengthSquared); }
    }

    /// <summary>
    /// The reciprocal is taken in double and cast to float. A zero length, or a reciprocal beyond
    /// float range, becomes infinity, and defvec is returned; (0, 3, 4) yields (0, 0.6, 0.8).
    /// </summary>
    public Vector3f Normalize(Vector3f defvec) {
      float invLength = (float) (1/Length);
      if (!double.IsInfinity(invLength)) {
        return invLength * this;
      }
      else {
        return defvec;
      }
    }

    public Vector3f Normalize() {
      return Normalize(Zero);
    }

    public static implicit operator float[](Vector3f v) {
      return new float[] { v.X, v.Y, v.Z };
    }

    public static Vector3f operator+(Vector3f v1, Vector3f v2) {
      return new Vector3f(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
    }

    public static Vector3f operator-(Vector3f v1, Vector3f v2) {
      return new Vector3f(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
    }

    public static Vector3f operator*(float coef, Vector3f v) {
      return new Vector3f(coef * v.X, coef * v.Y, coef * v.Z);
    }

    public static Vector3f operator*(Vector3f v, float coef) {
      return coef * v;
    }

    /// <summary>
    /// The cross product.
    /// </summary>
    public static Vector3f operator*(Vector3f v1, Vector3f v2) {
      // The same right-handed formula as Vector3d, in float: Ex * Ey gives Ez.
      return new Vector3f(v1.Y * v2.Z - v1.Z * v2.Y,
                          v1.Z * v2.X - v1.X * v2.Z,
                          v1.X * v2.Y - v1.Y * v2.X);
    }

    public static Vector3f operator-(Vector3f v) {
      return new Vector3f(-v.X, -v.Y, -v.Z);
    }

    /// <summary>
    /// NaN compares unequal to everything, so a vector holding NaN never equals Vector3f.NaN or
    /// itself; test with IsNaN instead.
    /// </summary>
    public static bool operator==(Vector3f v1, Vector3f v2) {
      return v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z;
    }

    public static bool operator!=(Vector3f v1, Vector3f v2) {
      return !(v1 == v2);
    }

    public static float Dot(Vector3f v1, Vector3f v2) {
      return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
    }

    /// <summary>
    /// True when any one component is NaN, not only when all three are.
    /// </summary>
    public static bool IsNaN(Vector3f v) {
      return float.IsNaN(v.X) || float.IsNaN(v.Y) || float.IsNaN(v.Z);
    }

    public static readonly Vector3f Ex = new Vector3f(1, 0, 0);

    public static readonly Vector3f Ey = new Vector3f(0, 1, 0);

    public static readonly Vector3f Ez = new Vector3f(0, 0, 1);

    public static readonly Vector3f One = new Vector3f(1, 1, 1);

    public static readonly Vector3f NaN = new Vector3f(float.NaN, float.NaN, float.NaN);

    public static Vector3f Zero {
      get {
        return new Vector3f(0, 0, 0);
      }
    }

    public override string ToString() {
      return string.Format("({0}, {1}, {2})", x, y, z);
    }

    public override bool Equals(object o) {
      return o is Vector3f && this == (Vector3f) o;
    }

    /// <summary>
    /// Equal vectors hash equal; permuted components collide.
    /// </summary>
    public override int GetHashCode() {
      return (x + y + z).GetHashCode();
    }

    /// <summary>
    /// float.Parse follows the current culture's number format.
    /// </summary>
    public static Vector3f Parse(string x, string y, string z) {
      return new Vector3f(float.Parse(x), float.Parse(y), float.Parse(z));
    }
  }
}
