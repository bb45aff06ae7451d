/*
 * Axis-aligned 3D boxes in three precisions (double, float and int) share one set of relations:
 * inclusion, interior, exterior, overlap, nearest and farthest points, and distances. Box3d stores
 * three Range values and builds its corners from them. Box3f and Box3i store the lower and upper
 * corners and build their axis ranges on demand through the indexer. Union and intersection are
 * worked out per axis with the range operators and then rebuilt into a box. The float box converts
 * implicitly to Box3d and reuses its bounding sphere, and the integer box also enumerates its
 * lattice points.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using System.Collections.Generic;

namespace MoNo
{
    #region class BoundingBox3d

    /// <summary>
    /// Double-precision box held as one Range per axis; every corner, size and relation is derived
    /// from these three ranges, so nothing else needs to stay in sync.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter)), Serializable()]
    public struct Box3d : ITuple3<Range>, IBoundary3d
    {
        public Range X { get; private set; }
        public Range Y { get; private set; }
        public Range Z { get; private set; }

        #region Constructor

        public Box3d(Range x, Range y, Range z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }
        public Box3d(Point3d p) : this(new Range(p.X), new Range(p.Y), new Range(p.Z)) { }
        /// <summary>
        /// The point sequence is walked once per axis, three passes in all, and each pass feeds one
        /// coordinate stream into a Range.
        /// </summary>
        public Box3d(IEnumerable<Point3d> points) : this
        (
            new Range(points.Select(p => p.X)),
            new Range(points.Select(p => p.Y)),
            new Range(points.Select(p => p.Z))
        )
        { }
        public Box3d(params Point3d[] points) : this((IEnumerable<Point3d>)points) { }
        /// <summary>
        /// Origin and origin+size are passed as a point set, so each axis range is formed by the
        /// point-set constructor rather than assigned directly.
        /// </summary>
        public Box3d(Point3d origin, Size3d size) : this(new Point3d[] { origin, new Point3d(origin.X + size.X, origin.Y + size.Y, origin.Z + size.Z) }) { }
        public Box3d(Size3d size) : this(Point3d.Zero, size) { }
        /// <summary>
        /// A null float box passes an empty point array, so the result comes from ranges built over
        /// no values.
        /// </summary>
        public Box3d(Box3f box) : this(box.IsNull ? new Point3d[0] : new Point3d[] { (Point3d)box.Lower, (Point3d)box.Upper }) { }

        #endregion

        #region Property

        /// <summary>
        /// Corners are rebuilt from the three ranges on every read; no corner is stored.
        /// </summary>
        public Point3d Lower { get { return new Point3d(X.Lower, Y.Lower, Z.Lower); } }
        public Point3d Upper { get { return new Point3d(X.Upper, Y.Upper, Z.Upper); } }
        public Point3d Center { get { return new Point3d(X.Center, Y.Center, Z.Center); } }
        public Size3d Size { get { return new Size3d(X.Width, Y.Width, Z.Width); } }
        public double Volume { get { return X.Width * Y.Width * Z.Width; } }
        /// <summary>
        /// The box counts as null as soon as any single axis is null.
        /// </summary>
        public bool IsNull { get { return X.IsNull || Y.IsNull || Z.IsNull; } }

        /// <summary>
        /// Indices 0, 1 and 2 select X, Y and Z; any other index returns Range.Null instead of
        /// throwing.
        /// </summary>
        public Range this[int i]
        {
            get
            {
                switch (i)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                }
                return Range.Null;
            }
        }

        #endregion

        #region Calculation

        /// <summary>
        /// The first four vertices trace the Z.Lower face in the order (lo,lo), (hi,lo), (hi,hi),
        /// (lo,hi) over X and Y; the next four repeat that order on the Z.Upper face, so vertex i+4
        /// sits directly above vertex i.
        /// </summary>
        public Point3d[] Vertices
        {
            get
            {
                return new Point3d[]
                {
                    new Point3d(X.Lower, Y.Lower, Z.Lower),
                        new Point3d(X.Upper, Y.Lower, Z.Lower),
                        new Point3d(X.Upper, Y.Upper, Z.Lower),
                        new Point3d(X.Lower, Y.Upper, Z.Lower),
                        new Point3d(X.Lower, Y.Lower, Z.Upper),
                        new Point3d(X.Upper, Y.Lower, Z.Upper),
                        new Point3d(X.Upper, Y.Upper, Z.Upper),
                        new Point3d(X.Lower, Y.Upper, Z.Upper)
                };
            }
        }
        /// <summary>
        /// Shifts both corners by delta on every axis and rebuilds through the point-set
        /// constructor; delta 1 turns (0,0,0)-(2,2,2) into (-1,-1,-1)-(3,3,3).
        /// </summary>
        public Box3d Expand(double delta)
        {
            return new Box3d(Lower - delta * Vector3d.One, Upper + delta * Vector3d.One);
        }

        #endregion

        #region Operator

        /// <summary>
        /// Narrowing conversion: both corners are cast to single-precision points, so the values
        /// can lose precision.
        /// </summary>
        public static explicit operator Box3f(Box3d box)
        {
            return new Box3f((Point3f)box.Lower, (Point3f)box.Upper);
        }

        /// <summary>
        /// Equality compares the three axis ranges with the Range equality operator.
        /// </summary>
        public static bool operator ==(Box3d a, Box3d b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }
        public static bool operator !=(Box3d a, Box3d b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Union and intersection are taken axis by axis with the Range operators, and the three
        /// results become the new box.
        /// </summary>
        public static Box3d operator |(Box3d a, Box3d b)
        {
            return new Box3d(a.X | b.X, a.Y | b.Y, a.Z | b.Z);
        }
        public static Box3d operator &(Box3d a, Box3d b)
        {
            return new Box3d(a.X & b.X, a.Y & b.Y, a.Z & b.Z);
        }

        #endregion

        #region Relation

        public bool Includes(Point3d p)
        {
            return X.Includes(p.X) && Y.Includes(p.Y) && Z.Includes(p.Z);
        }
        public bool Includes(Box3d box)
        {
            return X.Includes(box.X) && Y.Includes(box.Y) && Z.Includes(box.Z);
        }

        public bool Interior(Point3d p)
        {
            return X.Interior(p.X) && Y.Interior(p.Y) && Z.Interior(p.Z);
        }
        public bool Interior(Box3d box)
        {
            return X.Interior(box.X) && Y.Interior(box.Y) && Z.Interior(box.Z);
        }

        /// <summary>
        /// Exterior needs only one axis where the point or box lies outside, while Includes and
        /// Interior need all three axes to agree.
        /// </summary>
        public bool Exterior(Point3d p)
        {
            return X.Exterior(p.X) || Y.Exterior(p.Y) || Z.Exterior(p.Z);
        }
        public bool Exterior(Box3d box)
        {
            return X.Exterior(box.X) || Y.Exterior(box.Y) || Z.Exterior(box.Z);
        }

        /// <summary>
        /// Boxes interfere only when their ranges interfere on all three axes.
        /// </summary>
        public bool Interferes(Box3d box)
        {
            return
                X.Interferes(box.X) &&
                Y.Interferes(box.Y) &&
                Z.Interferes(box.Z);
        }

        /// <summary>
        /// Each coordinate is clamped to its axis range independently, which gives the closest box
        /// point for an axis-aligned box.
        /// </summary>
        public Point3d GetNearest(Point3d p)
        {
            return new Point3d(X.Clamp(p.X), Y.Clamp(p.Y), Z.Clamp(p.Z));
        }
        /// <summary>
        /// On each axis the opposite bound from p is chosen; for X range 0..10 (centre 5), p.X = 2
        /// gives 10, and p.X = 5 gives the lower bound 0 because ties go to Lower.
        /// </summary>
        public Point3d GetFarthest(Point3d p)
        {
            Point3d center = Center;
            return new Point3d
            (
                p.X < center.X ? X.Upper : X.Lower,
                p.Y < center.Y ? Y.Upper : Y.Lower,
                p.Z < center.Z ? Z.Upper : Z.Lower
            );
        }
        /// <summary>
        /// Length of the offset from p to the clamped point from GetNearest.
        /// </summary>
        public double Distance(Point3d p)
        {
            return (p - GetNearest(p)).Length;
        }
        /// <summary>
        /// Per-axis range distances are combined as a Euclidean length; axis gaps of 3, 4 and 0
        /// give 5.
        /// </summary>
        public double Distance(Box3d box)
        {
            return new Vector3d(X.Distance(box.X), Y.Distance(box.Y), Z.Distance(box.Z)).Length;
        }

        #endregion

        #region IEquatable<BoundingBox3d> メンバ

        public override bool Equals(object o)
        {
            if (!(o is Box3d))
                return false;
            return this == (Box3d)o;
        }

        #endregion

        #region Object メンバ

        public override int GetHashCode()
        {
            return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("Lower = {0}, Upper = {1}", Lower, Upper);
        }

        #endregion

        #region IBoundary3d メンバ

        [Browsable(false)]
        public Box3d BoundingBox
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The sphere is centred on the box with radius half the diagonal; a 2×2×1 box has diagonal
        /// 3 and radius 1.5.
        /// </summary>
        [Browsable(false)]
        public Sphere3d BoundingSphere
        {
            get
            {
                if (IsNull)
                    return Sphere3d.Null;
                else
                    return new Sphere3d(Center, 0.5 * (Upper - Lower).Length);
            }
        }

        #endregion

        /// <summary>
        /// Null has every axis null; Infinity uses Range.Infinity on each axis.
        /// </summary>
        public static readonly Box3d Null = new Box3d(Range.Null, Range.Null, Range.Null);
        public static readonly Box3d Infinity = new Box3d(Range.Infinity, Range.Infinity, Range.Infinity);
    }

    #endregion

    #region class BoundingBox3f

    /// <summary>
    /// Single-precision box stored as two corner points; its X, Y and Z ranges are built on demand
    /// from these corners.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter)), Serializable()]
    public struct Box3f : ITuple3<Rangef>, IBoundary3d
    {
        #region Constructor

        /// <summary>
        /// A single point gives a degenerate box whose lower and upper corners are equal.
        /// </summary>
        public Box3f(Point3f p)
        {
            _lower = _upper = p;
        }
        public Box3f(IEnumerable<Point3f> points) : this
        (
            new Rangef(points.Select(p => p.X)),
            new Rangef(points.Select(p => p.Y)),
            new Rangef(points.Select(p => p.Z))
        )
        { }
        public Box3f(params Point3f[] points) : this((IEnumerable<Point3f>)points) { }
        /// <summary>
        /// Corners are assigned directly with no ordering, so a negative size leaves upper below
        /// lower on that axis; on X this makes IsNull true.
        /// </summary>
        public Box3f(Point3f origin, Size3f size)
        {
            _lower = origin;
            _upper = new Point3f(
                origin.X + size.X,
                origin.Y + size.Y,
                origin.Z + size.Z);
        }
        public Box3f(Size3f size)
        {
            _lower = Point3f.Zero;
            _upper = new Point3f(
                size.X,
                size.Y,
                size.Z);
        }
        /// <summary>
        /// Only the bounds of each range are copied, so the null state of the ranges carries over
        /// only through their Lower and Upper values.
        /// </summary>
        public Box3f(Rangef x, Rangef y, Rangef z)
        {
            _lower = new Point3f(x.Lower, y.Lower, z.Lower);
            _upper = new Point3f(x.Upper, y.Upper, z.Upper);
        }

        #endregion

        #region Property

        public Point3f Lower { get { return _lower; } }
        public Point3f Upper { get { return _upper; } }
        public Point3f Center
        {
            get { return Point3f.Interpolate(_lower, _upper); }
        }
        /// <summary>
        /// Widths come from the derived ranges, so a null box reports the widths of Rangef.Null.
        /// </summary>
        public Size3f Size { get { return new Size3f(X.Width, Y.Width, Z.Width); } }
        public float Volume { get { return X.Width * Y.Width * Z.Width; } }

        /// <summary>
        /// Null-ness is read from the X axis alone: the box is null when upper X lies below lower
        /// X.
        /// </summary>
        public bool IsNull { get { return _upper.X < _lower.X; } }

        /// <summary>
        /// A null box returns Rangef.Null for every index; otherwise the range is built from the
        /// i-th coordinate of each corner.
        /// </summary>
        public Rangef this[int i]
        {
            get
            {
                if (IsNull)
                    return Rangef.Null;
                return new Rangef(_lower[i], _upper[i]);
            }
        }
        public Rangef X { get { return this[0]; } }
        public Rangef Y { get { return this[1]; } }
        public Rangef Z { get { return this[2]; } }
        
        #endregion

        #region Calculation

        public Point3f[] Vertices
        {
            get
            {
                return new Point3f[]
                {
                    new Point3f(_lower.X, _lower.Y, _lower.Z),
                    new Point3f(_upper.X, _lower.Y, _lower.Z),
                    new Point3f(_upper.X, _upper.Y, _lower.Z),
                    new Point3f(_lower.X, _upper.Y, _lower.Z),
                    new Point3f(_lower.X, _lower.Y, _upper.Z),
                    new Point3f(_upper.X, _lower.Y, _upper.Z),
                    new Point3f(_upper.X, _upper.Y, _upper.Z),
                    new Point3f(_lower.X, _upper.Y, _upper.Z)
                };
            }
        }
        /// <summary>
        /// Both corners are shifted by delta per axis and the box is rebuilt through the point-set
        /// constructor.
        /// </summary>
        public Box3f Expand(float delta)
        {
            return new Box3f(Lower - delta * Vector3f.One, Upper + delta * Vector3f.One);
        }

        #endregion

        #region Operator

        /// <summary>
        /// A null float box maps to Box3d.Null; any other box is widened from its two corners.
        /// </summary>
        public static implicit operator Box3d(Box3f box)
        {
            if (box.IsNull)
                return Box3d.Null;
            return new Box3d(
                new Point3d[] { (Point3d)box.Lower, (Point3d)box.Upper });
        }
        /// <summary>
        /// Equality compares the stored corners, not the derived ranges.
        /// </summary>
        public static bool operator ==(Box3f a, Box3f b)
        {
            return a._lower == b._lower && a._upper == b._upper;
        }
        public static bool operator !=(Box3f a, Box3f b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The ranges are combined per axis and only their bounds are kept by the range
        /// constructor.
        /// </summary>
        public static Box3f operator |(Box3f a, Box3f b)
        {
            return new Box3f(a.X | b.X, a.Y | b.Y, a.Z | b.Z);
        }
        public static Box3f operator &(Box3f a, Box3f b)
        {
            return new Box3f(a.X & b.X, a.Y & b.Y, a.Z & b.Z);
        }

        #endregion

        #region Relation

        /// <summary>
        /// Half-open test: a point on a lower face is included but a point on an upper face is not,
        /// unlike Includes(Box3f), which is closed on both sides.
        /// </summary>
        public bool Includes(Point3f p)
        {
            return
                _lower.X <= p.X && p.X < _upper.X &&
                _lower.Y <= p.Y && p.Y < _upper.Y &&
                _lower.Z <= p.Z && p.Z < _upper.Z;
        }
        public bool Includes(Box3f box)
        {
            return
                _lower.X <= box._lower.X && box._upper.X <= _upper.X &&
                _lower.Y <= box._lower.Y && box._upper.Y <= _upper.Y &&
                _lower.Z <= box._lower.Z && box._upper.Z <= _upper.Z;
        }

        /// <summary>
        /// Strict on every face, so a point on the boundary is neither interior nor exterior.
        /// </summary>
        public bool Interior(Point3f p)
        {
            return
                _lower.X < p.X && p.X < _upper.X &&
                _lower.Y < p.Y && p.Y < _upper.Y &&
                _lower.Z < p.Z && p.Z < _upper.Z;
        }
        public bool Interior(Box3f box)
        {
            return
                _lower.X < box._lower.X && box._upper.X < _upper.X &&
                _lower.Y < box._lower.Y && box._upper.Y < _upper.Y &&
                _lower.Z < box._lower.Z && box._upper.Z < _upper.Z;
        }

        public bool Exterior(Point3f p)
        {
            return
                p.X < _lower.X || _upper.X < p.X ||
                p.Y < _lower.Y || _upper.Y < p.Y ||
                p.Z < _lower.Z || _upper.Z < p.Z;
        }
        /// <summary>
        /// Requires a strict gap on some axis; boxes that only touch faces are not exterior.
        /// </summary>
        public bool Exterior(Box3f box)
        {
            return
                _lower.X > box._upper.X || box._lower.X > _upper.X ||
                _lower.Y > box._upper.Y || box._lower.Y > _upper.Y ||
                _lower.Z > box._upper.Z || box._lower.Z > _upper.Z;
        }

        /// <summary>
        /// Strict comparisons mean face contact is not interference: X ranges 0..1 and 1..2 are
        /// neither interfering nor exterior.
        /// </summary>
        public bool Interferes(Box3f box)
        {
            return
                _lower.X < box._upper.X && box._lower.X < _upper.X &&
                _lower.Y < box._upper.Y && box._lower.Y < _upper.Y &&
                _lower.Z < box._upper.Z && box._lower.Z < _upper.Z;
        }

        public Point3f GetNearest(Point3f p)
        {
            return new Point3f(
                X.Clamp(p.X),
                Y.Clamp(p.Y),
                Z.Clamp(p.Z)
                );
        }
        /// <summary>
        /// Unlike Box3d, the bounds are read straight from the stored corners.
        /// </summary>
        public Point3f GetFarthest(Point3f p)
        {
            Point3f center = Center;
            return new Point3f(
                p.X < center.X ? _upper.X : _lower.X,
                p.Y < center.Y ? _upper.Y : _lower.Y,
                p.Z < center.Z ? _upper.Z : _lower.Z
                );
        }
        /// <summary>
        /// The length is computed on the difference of two float points and then cast back to
        /// float.
        /// </summary>
        public float Distance(Point3f p)
        {
            return (float)(p - GetNearest(p)).Length;
        }
        /// <summary>
        /// Axis gaps are combined in a double vector and narrowed to float only at the end.
        /// </summary>
        public float Distance(Box3f box)
        {
            return (float)new Vector3d(
                X.Distance(box.X),
                Y.Distance(box.Y),
                Z.Distance(box.Z)).Length;
        }

        #endregion

        #region Object メンバ

        public override bool Equals(object o)
        {
            if (!(o is Box3f))
                return false;
            return this == (Box3f)o;
        }

        public override int GetHashCode()
        {
            return _lower.GetHashCode() + _upper.GetHashCode();
        }

        #endregion

        #region IBoundary3d メンバ

        /// <summary>
        /// Goes through the implicit widening conversion, so a null float box yields Box3d.Null.
        /// </summary>
        [Browsable(false)]
        public Box3d BoundingBox
        {
            get { return (Box3d)this; }
        }

        /// <summary>
        /// Reuses Box3d's sphere logic after widening.
        /// </summary>
        [Browsable(false)]
        public Sphere3d BoundingSphere
        {
            get { return ((Box3d)this).BoundingSphere; }
        }

        #endregion

        public static readonly Box3f Null = new Box3f(Rangef.Null, Rangef.Null, Rangef.Null);

        /// <summary>
        /// The two corners are the whole state of the box; every range, size and relation is
        /// derived from them.
        /// </summary>
        private Point3f _lower;
        private Point3f _upper;
    }
    #endregion
    
    #region Class BoundingBox3i
    
    /// <summary>
    /// Integer box built on the same corner storage as Box3f, which can also enumerate its integer
    /// points.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter)), Serializable()]
    public struct Box3i : ITuple3<Rangei>, IEnumerable<Point3i>
    {
        #region Constructor

        public Box3i(Point3i p)
        {
            _lower = _upper = p;
        }
        public Box3i(Point3i origin, Size3i size)
        {
            _lower = origin;
            _upper = new Point3i(
                origin.X + size.X,
                origin.Y + size.Y,
                origin.Z + size.Z);
        }
        public Box3i(Size3i size)
        {
            _lower = Point3i.Zero;
            _upper = new Point3i(
                size.X,
                size.Y,
                size.Z);
        }
        public Box3i(IEnumerable<Point3i> points) : this
        (
            new Rangei(points.Select(p => p.X)),
            new Rangei(points.Select(p => p.Y)),
            new Rangei(points.Select(p => p.Z))
        )
        { }
        public Box3i(params Point3i[] points) : this((IEnumerable<Point3i>)points) { }
        public Box3i(Rangei x, Rangei y, Rangei z)
        {
            _lower = new Point3i(x.Lower, y.Lower, z.Lower);
            _upper = new Point3i(x.Upper, y.Upper, z.Upper);
        }
        #endregion

        #region Property

        /// <summary>
        /// A null box returns Rangei.Null for every index, which the enumerator and GetNearest
        /// depend on.
        /// </summary>
        public Rangei this[int i]
        {
            get
            {
                if (IsNull)
                    return Rangei.Null;
                return new Rangei(_lower[i], _upper[i]);
            }
        }
        public Rangei X { get { return this[0]; } }
        public Rangei Y { get { return this[1]; } }
        public Rangei Z { get { return this[2]; } }
        
        public Point3i Lower { get { return _lower; } }
        public Point3i Upper { get { return _upper; } }
        public Point3i Center
        {
            get { return Point3i.Interpolate(_lower, _upper); }
        }
        /// <summary>
        /// Size is the plain corner difference; corners (1,1,1) and (4,3,2) give (3,2,1).
        /// </summary>
        public Size3i Size
        {
            get
            {
                return new Size3i(
                    _upper.X - _lower.X,
                    _upper.Y - _lower.Y,
                    _upper.Z - _lower.Z);
            }
        }

        /// <summary>
        /// As with Box3f, null-ness is judged on X alone.
        /// </summary>
        public bool IsNull { get { return _upper.X < _lower.X; } }

        #endregion

        #region Calculation
        
        public Point3i[] Vertices
        {
            get
            {
                return new Point3i[]
                {
                    new Point3i(_lower.X, _lower.Y, _lower.Z),
                    new Point3i(_upper.X, _lower.Y, _lower.Z),
                    new Point3i(_upper.X, _upper.Y, _lower.Z),
                    new Point3i(_lower.X, _upper.Y, _lower.Z),
                    new Point3i(_lower.X, _lower.Y, _upper.Z),
                    new Point3i(_upper.X, _lower.Y, _upper.Z),
                    new Point3i(_upper.X, _upper.Y, _upper.Z),
                    new Point3i(_lower.X, _upper.Y, _upper.Z)
                };
            }
        }
        /// <summary>
        /// Both corners move by delta on each axis and the box is rebuilt from the two shifted
        /// points.
        /// </summary>
        public Box3i Expand(int delta)
        {
            return new Box3i(Lower - delta * Vector3i.One, Upper + delta * Vector3i.One);
        }
        
        #endregion

        #region Operator

        public static bool operator ==(Box3i a, Box3i b)
        {
            return a._lower == b._lower && a._upper == b._upper;
        }
        public static bool operator !=(Box3i a, Box3i b)
        {
            return !(a == b);
        }

        public static Box3i operator |(Box3i a, Box3i b)
        {
            return new Box3i(a.X | b.X, a.Y | b.Y, a.Z | b.Z);
        }
        public static Box3i operator &(Box3i a, Box3i b)
        {
            return new Box3i(a.X & b.X, a.Y & b.Y, a.Z & b.Z);
        }
        #endregion

        #region Relation
        /// <summary>
        /// Half-open per axis: for corners (0,0,0) and (2,2,2), coordinates 0 and 1 are included
        /// but 2 is not.
        /// </summary>
        public bool Includes(Point3i p)
        {
            return
                _lower.X <= p.X && p.X < _upper.X &&
                _lower.Y <= p.Y && p.Y < _upper.Y &&
                _lower.Z <= p.Z && p.Z < _upper.Z;
        }
        public bool Includes(Box3i box)
        {
            return
                _lower.X <= box._lower.X && box._upper.X <= _upper.X &&
                _lower.Y <= box._lower.Y && box._upper.Y <= _upper.Y &&
                _lower.Z <= box._lower.Z && box._upper.Z <= _upper.Z;
        }

        public bool Interior(Point3i p)
        {
            return
                _lower.X < p.X && p.X < _upper.X &&
                _lower.Y < p.Y && p.Y < _upper.Y &&
                _lower.Z < p.Z && p.Z < _upper.Z;
        }
        public bool Interior(Box3i box)
        {
            return
                _lower.X < box._lower.X && box._upper.X < _upper.X &&
                _lower.Y < box._lower.Y && box._upper.Y < _upper.Y &&
                _lower.Z < box._lower.Z && box._upper.Z < _upper.Z;
        }

        public bool Exterior(Point3i p)
        {
            return
                p.X < _lower.X || _upper.X < p.X ||
                p.Y < _lower.Y || _upper.Y < p.Y ||
                p.Z < _lower.Z || _upper.Z < p.Z;
        }
        public bool Exterior(Box3i box)
        {
            return
                _lower.X > box._upper.X || box._lower.X > _upper.X ||
                _lower.Y > box._upper.Y || box._lower.Y > _upper.Y ||
                _lower.Z > box._upper.Z || box._lower.Z > _upper.Z;
        }

        public bool Interferes(Box3i box)
        {
            return
                _lower.X < box._upper.X && box._lower.X < _upper.X &&
                _lower.Y < box._upper.Y && box._lower.Y < _upper.Y &&
                _lower.Z < box._upper.Z && box._lower.Z < _upper.Z;
        }

        public Point3i GetNearest(Point3i p)
        {
            return new Point3i(
                X.Clamp(p.X),
                Y.Clamp(p.Y),
                Z.Clamp(p.Z)
                );
        }
        /// <summary>
        /// Bounds come from the derived ranges, while the centre comes from interpolating the
        /// stored corners.
        /// </summary>
        public Point3i GetFarthest(Point3i p)
        {
            Point3i center = Center;
            return new Point3i(
                p.X < center.X ? X.Upper : X.Lower,
                p.Y < center.Y ? Y.Upper : Y.Lower,
                p.Z < center.Z ? Z.Upper : Z.Lower
                );
        }
        /// <summary>
        /// Returns a double even though the inputs are integers.
        /// </summary>
        public double Distance(Point3i p)
        {
            return (p - GetNearest(p)).Length;
        }
        public double Distance(Box3i box)
        {
            return new Vector3d(X.Distance(box.X), Y.Distance(box.Y), Z.Distance(box.Z)).Length;
        }
        #endregion

        #region Object メンバ

        public override bool Equals(object o)
        {
            if (!(o is Box3i))
                return false;
            return this == (Box3i)o;
        }
        public override int GetHashCode()
        {
            return _lower.GetHashCode() + _upper.GetHashCode();
        }

        #endregion

        #region IEnumerable<BoundingBox3i> メンバ
        /// <summary>
        /// x varies fastest, then y, then z; the number and order of points come from how each
        /// Rangei enumerates its values.
        /// </summary>
        public IEnumerator<Point3i> GetEnumerator()
        {
            foreach (var z in Z)
                foreach (var y in Y)
                    foreach (var x in X)
                        yield return new Point3i(x, y, z);
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
        
        /// <summary>
        /// Null is built from null ranges, keeping only their bounds in the stored corners.
        /// </summary>
        public static readonly Box3i Null = new Box3i(Rangei.Null, Rangei.Null, Rangei.Null);

        private Point3i _lower;
        private Point3i _upper;
    }

    #endregion
}
