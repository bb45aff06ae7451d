using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// Any number of indices into the part's vertices, in winding order.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed class Polygon
  {
    internal Immutarray<int> vertices;

    public Polygon(Immutarray<int> vertices)
    {
      this.vertices = vertices;
    }

    public Immutarray<int> Vertices => this.vertices;
  }
}
