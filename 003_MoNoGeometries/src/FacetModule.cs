/*
 * Turns a facet's three vertex indices into a triangle of the points they refer to, with an option
 * to convert the result to Point3d.
 */
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class FacetModule
  {
    public static Triangle<TPoint> toTriangle<TPoint>(Immutarray<TPoint> points, Facet facet)
      where TPoint : IPoint3d
    {
      return new Triangle<TPoint>(
        points[facet.vtx1],
        points[facet.vtx2],
        points[facet.vtx3]);
    }

    public static Triangle<Point3d> toTriangle3d<TPoint>(Immutarray<TPoint> points, Facet facet)
      where TPoint : IPoint3d
    {
      // Reuses the index lookup in toTriangle, then To3d converts the points.
      var tri = toTriangle(points, facet);
      return tri.To3d();
    }
  }
}
