/*
 * Three cases are told apart by Tag: 0 for TexNoImage, 1 for TexImage3b and 2 for TexImage4b.
 * TexImage3b and TexImage4b each hold an image size and an array of Color3b or Color4b pixels.
 * TexNoImage is one shared instance, and the two factory methods build the subclasses. Callers
 * check Tag or the subclass type before they read Item1 and Item2.
 */
using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// No image, or the pixels of an RGB or RGBA image, row by row. Equality is by reference, so one
  /// image read once is one key.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public class TexImage
  {
    /// <summary>
    /// Set once by the constructor of each case and never changed afterwards.
    /// </summary>
    internal readonly int tag;

    /// <summary>
    /// The constructor is internal, so code outside the assembly can only get values from
    /// TexNoImage and the two factories.
    /// </summary>
    internal TexImage(int tag)
    {
      this.tag = tag;
    }

    public int Tag => this.tag;

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static TexImage TexNoImage { get; } = new TexImage(0);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static TexImage NewTexImage3b(Size2i item1, Immutarray<Color3b> item2) => new TexImage3b(item1, item2);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static TexImage NewTexImage4b(Size2i item1, Immutarray<Color4b> item2) => new TexImage4b(item1, item2);

    [Serializable]
    public sealed class TexImage3b : TexImage
    {
      internal readonly Size2i item1;
      internal readonly Immutarray<Color3b> item2;

      internal TexImage3b(Size2i item1, Immutarray<Color3b> item2)
        : base(1)
      {
        this.item1 = item1;
        this.item2 = item2;
      }

      public Size2i Item1 => this.item1;

      public Immutarray<Color3b> Item2 => this.item2;
    }

    [Serializable]
    public sealed class TexImage4b : TexImage
    {
      internal readonly Size2i item1;
      internal readonly Immutarray<Color4b> item2;

      internal TexImage4b(Size2i item1, Immutarray<Color4b> item2)
        : base(2)
      {
        this.item1 = item1;
        this.item2 = item2;
      }

      public Size2i Item1 => this.item1;

      public Immutarray<Color4b> Item2 => this.item2;
    }
  }
}
