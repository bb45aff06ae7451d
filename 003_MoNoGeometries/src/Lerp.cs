using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries
{
  /// <summary>
  /// Module containing linear interpolation functions.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Lerp
  {
    /// <summary>
    /// Linear interpolation for normals.
    /// </summary>
    public static Vector3d forNormal3d(Vector3d n1, Vector3d n2, double t)
    {
      // The blend of two normals is generally shorter than unit length, so it is normalized again.
      // When n1 and n2 point in opposite directions and t is 0.5, the sum is zero.
      var n = (1.0 - t) * n1 + t * n2;
      return n.Normalize();
    }

    /// <summary>
    /// Linear interpolation for normals.
    /// </summary>
    public static Vector3f forNormal3f(Vector3f n1, Vector3f n2, float t)
    {
      // Float version of forNormal3d. The same renormalizing applies, and so does the zero sum for
      // opposite normals.
      var n = (1.0f - t) * n1 + t * n2;
      return n.Normalize();
    }

    /// <summary>
    /// Linear interpolation for PointNormal vertices.
    /// </summary>
    public static PointNormal3d forPointNormal3d(PointNormal3d v1, PointNormal3d v2, double t)
    {
      // The normal and the position use the same t. t is not clamped, so values outside 0 to 1
      // extrapolate.
      return new PointNormal3d(
        forNormal3d(v1.Normal, v2.Normal, t),
        Point3d.Interpolate(v1.Point, v2.Point, t)
        );
    }

    /// <summary>
    /// Linear interpolation for PointNormalUV vertices.
    /// </summary>
    public static PointNormalUV3f forPointNormalUV3f(PointNormalUV3f v1, PointNormalUV3f v2, double t)
    {
      // t is narrowed to float once and used for the normal, the point and the UV alike.
      return new PointNormalUV3f(
        forNormal3f(v1.Normal, v2.Normal, (float)t),
        Point3f.Interpolate(v1.Point, v2.Point, (float)t),
        Point2f.Interpolate(v1.UV, v2.UV, (float)t)
        );
    }
  }
}
