/*
 * Describes a node entry declaratively. It holds the wrapped object, optional child sources and
 * twelve optional property sources covering state, colour, materials, transform, point size, lines
 * and polygon style. ApplyTo pushes each option onto an Entry through an applier bound to the
 * matching Node property. EntriesSource exposes the children as plain objects. Equality and
 * hashing follow the F# structural style: some fields are compared here and the remaining work is
 * left to EntryEquality helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using App.Interop;
using MoNo.Graphics;

using Color = System.Windows.Media.Color;

namespace MoNo.Wpf
{
  /// <summary>
  /// Within this class the fields are written only in the constructor and are read through get-only
  /// properties.
  /// </summary>
  [Serializable]
  public sealed class EntrySource<a> : IEquatable<EntrySource<a>>, IStructuralEquatable, IEntrySource
  {
    /// <summary>
    /// Every FSharpOption field below may hold null, which F# reads as None for that property.
    /// </summary>
    internal a objectValue;
    internal IEnumerable<IEntrySource> childSources;
    internal FSharpOption<PropertySource<bool>> enabledSource;
    internal FSharpOption<PropertySource<bool>> visibleSource;
    internal FSharpOption<PropertySource<bool>> colorMaterialSource;
    internal FSharpOption<PropertySource<Color>> colorSource;
    internal FSharpOption<PropertySource<Material>> materialSource;
    internal FSharpOption<PropertySource<Material>> frontMaterialSource;
    internal FSharpOption<PropertySource<Material>> backMaterialSource;
    internal FSharpOption<PropertySource<ITransform3d>> transformSource;
    internal FSharpOption<PropertySource<float>> pointSizeSource;
    internal FSharpOption<PropertySource<float>> lineWidthSource;
    internal FSharpOption<PropertySource<LineStipple>> lineStippleSource;
    internal FSharpOption<PropertySource<PolygonStyles>> polygonStyleSource;

    /// <summary>
    /// Arguments are stored as given, with no null checks. A null items sequence is kept, and
    /// EntriesSource then returns null.
    /// </summary>
    public EntrySource(a @object,
                       IEnumerable<IEntrySource> items,
                       FSharpOption<PropertySource<bool>> isEnabled,
                       FSharpOption<PropertySource<bool>> isVisible,
                       FSharpOption<PropertySource<bool>> colorMaterial,
                       FSharpOption<PropertySource<Color>> color,
                       FSharpOption<PropertySource<Material>> material,
                       FSharpOption<PropertySource<Material>> frontMaterial,
                       FSharpOption<PropertySource<Material>> backMaterial,
                       FSharpOption<PropertySource<ITransform3d>> transform,
                       FSharpOption<PropertySource<float>> pointSize,
                       FSharpOption<PropertySource<float>> lineWidth,
                       FSharpOption<PropertySource<LineStipple>> lineStipple,
                       FSharpOption<PropertySource<PolygonStyles>> polygonStyle)
    {
      objectValue         = @object;
      childSources        = items;
      enabledSource       = isEnabled;
      visibleSource       = isVisible;
      colorMaterialSource = colorMaterial;
      colorSource         = color;
      materialSource      = material;
      frontMaterialSource = frontMaterial;
      backMaterialSource  = backMaterial;
      transformSource     = transform;
      pointSizeSource     = pointSize;
      lineWidthSource     = lineWidth;
      lineStippleSource   = lineStipple;
      polygonStyleSource  = polygonStyle;
    }

    public a Object { get { return objectValue; } }
    public IEnumerable<IEntrySource> Items { get { return childSources; } }
    public FSharpOption<PropertySource<bool>> IsEnabled { get { return enabledSource; } }
    public FSharpOption<PropertySource<bool>> IsVisible { get { return visibleSource; } }
    public FSharpOption<PropertySource<bool>> ColorMaterial { get { return colorMaterialSource; } }
    public FSharpOption<PropertySource<Color>> Color { get { return colorSource; } }
    public FSharpOption<PropertySource<Material>> Material { get { return materialSource; } }
    public FSharpOption<PropertySource<Material>> FrontMaterial { get { return frontMaterialSource; } }
    public FSharpOption<PropertySource<Material>> BackMaterial { get { return backMaterialSource; } }
    public FSharpOption<PropertySource<ITransform3d>> Transform { get { return transformSource; } }
    public FSharpOption<PropertySource<float>> PointSize { get { return pointSizeSource; } }
    public FSharpOption<PropertySource<float>> LineWidth { get { return lineWidthSource; } }
    public FSharpOption<PropertySource<LineStipple>> LineStipple { get { return lineStippleSource; } }
    public FSharpOption<PropertySource<PolygonStyles>> PolygonStyle { get { return polygonStyleSource; } }

    #region IEntrySource
    object IEntrySource.Object
    {
      get { return objectValue; }
    }

    IEnumerable<object> IEntrySource.EntriesSource
    {
      get
      {
        // A null child list yields null rather than an empty sequence. Otherwise the children are
        // cast lazily to object through SeqModule.Cast.
        if (childSources == null) return null;
        var items = childSources;
        return SeqModule.Cast<object>(items);
      }
    }

    void IEntrySource.ApplyTo(Entry entry)
    {
      // Each line builds an applier for one Node property on this entry and hands it that
      // property's option, None included. The twelve calls do not depend on one another.
      EntryEquality.CreateApplier<bool>(entry, Node.IsEnabledProperty).Invoke(enabledSource);
      EntryEquality.CreateApplier<bool>(entry, Node.IsVisibleProperty).Invoke(visibleSource);
      EntryEquality.CreateApplier<bool>(entry, Node.ColorMaterialProperty).Invoke(colorMaterialSource);
      EntryEquality.CreateApplier<Color>(entry, Node.ColorProperty).Invoke(colorSource);
      EntryEquality.CreateApplier<Material>(entry, Node.MaterialProperty).Invoke(materialSource);
      EntryEquality.CreateApplier<Material>(entry, Node.FrontMaterialProperty).Invoke(frontMaterialSource);
      EntryEquality.CreateApplier<Material>(entry, Node.BackMaterialProperty).Invoke(backMaterialSource);
      EntryEquality.CreateApplier<ITransform3d>(entry, Node.TransformProperty).Invoke(transformSource);
      EntryEquality.CreateApplier<float>(entry, Node.PointSizeProperty).Invoke(pointSizeSource);
      EntryEquality.CreateApplier<float>(entry, Node.LineWidthProperty).Invoke(lineWidthSource);
      EntryEquality.CreateApplier<LineStipple>(entry, Node.LineStippleProperty).Invoke(lineStippleSource);
      EntryEquality.CreateApplier<PolygonStyles>(entry, Node.PolygonStyleProperty).Invoke(polygonStyleSource);
    }
    #endregion IEntrySource

    #region Equality
    /// <summary>
    /// Hashing is left entirely to CombineHash, which gets the comparer and the whole instance.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      return EntryEquality.CombineHash<a>(comp, this, null);
    }

    public override int GetHashCode()
    {
      // The parameterless hash uses F#'s GenericEqualityComparer, the default comparer for
      // structural hashing.
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// A null or non-EntrySource argument gives false. Otherwise the object, the children and the
    /// enabled, visible, colour-material and colour options are compared with comp, and
    /// EqualsWithComparer is left to check the rest. Because of &amp;&amp;, checking stops at the
    /// first mismatch.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      var other = obj as EntrySource<a>;
      return other != null
          && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, objectValue, other.objectValue)
          && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, childSources, other.childSources)
          && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, enabledSource, other.enabledSource)
          && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, visibleSource, other.visibleSource)
          && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, colorMaterialSource, other.colorMaterialSource)
          && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, colorSource, other.colorSource)
          && EntryEquality.EqualsWithComparer<a>(this, other, comp, null);
    }

    /// <summary>
    /// Uses F# equivalence-relation equality, under which NaN equals NaN, for the object, the
    /// children and the enabled and visible options. The remaining comparison goes to
    /// ShallowEquals.
    /// </summary>
    public bool Equals(EntrySource<a> obj)
    {
      return obj != null
          && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(objectValue, obj.objectValue)
          && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(childSources, obj.childSources)
          && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(enabledSource, obj.enabledSource)
          && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(visibleSource, obj.visibleSource)
          && EntryEquality.ShallowEquals<a>(this, obj, null);
    }

    /// <summary>
    /// Routes through the typed Equals, so it always agrees with that overload rather than with the
    /// comparer-based one.
    /// </summary>
    public override bool Equals(object obj)
    {
      var other = obj as EntrySource<a>;
      return other != null && Equals(other);
    }
    #endregion Equality
  }
}
