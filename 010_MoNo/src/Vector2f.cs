/*
 * Two-component float vector with public fields mirrored by properties, an index accessor,
 * arithmetic and comparison operators, and helpers for length, normalization, angles and validity
 * checks. Values are compared by their components, and Basis maps axis values onto the unit
 * vectors Ex and Ey.
 */
using System;

namespace MoNo {
  
  [Serializable]
  public struct Vector2f : ITuple2f {

    public float x;

    public float y;

    #region ITuple2<float> Members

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

    #endregion

    /// <summary>
    /// Indices other than 0 and 1 read as NaN and are ignored on write.
    /// </summary>
    public float this[int i] {
      get {
        switch (i) {
          case 0:  return x;
          case 1:  return y;
          default: return float.NaN;
        }
      }
      set {
        switch (i) {
          case 0:  x = value; break;
          case 1:  y = value; break;
        }
      }
    }

    public Vector2f(float vx, float vy) {
      x = vx;
      y = vy;
    }

    /// <summary>
    /// Only the first two elements are read, and a shorter array throws.
    /// </summary>
    public Vector2f(float[] v)
      : this(v[0], v[1]) {
    }

    public float LengthSquared {
      get { return x*x + y*y; }
    }

    public double Length {
      get { return Math.Sqrt(LengthSquared);  }
    }

    /// <summary>
    /// A zero length makes 1/Length infinite, so defvec is returned instead of scaling. A NaN
    /// component still yields a NaN result.
    /// </summary>
    public Vector2f Normalize(Vector2f defvec) {
      float invLength = (float) (1/Length);
      if (!double.IsInfinity(invLength)) {
        return invLength * this;
      }
      else {
        return defvec;
      }
    }

    /// <summary>
    /// A zero vector normalizes to Zero.
    /// </summary>
    public Vector2f Normalize() {
      return Normalize(Zero);
    }

    /// <summary>
    /// Rounds through the double overload of Math.Round and casts back, so the results carry float
    /// precision.
    /// </summary>
    public Vector2f Round(int digits) {
      return new Vector2f((float) Math.Round(X, digits),
                          (float) Math.Round(Y, digits));
    }

    public Vector3f To3d() {
      return new Vector3f(x, y, 0);
    }

    /// <summary>
    /// Each conversion allocates a new two-element array.
    /// </summary>
    public static implicit operator float[](Vector2f v) {
      return new float[] { v.X, v.Y };
    }

    public static Vector2f operator+(Vector2f v1, Vector2f v2) {
      return new Vector2f(v1.X + v2.X, v1.Y + v2.Y);
    }

    public static Vector2f operator-(Vector2f v1, Vector2f v2) {
      return new Vector2f(v1.X - v2.X, v1.Y - v2.Y);
    }

    public static Vector2f operator*(float coef, Vector2f v) {
      return new Vector2f(coef * v.X, coef * v.Y);
    }

    public static Vector2f operator-(Vector2f v) {
      return new Vector2f(-v.X, -v.Y);
    }

    public static bool operator==(Vector2f v1, Vector2f v2) {
      return v1.X == v2.X && v1.Y == v2.Y;
    }

    public static bool operator!=(Vector2f v1, Vector2f v2) {
      return !(v1 == v2);
    }

    public static float Dot(Vector2f v1, Vector2f v2) {
      return v1.X * v2.X + v1.Y * v2.Y;
    }

    /// <summary>
    /// This is the z component of the 2D cross product: Det(Ex, Ey) is 1 and Det(Ey, Ex) is -1.
    /// </summary>
    public static float Det(Vector2f v1, Vector2f v2) {
      return v1.X * v2.Y - v1.Y * v2.X;
    }

    /// <summary>
    /// Signed angle in radians from v1 to v2, via Atan2. From Ex to Ey, Det 1 and Dot 0 give pi/2,
    /// and the reverse gives -pi/2.
    /// </summary>
    public static double AngleOf(Vector2f v1, Vector2f v2) {
      return Math.Atan2(Det(v1, v2), Dot(v1, v2));
    }

    public static bool IsInfinity(Vector2f v) {
      return float.IsInfinity(v.X) || float.IsInfinity(v.Y);
    }

    public static bool IsNaN(Vector2f v) {
      return float.IsNaN(v.X) || float.IsNaN(v.Y);
    }

    public static bool IsInvalid(Vector2f v) {
      return IsNaN(v) || IsInfinity(v);
    }

    public static readonly Vector2f Ex = new Vector2f(1, 0);

    public static readonly Vector2f Ey = new Vector2f(0, 1);

    public static readonly Vector2f One = new Vector2f(1, 1);

    public static Vector2f Zero {
      get {
        return new Vector2f(0, 0);
      }
    }

    public static readonly BaseVectors Basis = new BaseVectors();

    public struct BaseVectors {

      /// <summary>
      /// The integer index is cast to CodAxis, and values other than X and Y give Zero.
      /// </summary>
      public Vector2f this[int i] {
        get {
          return this[(CodAxis) i];
        }
      }

      public Vector2f this[CodAxis axis] {
        get {
          switch (axis) {
            case CodAxis.X: return Ex;
            case CodAxis.Y: return Ey;
            default: return Zero;
          }
        }
      }
    }

    public override string ToString() {
      return string.Format("({0}, {1})", x, y);
    }

    /// <summary>
    /// Compares components, so a vector with a NaN component is not equal to itself.
    /// </summary>
    public override bool Equals(object o) {
      return o is Vector2f && this == (Vector2f) o;
    }

    /// <summary>
    /// Summing the components means (1, 2) and (2, 1) share a hash code.
    /// </summary>
    public override int GetHashCode() {
      return (x + y).GetHashCode();
    }

    /// <summary>
    /// float.Parse follows the current culture's number format and throws on text it cannot read.
    /// </summary>
    public static Vector2f Parse(string x, string y) {
      return new Vector2f(float.Parse(x), float.Parse(y));
    }
  }
}
