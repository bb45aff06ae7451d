using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries
{
  /// <summary>
  /// Module for working with minimum polygons (barycentric coordinates).
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Triangle
  {
    /// <summary>
    /// Converts a point in 3d into its barycentric coordinate representation.
    /// </summary>
    [CompilationSourceName("toBarycentricCoordinate3d")]
    public static Tuple<double, double, double> ToBarycentricCoordinate(Triangle<Point3d> tri, Point3d p)
    {
      // Each weight comes from the normal dotted with the cross product of the offsets to the
      // other two corners, which is twice the signed area of the sub-triangle facing that corner,
      // scaled by the normal's length. The weights are not divided by their sum. For example, the
      // centroid of a triangle with area A and a unit normal gives A·2/3 for each weight.
      var d1 = tri.p1 - p;
      var d2 = tri.p2 - p;
      var d3 = tri.p3 - p;
      var n = tri.Normal;
      return new Tuple<double, double, double>(
        Vector3d.Dot(n, d2 * d3),
        Vector3d.Dot(n, d3 * d1),
        Vector3d.Dot(n, d1 * d2)
        );
    }

    /// <summary>
    /// Converts a point in 2d into its barycentric coordinate representation.
    /// </summary>
    [CompilationSourceName("toBarycentricCoordinate2d")]
    public static Tuple<double, double, double> ToBarycentricCoordinate(Triangle2d tri, Point2d p)
    {
      // Each weight is a 2x2 determinant, which is twice the signed area of the sub-triangle
      // opposite that corner. They are not normalized, and their sign follows the triangle's
      // winding.
      var d1 = tri.p1 - p;
      var d2 = tri.p2 - p;
      var d3 = tri.p3 - p;
      return new Tuple<double, double, double>(
        Vector2d.Det(d2, d3),
        Vector2d.Det(d3, d1),
        Vector2d.Det(d1, d2)
        );
    }

    /// <summary>
    /// Computes a point for its barycentric coordinate representation.
    /// </summary>
    [CompilationSourceName("fromBarycentricCoordinate3d")]
    public static Point3d FromBarycentricCoordinate(Triangle<Point3d> tri,
      double w1, double w2, double w3)
    {
      var hmp1 = new HmCod3d(tri.p1, w1);
      var hmp2 = new HmCod3d(tri.p2, w2);
      var hmp3 = new HmCod3d(tri.p3, w3);

      // Adding the weighted homogeneous points and then projecting divides by w1 + w2 + w3.
      // Unnormalized weights therefore work directly, as in (1, 1, 2), which gives (p1 + p2 +
      // 2·p3) / 4. A zero sum has no finite point.
      var intersec = hmp1 + hmp2 + hmp3;
      return intersec.Project();
    }

    /// <summary>
    /// Computes a point for its barycentric coordinate representation.
    /// </summary>
    [CompilationSourceName("fromBarycentricCoordinate2d")]
    public static Point2d FromBarycentricCoordinate(Triangle2d tri,
      double w1, double w2, double w3)
    {
      var hmp1 = new HmCod2d(tri.p1, w1);
      var hmp2 = new HmCod2d(tri.p2, w2);
      var hmp3 = new HmCod2d(tri.p3, w3);

      var intersec = hmp1 + hmp2 + hmp3;
      return intersec.Project();
    }
  }
}
