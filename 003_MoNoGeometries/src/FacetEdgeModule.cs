using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class FacetEdgeModule
  {
    /// <summary>
    /// Gets the mesh vertex index of the given half edge, i.e. the index of the given half edge's start.
    /// </summary>
    public static int getVertex(Immutarray<Facet> facets, FacetEdge fe)
    {
      // The half edge packs its facet index in the bits above the low two and its slot within that
      // facet in the low two bits, so data 13 means facet 3, slot 1.
      return facets[fe.data >> 2].GetVertex(fe.data & 3);
    }

    /// <summary>
    /// Gets the facet edge of the given half edge.
    /// </summary>
    public static Edge getEdge(Immutarray<Facet> facets, FacetEdge fe)
    {
      return facets[fe.data >> 2].GetEdge(fe.data & 3);
    }

    /// <summary>
    /// Gets the segment that represents the given half edge.
    /// </summary>
    public static Segment3d toSegment3d<TPoint>(IMesh<TPoint> mesh, FacetEdge fe)
      where TPoint : IPoint3d
    {
      // The segment runs from this half edge's start vertex to the start vertex of fe.Next, which
      // is where this half edge ends.
      var i1 = getVertex(mesh.Facets, fe);
      var i2 = getVertex(mesh.Facets, fe.Next);
      return new Segment3d(
        mesh.Vertices[i1].Position,
        mesh.Vertices[i2].Position);
    }
  }
}
