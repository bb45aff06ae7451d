using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// One face of a part, whatever its corner count.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class Facet
  {
    /// <summary>
    /// The constructor is internal, so Triangle, Quad and Polygon are the only kinds of face this
    /// assembly builds.
    /// </summary>
    internal Facet()
    {
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static Facet NewTriangle(global::MoNo.Geometries.CG.Triangle item) => new Triangle(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static Facet NewQuad(global::MoNo.Geometries.CG.Quad item) => new Quad(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static Facet NewPolygon(global::MoNo.Geometries.CG.Polygon item) => new Polygon(item);

    /// <summary>
    /// The corner indices in winding order.
    /// </summary>
    public abstract Immutarray<int> Vertices { get; }

    [Serializable]
    public sealed class Triangle : Facet
    {
      internal readonly global::MoNo.Geometries.CG.Triangle item;

      internal Triangle(global::MoNo.Geometries.CG.Triangle item)
      {
        this.item = item;
      }

      public global::MoNo.Geometries.CG.Triangle Item => this.item;

      /// <summary>
      /// A new three-entry array is built on each read. For corners 4, 7 and 9 it gives [4, 7, 9].
      /// </summary>
      public override Immutarray<int> Vertices => new Immutarray<int>(new int[] { this.item.v1, this.item.v2, this.item.v3 });
    }

    [Serializable]
    public sealed class Quad : Facet
    {
      internal readonly global::MoNo.Geometries.CG.Quad item;

      internal Quad(global::MoNo.Geometries.CG.Quad item)
      {
        this.item = item;
      }

      public global::MoNo.Geometries.CG.Quad Item => this.item;

      /// <summary>
      /// The corners come in v1 to v4 order. MeshObjModule cuts a quad along the v1 to v3 diagonal,
      /// so this order decides the two triangles.
      /// </summary>
      public override Immutarray<int> Vertices => new Immutarray<int>(new int[] { this.item.v1, this.item.v2, this.item.v3, this.item.v4 });
    }

    [Serializable]
    public sealed class Polygon : Facet
    {
      internal readonly global::MoNo.Geometries.CG.Polygon item;

      internal Polygon(global::MoNo.Geometries.CG.Polygon item)
      {
        this.item = item;
      }

      public global::MoNo.Geometries.CG.Polygon Item => this.item;

      /// <summary>
      /// Unlike the other two cases, this returns the polygon's own stored array, not a new one on
      /// each read.
      /// </summary>
      public override Immutarray<int> Vertices => this.item.vertices;
    }
  }
}
