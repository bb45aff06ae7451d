using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class EdgeModule
  {
    /// <summary>
    /// Builds a segment from the edge's Vertex1 and Vertex2 indices; both must be valid positions in points.
    /// </summary>
    public static Segment<TPoint> toSegment<TPoint>(Immutarray<TPoint> points, Edge e)
      where TPoint : IPoint3d
    {
      return new Segment<TPoint>(
        points[e.Vertex1],
        points[e.Vertex2]);
    }

    /// <summary>
    /// Uses only each endpoint's Position, so any extra per-vertex data is dropped.
    /// </summary>
    public static Segment3d toSegment3d<TPoint>(Immutarray<TPoint> points, Edge e)
      where TPoint : IPoint3d
    {
      return new Segment3d(
        points[e.Vertex1].Position,
        points[e.Vertex2].Position);
    }
  }
}
