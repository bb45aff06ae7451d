/*
 * An integer two-component vector with component-wise arithmetic and exact equality. It widens
 * implicitly to Vector2d without loss, since every int fits exactly in a double.
 */
using System;

namespace MoNo {

  [Serializable]
  public struct Vector2i : ITuple2i {

    public int x;

    public int y;

    #region ITuple2<int> Members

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

    #endregion

    public Vector2i(int vx, int vy) {
      x = vx;
      y = vy;
    }

    /// <summary>
    /// Computed in int, so (32768, 32768) gives 2^31, past int.MaxValue. It wraps in an unchecked
    /// context and throws in a checked one, and Length takes the square root of that result.
    /// </summary>
    public int LengthSquared {
      get { return x*x + y*y; }
    }

    public double Length {
      get { return Math.Sqrt(LengthSquared); }
    }

    public static implicit operator Vector2d(Vector2i v) {
      return new Vector2d(v.X, v.Y);
    }

    public static Vector2i operator+(Vector2i v1, Vector2i v2) {
      return new Vector2i(v1.X + v2.X, v1.Y + v2.Y);
    }

    public static Vector2i operator-(Vector2i v1, Vector2i v2) {
      return new Vector2i(v1.X - v2.X, v1.Y - v2.Y);
    }

    public static Vector2i operator*(int coef, Vector2i v) {
      return new Vector2i(coef * v.X, coef * v.Y);
    }

    public static Vector2i operator-(Vector2i v) {
      return new Vector2i(-v.X, -v.Y);
    }

    public static bool operator==(Vector2i v1, Vector2i v2) {
      return v1.X == v2.X && v1.Y == v2.Y;
    }

    public static bool operator!=(Vector2i v1, Vector2i v2) {
      return !(v1 == v2);
    }

    public static readonly Vector2i One = new Vector2i(1, 1);

    public override string ToString() {
      return string.Format("({0}, {1})", x, y);
    }

    public override bool Equals(object o) {
      return o is Vector2i && this == (Vector2i) o;
    }

    /// <summary>
    /// Equal vectors hash equal; (1, 2) and (2, 1) collide, and x + y follows the same int overflow
    /// rules.
    /// </summary>
    public override int GetHashCode() {
      return (x + y).GetHashCode();
    }
  }
}
