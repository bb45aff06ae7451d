using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class EdgeModule
  {
    /// <summary>
    /// Builds a segment from the edge's jb and jc indices; both must be valid positions in points.
    /// </summary>
    public static Segment<TPoint> toSegment<TPoint>(Immutarray<TPoint> points, Edge e)
      where TPoint : IPoint3d
    {
      return new Segment<TPoint>(
        points[e.jb],
        points[e.jc]);
    }

    /// <summary>
    /// Uses only each endpoint's Position, so any extra per-vertex data is dropped.
    /// </summary>
    public static Segment3d toSegment3d<TPoint>(Immutarray<TPoint> points, Edge e)
      where TPoint : IPoint3d
    {
      return new Segment3d(
        points[e.jb].Position,
        points[e.jc].Position);
    }
  }
}
