/*
 * Axis-aligned square in 2D, stored as a lower corner and one side length. Upper and Center are
 * derived from those two fields, and their setters move the square without resizing it. Every
 * containment, overlap and distance test works from the offset of a point, or of another square's
 * lower corner, relative to this lower corner. A negative size marks the null square.
 */
using System;

namespace MoNo {

  [Serializable]
  [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public struct Square2d : IBoundary2d {

    private Point2d _lower;

    private double _size;
      
    /// <summary>
    /// A negative infinite size makes IsNull true, and a fresh value is built on every read.
    /// </summary>
    public static Square2d Null {
      get {
        return new Square2d(Point2d.Zero, Double.NegativeInfinity);
      }
    }

    /// <summary>
    /// Takes the longer side of the box. Size must be set before Center, because the Center setter
    /// shifts the lower corner using the current size. For a box centred on (5,5) sized 4 by 2,
    /// size 4 gives lower (3,3).
    /// </summary>
    public static Square2d GetBoundingSquare(Box2d box) {
      Size2d size = box.Size;
      return new Square2d {
        Size = Math.Max(size.X, size.Y),
        Center = box.Center
      };
    }

    public Square2d(Point2d lower, double size) {
      _lower = lower;
      _size = size;
    }

    public Point2d Lower {
      get { return _lower; }
      set { _lower = value; }
    }

    /// <summary>
    /// Setting Upper or Center moves the lower corner by the difference, so the size stays fixed.
    /// </summary>
    public Point2d Upper {
      get { return _lower + _size * Vector2d.One; }
      set { _lower += value - Upper; }
    }

    public Point2d Center {
      get { return _lower + 0.5 * _size * Vector2d.One; }
      set { _lower += value - Center; }
    }

    public double Size {
      get { return _size; }
      set { _size = value; }
    }

    public bool IsNull {
      get {
        return _size < 0;
      }
    }

    public static bool operator==(Square2d a, Square2d b) {
      return a._lower == b._lower && a._size == b._size;
    }

    public static bool operator!=(Square2d a, Square2d b) {
      return !(a == b);
    }

    public static implicit operator Box2d(Square2d square) {
      return square.BoundingRect;
    }

    public Box2d BoundingRect {
      get {
        return new Box2d(_lower, new Size2d(_size));
      }
    }

    /// <summary>
    /// The radius is half the diagonal, so size 2 gives about 1.414.
    /// </summary>
    public Circle2d BoundingCircle {
      get {
        return new Circle2d(Center, _size * Math.Sqrt(0.5));
      }
    }

    /// <summary>
    /// Half-open test: the lower edges count as inside and the upper edges do not.
    /// </summary>
    public bool Includes(Point2d p) {
      Vector2d d = p - _lower;
      return 0 <= d.X && d.X < _size && 0 <= d.Y && d.Y < _size;
    }

    public bool Includes(Square2d box) {
      Vector2d d = box._lower - _lower;
      return 0 <= d.X && d.X <= _size - box._size && 0 <= d.Y && d.Y <= _size - box._size;
    }

    public bool Interior(Point2d p) {
      Vector2d d = p - _lower;
      return 0 < d.X && d.X < _size && 0 < d.Y && d.Y < _size;
    }

    public bool Interior(Square2d box) {
      Vector2d d = box._lower - _lower;
      return 0 < d.X && d.X < _size - box._size && 0 < d.Y && d.Y < _size - box._size;
    }

    /// <summary>
    /// Points on the boundary are neither Interior nor Exterior.
    /// </summary>
    public bool Exterior(Point2d p) {
      Vector2d d = p - _lower;
      return d.X < 0 || _size < d.X || d.Y < 0 || _size < d.Y;
    }

    /// <summary>
    /// Only a real gap on some axis counts, so squares that touch are not exterior.
    /// </summary>
    public bool Exterior(Square2d box) {
      Vector2d d = box._lower - _lower;
      return d.X < -box._size || _size < d.X || d.Y < -box._size || _size < d.Y;
    }

    /// <summary>
    /// The overlap must be open on both axes, so squares sharing only an edge do not interfere.
    /// </summary>
    public bool Interferes(Square2d box) {
      Vector2d d = box._lower - _lower;
      return -box._size < d.X && d.X < _size && -box._size < d.Y && d.Y < _size;
    }

    /// <summary>
    /// Each axis gap is clamped to zero inside the span. For lower (0,0), size 2 and p (5,-1), the
    /// gaps are 3 and 1, giving sqrt(10).
    /// </summary>
    public double Distance(Point2d p) {
      Vector2d d = p - _lower, v = new Vector2d();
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

    public double Distance(Square2d box) {
      Vector2d d = box._lower - _lower, v = new Vector2d();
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

    public void Move(Vector2d v) {
      _lower += v;
    }

    public override bool Equals(object o) {
      return o is Square2d && this == (Square2d) o;
    }

    public override int GetHashCode() {
      return _lower.GetHashCode() + _size.GetHashCode();
    }

  }

}
