using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// A named set of points shared by parts; each part picks its own vertices from Points.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class MeshObj
  {
    internal string name;
    internal Immutarray<Point3f> points;
    internal Immutarray<MeshPart> parts;

    public MeshObj(string name, Immutarray<Point3f> points, Immutarray<MeshPart> parts)
    {
      this.name = name;
      this.points = points;
      this.parts = parts;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Name => this.name;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public Immutarray<Point3f> Points => this.points;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public Immutarray<MeshPart> Parts => this.parts;
  }
}
