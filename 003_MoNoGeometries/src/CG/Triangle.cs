using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// Three indices into the part's vertices; laid out as three ints so an array of them can be
  /// handed to the renderer as it is.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public struct Triangle
  {
    internal int v1;
    internal int v2;
    internal int v3;

    public Triangle(int v1, int v2, int v3)
    {
      this.v1 = v1;
      this.v2 = v2;
      this.v3 = v3;
    }

    public int V1 => this.v1;

    public int V2 => this.v2;

    public int V3 => this.v3;
  }
}
