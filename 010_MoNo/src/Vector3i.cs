/*
 * An integer three-component vector with component-wise arithmetic, exact equality and parsing
 * from three strings. It has no normalization or cross product, and all arithmetic stays in int.
 */
using System;
using System.ComponentModel;

namespace MoNo {

  /// <summary>
  /// Public fields x, y and z back the X, Y and Z properties.
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(TypeConverterVector3i))]
  public struct Vector3i : ITuple3i {

    public int x;

    public int y;

    public int z;

    #region ITuple3<int> Members

    public int X {
      get {
        return x;
      }
      set {
        x = value;
      }
    }

    public int Y {
      get {
        return y;
      }
      set {
        y = value;
      }
    }

    public int Z {
      get {
        return z;
      }
      set {
        z = value;
      }
    }

    #endregion

    public Vector3i(int vx, int vy, int vz) {
      x = vx;
      y = vy;
      z = vz;
    }

    /// <summary>
    /// Computed in int, so large components overflow before Length takes the square root: (30000,
    /// 30000, 30000) gives 2.7e9, past int.MaxValue. That wraps in an unchecked context and throws
    /// in a checked one.
    /// </summary>
    public int LengthSquared {
      get { return x*x + y*y + z*z; }
    }

    public double Length {
      get { return Math.Sqrt(LengthSquared); }
    }

    public static Vector3i operator+(Vector3i v1, Vector3i v2) {
      return new Vector3i(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
    }

    public static Vector3i operator-(Vector3i v1, Vector3i v2) {
      return new Vector3i(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
    }

    /// <summary>
    /// Multiplies each component by coef, under the same int overflow rules.
    /// </summary>
    public static Vector3i operator*(int coef, Vector3i v) {
      return new Vector3i(coef * v.X, coef * v.Y, coef * v.Z);
    }

    public static Vector3i operator-(Vector3i v) {
      return new Vector3i(-v.X, -v.Y, -v.Z);
    }

    public static bool operator==(Vector3i v1, Vector3i v2) {
      return v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z;
    }

    public static bool operator!=(Vector3i v1, Vector3i v2) {
      return !(v1 == v2);
    }

    public static readonly Vector3i One = new Vector3i(1, 1, 1);

    public override string ToString() {
      return string.Format("({0}, {1}, {2})", x, y, z);
    }

    public override bool Equals(object o) {
      return o is Vector3i && this == (Vector3i) o;
    }

    /// <summary>
    /// Equal vectors hash equal; permutations of the same components collide.
    /// </summary>
    public override int GetHashCode() {
      return (x + y + z).GetHashCode();
    }

    /// <summary>
    /// int.Parse throws FormatException for non-integer text such as "1.5" and OverflowException
    /// outside int range.
    /// </summary>
    public static Vector3i Parse(string x, string y, string z) {
      return new Vector3i(int.Parse(x), int.Parse(y), int.Parse(z));
    }
  }
}
