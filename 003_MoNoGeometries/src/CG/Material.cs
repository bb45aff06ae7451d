using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries.CG
{
  /// <summary>
  /// Alpha is the opacity shared by the three colours: 1 is opaque.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class Material
  {
    /// <summary>
    /// These fields are internal and not readonly. A change made here is seen by every node and
    /// part that holds this instance.
    /// </summary>
    internal Color3f ambient;
    internal Color3f diffuse;
    internal Color3f specular;
    internal float shininess;
    internal float alpha;

    /// <summary>
    /// Nothing is range-checked: shininess and alpha are stored exactly as given.
    /// </summary>
    public Material(Color3f ambient, Color3f diffuse, Color3f specular, float shininess, float alpha)
    {
      this.ambient = ambient;
      this.diffuse = diffuse;
      this.specular = specular;
      this.shininess = shininess;
      this.alpha = alpha;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public Color3f Ambient => this.ambient;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public Color3f Diffuse => this.diffuse;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public Color3f Specular => this.specular;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public float Shininess => this.shininess;

    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public float Alpha => this.alpha;
  }
}
