/*
 * Declares the mesh and polyline interfaces and two halfedge-based holders. HalfedgeVertex keeps a
 * value and a _head halfedge that its constructor leaves unset, while Shell keeps only the
 * halfedge it is given. IMesh exposes vertices and facets whose indices point into Vertices.
 * IPolyline exposes points, a loop flag and segments.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MoNo;

namespace MoNo.Geometries
{
  #region Halfedge Vertex

  [Serializable]
  [Sealed]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed class HalfedgeVertex<TValue>
  {
    // Implementation detail
    internal Halfedge<TValue> _head;

    // Implementation detail
    internal TValue _value;

    public HalfedgeVertex(TValue value)
    {
      this._value = value;
    }
  }

  #endregion
}

namespace MoNo.Geometries
{
  #region Mesh

  /// <summary>
  /// Interface for a mesh.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface IMesh<TVertex> : IBoundary3d
    where TVertex : IPoint3d
  {
    Immutarray<TVertex> Vertices { get; }
    Immutarray<Facet> Facets { get; }
  }

  #endregion
}

namespace MoNo.Geometries
{
  #region Polyline

  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface IPolyline<TPoint> : IBoundary3d
    where TPoint : IPoint3d
  {
    bool IsLoop { get; }
    Immutarray<TPoint> Points { get; }
    IReadOnlyList<Segment<TPoint>> Segments { get; }
  }

  #endregion
}

#region Shell

namespace MoNo.Geometries
{
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Shell<TValue>
  {
    /// <summary>
    /// Entry halfedge into the shell's structure; the constructor stores it as given, with no
    /// check.
    /// </summary>
    internal Halfedge<TValue> _head;

    public Shell(Halfedge<TValue> head)
    {
      this._head = head;
    }
  }
}

#endregion
