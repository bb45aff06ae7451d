using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// Vertices holds indices into the object's points; triangles, quads and polygons index into
  /// Vertices, and so do normals and texture coordinates when present (one entry per vertex).
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class MeshPart
  {
    internal string name;
    /// <summary>
    /// Example: vertices [5, 2, 8] and triangle (0, 1, 2) draw object points 5, 2 and 8.
    /// </summary>
    internal Immutarray<int> vertices;
    internal FSharpOption<Immutarray<Vector3f>> normals;
    internal FSharpOption<TexMap> texMap;
    internal FSharpOption<Material> material;
    /// <summary>
    /// Any of the three face lists may be empty. The builders in MeshObjModule pass empty arrays,
    /// not null.
    /// </summary>
    internal Immutarray<Triangle> triangles;
    internal Immutarray<Quad> quads;
    internal Immutarray<Polygon> polygons;

    /// <summary>
    /// Nothing is checked here. Index ranges, and the one-per-vertex count of normals and texture
    /// coordinates, are up to the caller. A missing normal set, texture map or material is passed
    /// as a None option.
    /// </summary>
    public MeshPart(string name, Immutarray<int> vertices, FSharpOption<Immutarray<Vector3f>> normals, FSharpOption<TexMap> texMap, FSharpOption<Material> material, Immutarray<Triangle> triangles, Immutarray<Quad> quads, Immutarray<Polygon> polygons)
    {
      this.name = name;
      this.vertices = vertices;
      this.normals = normals;
      this.texMap = texMap;
      this.material = material;
      this.triangles = triangles;
      this.quads = quads;
      this.polygons = polygons;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Name => this.name;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public Immutarray<int> Vertices => this.vertices;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public FSharpOption<Immutarray<Vector3f>> Normals => this.normals;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public FSharpOption<TexMap> TexMap => this.texMap;

    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public FSharpOption<Material> Material => this.material;

    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public Immutarray<Triangle> Triangles => this.triangles;

    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public Immutarray<Quad> Quads => this.quads;

    [CompilationMapping(SourceConstructFlags.Field, 7)]
    public Immutarray<Polygon> Polygons => this.polygons;
  }
}
