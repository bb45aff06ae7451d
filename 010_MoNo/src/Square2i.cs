/*
 * Integer square on a grid: a lower corner plus a side length, with the same offset-based
 * containment, overlap and distance tests as the floating version. Center and bounding-square
 * placement use integer division, so odd differences are truncated toward zero. A negative size,
 * as in Null, marks the empty square.
 */
using System;

namespace MoNo {

  [Serializable]
  [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public struct Square2i {

    /// <summary>
    /// int.MinValue is negative, so IsNull reports true.
    /// </summary>
    public static readonly Square2i Null = new Square2i(Point2i.Zero, int.MinValue);

    private Point2i _lower;

    private int _size;

    /// <summary>
    /// Keeps the longer side and centres the shorter axis by moving its lower coordinate back by
    /// half the difference. A 5 by 2 box at (0,0) gives lower (0,-1) and size 5.
    /// </summary>
    public static Square2i GetBoundingSquare(Box2i box) {
      if (box.Size.X > box.Size.Y) {
        int size = box.Size.X, x = box.Lower.X, y = box.Lower.Y - (size - box.Size.Y) / 2;
        return new Square2i(new Point2i(x, y), size);
      }
      else {
        int size = box.Size.Y, x = box.Lower.X - (size - box.Size.X) / 2, y = box.Lower.Y;
        return new Square2i(new Point2i(x, y), size);
      }
    }

    public Square2i(Point2i lower, int size) {
      _lower = lower;
      _size = size;
    }

    public Point2i Lower {
      get { return _lower;  }
      set { _lower = value; }
    }

    public Point2i Upper {
      get { return _lower + _size * Vector2i.One;  }
      set { _lower += value - Upper; }
    }

    public Point2i Center {
      // Integer halving: size 5 places the center 2 cells up and right of the lower corner.
      get { return _lower + (_size / 2) * Vector2i.One;  }
      set { _lower += value - Center; }
    }

    public int Size {
      get { return _size;  }
      set { _size = value; }
    }

    public bool IsNull {
      get { return _size < 0;  }
    }

    public static bool operator==(Square2i a, Square2i b) {
      return a._lower == b._lower && a._size == b._size;
    }

    public static bool operator!=(Square2i a, Square2i b) {
      return !(a == b);
    }

    /// <summary>
    /// Builds the box from the two corner points Lower and Upper.
    /// </summary>
    public static implicit operator Box2i(Square2i square) {
      return new Box2i(new Point2i[] { square.Lower, square.Upper });
    }

    /// <summary>
    /// Half-open in cell terms: for size 3, offsets 0 through 2 are inside and Upper is excluded.
    /// </summary>
    public bool Includes(Point2i p) {
      Vector2i d = p - _lower;
      return 0 <= d.X && d.X < _size && 0 <= d.Y && d.Y < _size;
    }

    /// <summary>
    /// A contained square may touch this square's edges.
    /// </summary>
    public bool Includes(Square2i box) {
      Vector2i d = box._lower - _lower;
      return 0 <= d.X && d.X <= _size - box._size && 0 <= d.Y && d.Y <= _size - box._size;
    }

    public bool Interior(Point2i p) {
      Vector2i d = p - _lower;
      return 0 < d.X && d.X < _size && 0 < d.Y && d.Y < _size;
    }

    public bool Interior(Square2i box) {
      Vector2i d = box._lower - _lower;
      return 0 < d.X && d.X < _size - box._size && 0 < d.Y && d.Y < _size - box._size;
    }

    public bool Exterior(Point2i p) {
      Vector2i d = p - _lower;
      return d.X < 0 || _size < d.X || d.Y < 0 || _size < d.Y;
    }

    public bool Exterior(Square2i box) {
      Vector2i d = box._lower - _lower;
      return d.X < -box._size || _size < d.X || d.Y < -box._size || _size < d.Y;
    }

    /// <summary>
    /// Shared edges alone do not count as overlap.
    /// </summary>
    public bool Interferes(Square2i box) {
      Vector2i d = box._lower - _lower;
      return -box._size < d.X && d.X < _size && -box._size < d.Y && d.Y < _size;
    }

    public double Distance(Point2i p) {
      Vector2i d = p - _lower, v = new Vector2i();
      if (d.X < 0) {
        v.X = -d.X;
      }
      else if (d.X > _size) {
        v.X = d.X - _size;
      }
      if (d.Y < 0) {
        v.Y = -d.Y;
      }
      else if (d.Y > _size) {
        v.Y = d.Y - _size;
      }
      return v.Length;
    }

    /// <summary>
    /// Takes the gap between the two spans on each axis, zero where they overlap, and combines the
    /// gaps as a Euclidean length returned as a double.
    /// </summary>
    public double Distance(Square2i box) {
      Vector2i d = box._lower - _lower, v = new Vector2i();
      if (d.X < -box._size) {
        v.X = -d.X - box._size;
      }
      else if (d.X > _size) {
        v.X = d.X - _size;
      }
      if (d.Y < -box._size) {
        v.Y = -d.Y - box._size;
      }
      else if (d.Y > _size) {
        v.Y = d.Y - _size;
      }
      return v.Length;
    }

    public void Move(Vector2i v) {
      _lower += v;
    }

    public override bool Equals(object o) {
      return o is Square2i && this == (Square2i) o;
    }

    public override int GetHashCode() {
      return _lower.GetHashCode() + _size.GetHashCode();
    }

  }

}
