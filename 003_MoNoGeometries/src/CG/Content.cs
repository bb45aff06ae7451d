using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// What a node holds: child nodes, another node placed in a coordinate system, or a shape.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class Content
  {
    /// <summary>
    /// The constructor is internal, so only this assembly can add cases; the three nested classes
    /// are the ones it defines.
    /// </summary>
    internal Content()
    {
    }

    /// <summary>
    /// The number in each attribute is the case's position. Keep the numbers distinct and in step
    /// with the order of the cases.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static Content NewChildren(Immutarray<Node> item) => new Children(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static Content NewReference(Node item1, CodSys3d item2) => new Reference(item1, item2);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static Content NewShape(MeshObj item) => new Shape(item);

    [Serializable]
    public sealed class Children : Content
    {
      internal readonly Immutarray<Node> item;

      internal Children(Immutarray<Node> item)
      {
        this.item = item;
      }

      public Immutarray<Node> Item => this.item;
    }

    [Serializable]
    public sealed class Reference : Content
    {
      internal readonly Node item1;
      internal readonly CodSys3d item2;

      internal Reference(Node item1, CodSys3d item2)
      {
        this.item1 = item1;
        this.item2 = item2;
      }

      public Node Item1 => this.item1;

      public CodSys3d Item2 => this.item2;
    }

    [Serializable]
    public sealed class Shape : Content
    {
      internal readonly MeshObj item;

      internal Shape(MeshObj item)
      {
        this.item = item;
      }

      public MeshObj Item => this.item;
    }
  }
}
