/*
 * Pairs a texture image with an array of texture coordinates. The constructor sets both fields,
 * and the two properties return them as record fields 0 and 1.
 */
using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// An image and one texture coordinate per part vertex.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class TexMap
  {
    internal TexImage texImage;
    /// <summary>
    /// The code does not compare this array with the image; it is stored exactly as it was passed
    /// in.
    /// </summary>
    internal Immutarray<Point2f> texCoords;

    public TexMap(TexImage texImage, Immutarray<Point2f> texCoords)
    {
      this.texImage = texImage;
      this.texCoords = texCoords;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public TexImage TexImage => this.texImage;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public Immutarray<Point2f> TexCoords => this.texCoords;
  }
}
