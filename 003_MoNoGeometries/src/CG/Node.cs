using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// A named scene node; its material, when given, applies to all it holds.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class Node
  {
    internal Content content;
    internal string name;
    internal FSharpOption<Material> material;

    /// <summary>
    /// The material may be None. The content is one of the three Content cases.
    /// </summary>
    public Node(Content content, string name, FSharpOption<Material> material)
    {
      this.content = content;
      this.name = name;
      this.material = material;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public Content Content => this.content;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Name => this.name;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public FSharpOption<Material> Material => this.material;
  }
}
