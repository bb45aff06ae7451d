/*
 * Two cases wrap a triangle mesh. TriMeshNormal3f holds a mesh whose vertices carry normals, and
 * TriMesh3f holds one with plain points. The class is abstract and its constructor is internal, so
 * outside the assembly these two factories are the only way to make a value. Callers test for the
 * subclass and then read Item.
 */
using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// A part as a triangle mesh, with normals when the part has them.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class TriMesh
  {
    /// <summary>
    /// Being internal, this keeps any other case from being added outside the assembly.
    /// </summary>
    internal TriMesh()
    {
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static TriMesh NewTriMeshNormal3f(Mesh<PointNormal3f> item) => new TriMeshNormal3f(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static TriMesh NewTriMesh3f(Mesh<Point3f> item) => new TriMesh3f(item);

    [Serializable]
    public sealed class TriMeshNormal3f : TriMesh
    {
      internal readonly Mesh<PointNormal3f> item;

      internal TriMeshNormal3f(Mesh<PointNormal3f> item)
      {
        this.item = item;
      }

      public Mesh<PointNormal3f> Item => this.item;
    }

    [Serializable]
    public sealed class TriMesh3f : TriMesh
    {
      internal readonly Mesh<Point3f> item;

      internal TriMesh3f(Mesh<Point3f> item)
      {
        this.item = item;
      }

      public Mesh<Point3f> Item => this.item;
    }
  }
}
