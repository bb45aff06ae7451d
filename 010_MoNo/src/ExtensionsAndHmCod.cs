/*
 * Supplies extension methods, short factory helpers and homogeneous-coordinate structs for a
 * geometry library. Most sequence helpers are lazy LINQ projections, so no element is converted
 * until the result is enumerated. Each Sum and the box-merging GetBoundingBox overloads fold a
 * sequence with Aggregate from a fixed seed, so an empty input returns that seed. Centroids are
 * computed by lifting points to homogeneous form with W = 1 and summing, so W ends up as the point
 * count. Project then divides by that count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MoNo
{
  public static class Extensions
  {
    #region Conversions

    /// <summary>
    /// Thin wrappers that let a double be written fluently, e.g. 30.0.Degree(); they only forward
    /// to the factories of the target types.
    /// </summary>
    public static Clamp Clamp(this double value) => new Clamp(value);
    public static Angle Degree(this double deg) => Angle.FromDegree(deg);
    public static Angle Radian(this double rad) => Angle.FromRadian(rad);
    public static Angular AngularDegree(this double deg) => Angular.FromDegree(deg);
    public static Angular AngularRadian(this double rad) => Angular.FromRadian(rad);
    public static Angular AngularFactor(this double factor) => new Angular { Factor = factor };

    /// <summary>
    /// Points are lifted with W = 1 and vectors with W = 0. Summing one point and one vector
    /// therefore still has W = 1 and projects to the translated point.
    /// </summary>
    public static IEnumerable<HmCod3d> ToHmCod3d(this IEnumerable<Point3d> src) => src.Select(p => new HmCod3d(p));
    public static IEnumerable<HmCod3d> ToHmCod3d(this IEnumerable<Vector3d> src) => src.Select(v => new HmCod3d(v));
    public static IEnumerable<HmCod3f> ToHmCod3f(this IEnumerable<Point3f> src) => src.Select(p => new HmCod3f(p));
    public static IEnumerable<HmCod3f> ToHmCod3f(this IEnumerable<Vector3f> src) => src.Select(v => new HmCod3f(v));

    public static IEnumerable<HmCod2d> ToHmCod2d(this IEnumerable<Point2d> src) => src.Select(p => new HmCod2d(p));
    public static IEnumerable<HmCod2d> ToHmCod2d(this IEnumerable<Vector2d> src) => src.Select(v => new HmCod2d(v));
    public static IEnumerable<HmCod2f> ToHmCod2f(this IEnumerable<Point2f> src) => src.Select(p => new HmCod2f(p));
    public static IEnumerable<HmCod2f> ToHmCod2f(this IEnumerable<Vector2f> src) => src.Select(v => new HmCod2f(v));

    /// <summary>
    /// Casts through the explicit conversions declared on the point and vector types; nothing is
    /// cached, and each element is converted on enumeration.
    /// </summary>
    public static IEnumerable<Point3d> To3d(this IEnumerable<Point3f> src) => src.Select(p => (Point3d)p);
    public static IEnumerable<Point3f> To3f(this IEnumerable<Point3d> src) => src.Select(p => (Point3f)p);

    public static IEnumerable<Vector3d> To3d(this IEnumerable<Vector3f> src) => src.Select(v => (Vector3d)v);
    public static IEnumerable<Vector3f> To3f(this IEnumerable<Vector3d> src) => src.Select(v => (Vector3f)v);

    public static IEnumerable<Vector3d> ToVector(this IEnumerable<Direction3d> src) => src.Select(d => d.ToVector());
    public static IEnumerable<Direction3d> ToDirection(this IEnumerable<Vector3d> src) => src.Select(v => v.Direction);

    public static IEnumerable<Point3d> To3d(this IEnumerable<Point2d> src) => src.Select(p => p.To3d());
    public static IEnumerable<Vector3d> To3d(this IEnumerable<Vector2d> src) => src.Select(v => v.To3d());
    public static IEnumerable<Point2d> To2d(this IEnumerable<Point3d> src) => src.Select(p => p.To2d());
    public static IEnumerable<Vector2d> To2d(this IEnumerable<Vector3d> src) => src.Select(v => v.To2d());

    /// <summary>
    /// Maps each 2D point through the system's Globalize overload for points.
    /// </summary>
    public static IEnumerable<Point3d> To3d(this IEnumerable<Point2d> src, CodSys3d codsys) => src.Select(p => codsys.Globalize(p));
    public static IEnumerable<Vector3d> To3d(this IEnumerable<Vector2d> src, CodSys3d codsys) => src.Select(v => codsys.Globalize(v));
    /// <summary>
    /// Localizes into codsys first and only then applies the plain To2d conversion, so the
    /// flattening happens in the local frame rather than the global one.
    /// </summary>
    public static IEnumerable<Point2d> To2d(this IEnumerable<Point3d> src, CodSys3d codsys) => src.Select(p => codsys.Localize(p)).To2d();
    public static IEnumerable<Vector2d> To2d(this IEnumerable<Vector3d> src, CodSys3d codsys) => src.Select(v => codsys.Localize(v)).To2d();

    public static Point3d To3d(this Point3f p) => (Point3d)p;
    public static Point3f To3f(this Point3d p) => (Point3f)p;

    public static Vector3d To3d(this Vector3f v) => (Vector3d)v;
    public static Vector3f To3f(this Vector3d v) => (Vector3f)v;

    public static Box3d To3d(this Box3f box) => (Box3d)box;
    public static Box3f To3f(this Box3d box) => (Box3f)box;

    #endregion

    #region Addition
    /// <summary>
    /// Starts from the all-zero value, so an empty sequence yields zero. For HmCod types that zero
    /// has W = 0, which matters to any later Project call.
    /// </summary>
    public static HmCod3d Sum(this IEnumerable<HmCod3d> src) => src.Aggregate(new HmCod3d(), (cod1, cod2) => cod1 + cod2);
    public static HmCod3f Sum(this IEnumerable<HmCod3f> src) => src.Aggregate(new HmCod3f(), (cod1, cod2) => cod1 + cod2);
    public static HmCod2d Sum(this IEnumerable<HmCod2d> src) => src.Aggregate(new HmCod2d(), (cod1, cod2) => cod1 + cod2);
    public static HmCod2f Sum(this IEnumerable<HmCod2f> src) => src.Aggregate(new HmCod2f(), (cod1, cod2) => cod1 + cod2);
    public static Vector3d Sum(this IEnumerable<Vector3d> src) => src.Aggregate(Vector3d.Zero, (v1, v2) => v1 + v2);
    public static Vector3f Sum(this IEnumerable<Vector3f> src) => src.Aggregate(Vector3f.Zero, (v1, v2) => v1 + v2);
    public static Vector2d Sum(this IEnumerable<Vector2d> src) => src.Aggregate(Vector2d.Zero, (v1, v2) => v1 + v2);
    public static Vector2f Sum(this IEnumerable<Vector2f> src) => src.Aggregate(Vector2f.Zero, (v1, v2) => v1 + v2);
    public static Matrix3d Sum(this IEnumerable<Matrix3d> src) => src.Aggregate(Matrix3d.Zero, (m1, m2) => m1 + m2);
    #endregion

    #region Range
    /// <summary>
    /// Both overloads hand the whole sequence to the range constructor, which decides how it is
    /// enumerated.
    /// </summary>
    public static Range GetRange(this IEnumerable<double> src) => new Range(src);
    public static AngularRange GetRange(this IEnumerable<Angular> src) => new AngularRange(src);
    #endregion

    #region Bounding Box
    public static Box3d GetBoundingBox(this IEnumerable<Point3d> src) => new Box3d(src);
    public static Box3f GetBoundingBox(this IEnumerable<Point3f> src) => new Box3f(src);
    public static Box2d GetBoundingRect(this IEnumerable<Point2d> src) => new Box2d(src);

    /// <summary>
    /// Folds with the box type's | operator starting from its Null value, so an empty sequence
    /// returns Null unchanged.
    /// </summary>
    public static Box3d GetBoundingBox(this IEnumerable<Box3d> src) => src.Aggregate(Box3d.Null, (box1, box2) => box1 | box2);
    public static Box3f GetBoundingBox(this IEnumerable<Box3f> src) => src.Aggregate(Box3f.Null, (box1, box2) => box1 | box2);
    public static Box2d GetBoundingRect(this IEnumerable<Box2d> src) => src.Aggregate(Box2d.Null, (box1, box2) => box1 | box2);

    /// <summary>
    /// The cast to IEnumerable is required. Passing the array directly would bind to this params
    /// overload again in normal form and recurse forever.
    /// </summary>
    public static Box3d GetBoundingBox(params Point3d[] src) => GetBoundingBox((IEnumerable<Point3d>)src);
    public static Box3f GetBoundingBox(params Point3f[] src) => GetBoundingBox((IEnumerable<Point3f>)src);
    /// <summary>
    /// Named GetBoundingBox for call-site symmetry with the 3D overloads, but it builds a Box2d
    /// through GetBoundingRect.
    /// </summary>
    public static Box2d GetBoundingBox(params Point2d[] src) => GetBoundingRect((IEnumerable<Point2d>)src);
    #endregion

    #region Centroid
    /// <summary>
    /// Example: (0,0,0) and (2,4,6) become (0,0,0;1) + (2,4,6;1) = (2,4,6;2), which projects to
    /// (1,2,3). An empty input leaves W = 0 and every coordinate 0/0, which is NaN.
    /// </summary>
    public static Point3d GetCentroid(this IEnumerable<Point3d> src) => src.ToHmCod3d().Sum().Project();
    public static Point3f GetCentroid(this IEnumerable<Point3f> src) => src.ToHmCod3f().Sum().Project();
    public static Point2d GetCentroid(this IEnumerable<Point2d> src) => src.ToHmCod2d().Sum().Project();
    public static Point2f GetCentroid(this IEnumerable<Point2f> src) => src.ToHmCod2f().Sum().Project();
    #endregion

    #region Vectors of Point
    /// <summary>
    /// X is the outer loop and Y the inner one; size (2,2) yields (0,0), (0,1), (1,0), (1,1). A
    /// zero size yields nothing. A negative X makes Enumerable.Range throw at once, while a
    /// negative Y throws only during enumeration.
    /// </summary>
    public static IEnumerable<Vector2i> GetVectors(this Size2i size) => Enumerable.Range(0, size.X).SelectMany(vx => Enumerable.Range(0, size.Y), (vx, vy) => new Vector2i(vx, vy));
    /// <summary>
    /// The anonymous pair carries vx and vy into the second SelectMany, so Z varies fastest, then
    /// Y, then X.
    /// </summary>
    public static IEnumerable<Vector3i> GetVectors(this Size3i size) => Enumerable.Range(0, size.X).SelectMany(vx => Enumerable.Range(0, size.Y), (vx, vy) => new { vx, vy })
                                                                                  .SelectMany(a => Enumerable.Range(0, size.Z), (a, vz) => new Vector3i(a.vx, a.vy, vz));
    #endregion

    #region Points of Box
    /// <summary>
    /// Each offset from GetVectors is added to box.Lower, so points come out in the same X-major
    /// order, and their count is the product of the size components.
    /// </summary>
    public static IEnumerable<Point2i> GetPoints(this Box2i box) => box.Size.GetVectors().Select(v => box.Lower + v);
    public static IEnumerable<Point3i> GetPoints(this Box3i box) => box.Size.GetVectors().Select(v => box.Lower + v);

    #endregion

  }

  /// <summary>
  /// Overloads are picked by argument type: P(1, 2, 3) gives Point3i, P(1.0, 2, 3) gives Point3d
  /// and P(1f, 2f, 3f) gives Point3f. Mixing an int and a float literal selects the float overload,
  /// because float is the better conversion target from int.
  /// </summary>
  public static class GeomUT
  {
    #region Shortcuts

    public static Point3d P(double x, double y, double z) => new Point3d(x, y, z);
    public static Point3f P(float x, float y, float z) => new Point3f(x, y, z);
    public static Point2d P(double x, double y) => new Point2d(x, y);
    public static Point2f P(float x, float y) => new Point2f(x, y);

    public static Point3i P(int x, int y, int z) => new Point3i(x, y, z);
    public static Point2i P(int x, int y) => new Point2i(x, y);

    public static Vector3d V(double x, double y, double z) => new Vector3d(x, y, z);
    public static Vector3f V(float x, float y, float z) => new Vector3f(x, y, z);
    public static Vector2d V(double x, double y) => new Vector2d(x, y);
    public static Vector2f V(float x, float y) => new Vector2f(x, y);

    public static Vector3i V(int x, int y, int z) => new Vector3i(x, y, z);
    public static Vector2i V(int x, int y) => new Vector2i(x, y);

    /// <summary>
    /// Each overload passes the params array straight to the matching range constructor; the Angle
    /// pair overload instead passes explicit lower and upper bounds.
    /// </summary>
    public static Range Range(params double[] items) => new Range(items);
    public static Rangef Range(params float[] items) => new Rangef(items);
    public static AngularRange Range(params Angular[] items) => new AngularRange(items);
    public static AngularRange Range(Angle lower, Angle upper) => new AngularRange(lower, upper);

    public static Box3d Box(params Point3d[] items) => new Box3d(items);
    public static Box2d Box(params Point2d[] items) => new Box2d(items);
    public static Box3f Box(params Point3f[] items) => new Box3f(items);

    public static Box3i Box(params Point3i[] items) => new Box3i(items);
    public static Box2i Box(params Point2i[] items) => new Box2i(items);

    /// <summary>
    /// These readonly fields copy the library constants once, when the class is initialized.
    /// </summary>
    public static readonly Point3d P000 = Point3d.Zero;
    public static readonly Point2d P00 = Point2d.Zero;

    public static readonly Vector3d V000 = Vector3d.Zero;
    public static readonly Vector3d V100 = Vector3d.Ex;
    public static readonly Vector3d V010 = Vector3d.Ey;
    public static readonly Vector3d V001 = Vector3d.Ez;
    public static readonly Vector3d V111 = Vector3d.One;
    public static readonly Vector2d V00 = Vector2d.Zero;
    public static readonly Vector2d V10 = Vector2d.Ex;
    public static readonly Vector2d V01 = Vector2d.Ey;
    public static readonly Vector2d V11 = Vector2d.One;

    public static readonly Angle Angle000 = Angle.Deg000;
    public static readonly Angle Angle045 = Angle.Deg045;
    public static readonly Angle Angle090 = Angle.Deg090;
    public static readonly Angle Angle180 = Angle.Deg180;

    #endregion
  }

  /// <summary>
  /// The fields are public and mutable. W = 0 marks a direction and W = 1 a plain point. The
  /// default value is the all-zero coordinate, with W = 0.
  /// </summary>
  [Serializable]
  public struct HmCod2d
  {
    public double X;
    public double Y;
    public double W;

    public HmCod2d(double hx, double hy, double hw)
    { X = hx; Y = hy; W = hw; }
    /// <summary>
    /// The array must hold at least three elements, or indexing throws IndexOutOfRangeException.
    /// Any further elements are ignored.
    /// </summary>
    public HmCod2d(double[] c) : this(c[0], c[1], c[2]) { }

    public HmCod2d(Vector2d v) : this(v.X, v.Y, 0) { }
    public HmCod2d(Point2d p) : this(p.X, p.Y, 1) { }
    /// <summary>
    /// Scaling x and y by w keeps the projected point unchanged. For p = (3,4) and w = 2, the
    /// result is (6,8;2), which projects back to (3,4). This makes weighted sums possible.
    /// </summary>
    public HmCod2d(Point2d p, double w) : this(w * p.X, w * p.Y, w) { }

    /// <summary>
    /// A coordinate with W = 0 divides by zero and gives infinities, or NaN where the numerator is
    /// also zero.
    /// </summary>
    public Point2d Project() => new Point2d(X / W, Y / W);

    public override string ToString() => $"({X}, {Y}; w = {W})";

    public override bool Equals(object o)
    {
      if (!(o is HmCod2d)) return false;
      return this == (HmCod2d)o;
    }

    /// <summary>
    /// Summing the components makes equal values hash equally, but permutations collide; (1,2;0)
    /// and (2,1;0) share a hash.
    /// </summary>
    public override int GetHashCode() => (X + Y + W).GetHashCode();

    public static HmCod2d operator +(HmCod2d c1, HmCod2d c2) => new HmCod2d(c1.X + c2.X, c1.Y + c2.Y, c1.W + c2.W);
    public static HmCod2d operator -(HmCod2d c1, HmCod2d c2) => new HmCod2d(c1.X - c2.X, c1.Y - c2.Y, c1.W - c2.W);
    /// <summary>
    /// Only scalar-on-the-left is defined, so c * s does not compile.
    /// </summary>
    public static HmCod2d operator *(double s, HmCod2d c) => new HmCod2d(s * c.X, s * c.Y, s * c.W);
    /// <summary>
    /// Comparison is exact, with no tolerance. A NaN in any component makes a value unequal even to
    /// itself.
    /// </summary>
    public static bool operator ==(HmCod2d c1, HmCod2d c2) => c1.X == c2.X && c1.Y == c2.Y && c1.W == c2.W;
    public static bool operator !=(HmCod2d c1, HmCod2d c2) => !(c1 == c2);
    public static HmCod2d operator -(HmCod2d c) => new HmCod2d(-c.X, -c.Y, -c.W);

    /// <summary>
    /// Each conversion allocates a new array, so changing the array never affects the struct. The
    /// float version narrows each component.
    /// </summary>
    public static explicit operator double[] (HmCod2d c) => new double[] { c.X, c.Y, c.W };
    public static explicit operator float[] (HmCod2d c) => new float[] { (float)c.X, (float)c.Y, (float)c.W };

    /// <summary>
    /// Projecting Zero yields NaN coordinates, because W is 0.
    /// </summary>
    public static HmCod2d Zero { get { return new HmCod2d(); } }
  }

  /// <summary>
  /// Single-precision counterpart of HmCod2d with the same layout, constructors and operators.
  /// </summary>
  [Serializable]
  public struct HmCod2f
  {
    public float X;
    public float Y;
    public float W;

    public HmCod2f(float hx, float hy, float hw)
    { X = hx; Y = hy; W = hw; }
    public HmCod2f(float[] c) : this(c[0], c[1], c[2]) { }

    public HmCod2f(Vector2f v) : this(v.X, v.Y, 0) { }
    public HmCod2f(Point2f p) : this(p.X, p.Y, 1) { }
    public HmCod2f(Point2f p, float w) : this(w * p.X, w * p.Y, w) { }

    public Point2f Project() => new Point2f(X / W, Y / W);

    public override string ToString() => $"({X}, {Y}; w = {W})";

    public override bool Equals(object o)
    {
      if (!(o is HmCod2f)) return false;
      return this == (HmCod2f)o;
    }
    public override int GetHashCode() => (X + Y + W).GetHashCode();
    public static HmCod2f operator +(HmCod2f c1, HmCod2f c2) => new HmCod2f(c1.X + c2.X, c1.Y + c2.Y, c1.W + c2.W);
    public static HmCod2f operator -(HmCod2f c1, HmCod2f c2) => new HmCod2f(c1.X - c2.X, c1.Y - c2.Y, c1.W - c2.W);
    /// <summary>
    /// As in the double version, the scalar must be on the left.
    /// </summary>
    public static HmCod2f operator *(float s, HmCod2f c) => new HmCod2f(s * c.X, s * c.Y, s * c.W);
    public static bool operator ==(HmCod2f c1, HmCod2f c2) => c1.X == c2.X && c1.Y == c2.Y && c1.W == c2.W;
    public static bool operator !=(HmCod2f c1, HmCod2f c2) => !(c1 == c2);
    public static HmCod2f operator -(HmCod2f c) => new HmCod2f(-c.X, -c.Y, -c.W);

    public static explicit operator float[] (HmCod2f c) => new float[] { c.X, c.Y, c.W };
    /// <summary>
    /// Widening from float to double is exact, so this array holds the same values as the float
    /// one.
    /// </summary>
    public static explicit operator double[] (HmCod2f c) => new double[] { c.X, c.Y, c.W };

    public static HmCod2f Zero { get { return new HmCod2f(); } }
  }

  /// <summary>
  /// The TypeConverter attribute registers TypeConverterHmCod3d for component-model conversions of
  /// this type. Unlike the 2D structs, the components are read-only from outside.
  /// </summary>
  [TypeConverter(typeof(TypeConverterHmCod3d))]
  [Serializable]
  public struct HmCod3d
  {
    public double X { get; private set; }
    public double Y { get; private set; }
    public double Z { get; private set; }
    public double W { get; private set; }

    /// <summary>
    /// The : this() call zero-initializes the struct so the auto-property setters may be used
    /// inside the constructor.
    /// </summary>
    public HmCod3d(double hx, double hy, double hz, double hw) : this()
    { X = hx; Y = hy; Z = hz; W = hw; }
    /// <summary>
    /// Needs at least four elements; index 3 is read as W.
    /// </summary>
    public HmCod3d(double[] c) : this(c[0], c[1], c[2], c[3]) { }

    public HmCod3d(Vector3d v) : this(v.X, v.Y, v.Z, 0) { }
    public HmCod3d(Point3d p) : this(p.X, p.Y, p.Z, 1) { }
    /// <summary>
    /// Multiplies x, y and z by w so that Project returns p again for any nonzero w.
    /// </summary>
    public HmCod3d(Point3d p, double w) : this(w * p.X, w * p.Y, w * p.Z, w) { }

    public Point3d Project() => new Point3d(X / W, Y / W, Z / W);

    /// <summary>
    /// This format is "(x, y, z; w)" without the "w =" label used by the 2D structs.
    /// </summary>
    public override string ToString() => $"({X}, {Y}, {Z}; {W})";

    public override bool Equals(object o)
    {
      if (!(o is HmCod3d)) return false;
      return this == (HmCod3d)o;
    }
    /// <summary>
    /// Same additive hash as the 2D structs, with the same permutation collisions.
    /// </summary>
    public override int GetHashCode() => (X + Y + Z + W).GetHashCode();
    public static HmCod3d operator +(HmCod3d c1, HmCod3d c2) => new HmCod3d(c1.X + c2.X, c1.Y + c2.Y, c1.Z + c2.Z, c1.W + c2.W);
    public static HmCod3d operator -(HmCod3d c1, HmCod3d c2) => new HmCod3d(c1.X - c2.X, c1.Y - c2.Y, c1.Z - c2.Z, c1.W - c2.W);
    public static HmCod3d operator *(double s, HmCod3d c) => new HmCod3d(s * c.X, s * c.Y, s * c.Z, s * c.W);
    public static bool operator ==(HmCod3d c1, HmCod3d c2) => c1.X == c2.X && c1.Y == c2.Y && c1.Z == c2.Z && c1.W == c2.W;
    public static bool operator !=(HmCod3d c1, HmCod3d c2) => !(c1 == c2);
    public static HmCod3d operator -(HmCod3d c) => new HmCod3d(-c.X, -c.Y, -c.Z, -c.W);
    /// <summary>
    /// Narrowing to float is explicit. The implicit reverse conversion in HmCod3f means mixed
    /// HmCod3f + HmCod3d arithmetic resolves to the double operator and yields HmCod3d.
    /// </summary>
    public static explicit operator HmCod3f(HmCod3d c) => new HmCod3f((float)c.X, (float)c.Y, (float)c.Z, (float)c.W);

    public static explicit operator double[] (HmCod3d c) => new double[] { c.X, c.Y, c.Z, c.W };
    public static explicit operator float[] (HmCod3d c) => new float[] { (float)c.X, (float)c.Y, (float)c.Z, (float)c.W };

    public static HmCod3d Zero { get { return new HmCod3d(); } }
  }

  /// <summary>
  /// Single-precision counterpart of HmCod3d. It does not override ToString, so printing it shows
  /// the type name rather than its components.
  /// </summary>
  [Serializable]
  public struct HmCod3f
  {
    public float X { get; private set; }
    public float Y { get; private set; }
    public float Z { get; private set; }
    public float W { get; private set; }

    /// <summary>
    /// As in HmCod3d, : this() allows the private setters to run in the constructor.
    /// </summary>
    public HmCod3f(float hx, float hy, float hz, float hw) : this()
    { X = hx; Y = hy; Z = hz; W = hw; }
    public HmCod3f(float[] c) : this(c[0], c[1], c[2], c[3]) { }

    public HmCod3f(Vector3f v) : this(v.X, v.Y, v.Z, 0) { }
    public HmCod3f(Point3f p) : this(p.X, p.Y, p.Z, 1) { }
    public HmCod3f(Point3f p, float w) : this(w * p.X, w * p.Y, w * p.Z, w) { }

    /// <summary>
    /// Float division by a zero W gives infinities or NaN, as in the double version.
    /// </summary>
    public Point3f Project() => new Point3f(X / W, Y / W, Z / W);

    public override bool Equals(object o)
    {
      if (!(o is HmCod3f)) return false;
      return this == (HmCod3f)o;
    }
    public override int GetHashCode() => (X + Y + Z + W).GetHashCode();
    public static HmCod3f operator +(HmCod3f c1, HmCod3f c2) => new HmCod3f(c1.X + c2.X, c1.Y + c2.Y, c1.Z + c2.Z, c1.W + c2.W);
    public static HmCod3f operator -(HmCod3f c1, HmCod3f c2) => new HmCod3f(c1.X - c2.X, c1.Y - c2.Y, c1.Z - c2.Z, c1.W - c2.W);
    public static HmCod3f operator *(float s, HmCod3f c) => new HmCod3f(s * c.X, s * c.Y, s * c.Z, s * c.W);
    public static bool operator ==(HmCod3f c1, HmCod3f c2) => c1.X == c2.X && c1.Y == c2.Y && c1.Z == c2.Z && c1.W == c2.W;
    public static bool operator !=(HmCod3f c1, HmCod3f c2) => !(c1 == c2);
    public static HmCod3f operator -(HmCod3f c) => new HmCod3f(-c.X, -c.Y, -c.Z, -c.W);
    /// <summary>
    /// Implicit, since every float component converts to double exactly.
    /// </summary>
    public static implicit operator HmCod3d(HmCod3f c) => new HmCod3d(c.X, c.Y, c.Z, c.W);

    public static explicit operator float[] (HmCod3f c) => new float[] { c.X, c.Y, c.Z, c.W };
    public static explicit operator double[] (HmCod3f c) => new double[] { c.X, c.Y, c.Z, c.W };

    /// <summary>
    /// The default value, with W = 0, so Project on it yields NaN.
    /// </summary>
    public static HmCod3f Zero { get { return new HmCod3f(); } }
  }
}
