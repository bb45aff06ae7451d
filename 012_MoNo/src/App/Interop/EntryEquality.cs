/*
 * Supplies the structural hash and two equality checks for EntrySource values, plus a factory for
 * functions that push an optional PropertySource onto a WPF entry. CombineHash folds fourteen
 * fields, one after another, into a running integer. EqualsWithComparer and ShallowEquals each
 * test a subset of the option-typed source fields and stop at the first mismatch. The
 * comparer-based methods leave per-field hashing and equality to F#'s generic intrinsics with the
 * supplied IEqualityComparer, while ShallowEquals uses F#'s equivalence-relation equality.
 */
namespace App.Interop {
  using Microsoft.FSharp.Core;
  internal static class EntryEquality {
    /// <summary>
    /// Starts from zero and, for each field in a fixed order, replaces the running value with the
    /// constant, plus the field's hash, plus the running value shifted left six and right two.
    /// Every earlier field therefore affects later steps, and reordering the steps changes the
    /// result. For example, at the first field num is 0, so both shifts give 0 and num becomes
    /// -1640531527 + h, where h is the polygon-style hash. Since num is an int, the right shift
    /// keeps the sign bit.
    /// </summary>
    internal static int CombineHash<a>(System.Collections.IEqualityComparer comp,
      MoNo.Wpf.EntrySource<a> _this, Unit unitVar) {
      int num = 0;
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Graphics.PolygonStyles>>>(comp,
          _this.polygonStyleSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Graphics.LineStipple>>>(comp,
          _this.lineStippleSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<float>>>(comp,
          _this.lineWidthSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<float>>>(comp,
          _this.pointSizeSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.ITransform3d>>>(comp,
          _this.transformSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Wpf.Material>>>(comp,
          _this.backMaterialSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Wpf.Material>>>(comp,
          _this.frontMaterialSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Wpf.Material>>>(comp,
          _this.materialSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<System.Windows.Media.Color>>>(comp,
          _this.colorSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<bool>>>(comp,
          _this.colorMaterialSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<bool>>>(comp,
          _this.visibleSource) + ((num << 6) + (num >> 2)));
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<bool>>>(comp,
          _this.enabledSource) + ((num << 6) + (num >> 2)));
      // The child sequence is hashed as a single value by the same intrinsic, after all the option
      // fields.
      num =
        -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.Collections.Generic.IEnumerable<MoNo.Wpf.IEntrySource>>(comp,
          _this.childSources) + ((num << 6) + (num >> 2)));
      // The last step hashes objectValue under its own type parameter a, and num2 holds the same
      // constant as the earlier steps, so the formula does not change.
      int num2 = -1640531527;
      a obj = _this.objectValue;
      num = num2 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, obj) + ((num << 6) + (num >> 2)));
      return num;
    }
    /// <summary>
    /// Tests eight source fields in this order: material, front and back material, transform, point
    /// size, line width, line stipple, then polygon style. It stops at the first pair that comp
    /// reports unequal, and the polygon-style comparison is returned directly as the final answer.
    /// The unit argument is not read.
    /// </summary>
    internal static bool EqualsWithComparer<a>(MoNo.Wpf.EntrySource<a> _this,
      MoNo.Wpf.EntrySource<a> that, System.Collections.IEqualityComparer comp,
      Unit unitVar) {
      if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Wpf.Material>>>(comp,
            _this.materialSource, that.materialSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Wpf.Material>>>(comp,
          _this.frontMaterialSource, that.frontMaterialSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Wpf.Material>>>(comp,
          _this.backMaterialSource, that.backMaterialSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.ITransform3d>>>(comp,
          _this.transformSource, that.transformSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<float>>>(comp,
          _this.pointSizeSource, that.pointSizeSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<float>>>(comp,
          _this.lineWidthSource, that.lineWidthSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Graphics.LineStipple>>>(comp,
          _this.lineStippleSource, that.lineStippleSource))
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Graphics.PolygonStyles>>>(comp,
          _this.polygonStyleSource, that.polygonStyleSource);
      else
        return false;
    }
    /// <summary>
    /// Returns an EntryPropertyApplier bound to entry and dp. Each call of the returned function
    /// applies one optional source to that property, and a None input leaves the property untouched
    /// because applyTo only acts on Some.
    /// </summary>
    internal static FSharpFunc<FSharpOption<MoNo.Wpf.PropertySource<a>>,
      Unit> CreateApplier<a>(MoNo.Wpf.Entry entry,
      System.Windows.DependencyProperty dp) {
      return new EntryPropertyApplier<a>(entry, dp);
    }
    /// <summary>
    /// Compares ten source fields with F#'s equivalence-relation equality, under which NaN counts
    /// as equal to NaN wherever float values are reached. The order is colour material, colour,
    /// material, front, back, transform, point size, line width, line stipple, then polygon style,
    /// and evaluation stops at the first mismatch. Child sources and the object value are not
    /// compared.
    /// </summary>
    internal static bool ShallowEquals<a>(MoNo.Wpf.EntrySource<a> _this,
      MoNo.Wpf.EntrySource<a> obj, Unit unitVar) {
      if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<bool>>>(_this.colorMaterialSource,
          obj.colorMaterialSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<System.Windows.Media.Color>>>(_this.colorSource,
          obj.colorSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Wpf.Material>>>(_this.materialSource,
          obj.materialSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Wpf.Material>>>(_this.frontMaterialSource,
          obj.frontMaterialSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Wpf.Material>>>(_this.backMaterialSource,
          obj.backMaterialSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.ITransform3d>>>(_this.transformSource,
          obj.transformSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<float>>>(_this.pointSizeSource,
          obj.pointSizeSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<float>>>(_this.lineWidthSource,
          obj.lineWidthSource) &&
        LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Graphics.LineStipple>>>(_this.lineStippleSource,
          obj.lineStippleSource))
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<MoNo.Wpf.PropertySource<MoNo.Graphics.PolygonStyles>>>(_this.polygonStyleSource,
          obj.polygonStyleSource);
      else
        return false;
    }
    /// <summary>
    /// An F# function object that holds one entry and one dependency property, and passes each
    /// optional source it receives to PropertySource.applyTo.
    /// </summary>
    [System.Serializable]
    internal class EntryPropertyApplier<b> : FSharpFunc<FSharpOption<MoNo.Wpf.PropertySource<b>>,
      Unit> {
      /// <summary>
      /// The attribute hides this field from the debugger's variable view; it is the object that
      /// applyTo writes to.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MoNo.Wpf.Entry entry;
      public System.Windows.DependencyProperty dependencyProperty;
      internal EntryPropertyApplier(MoNo.Wpf.Entry entry, System.Windows.DependencyProperty dp) {
        this.entry = entry;
        this.dependencyProperty = dp;
      }
      /// <summary>
      /// Returns null because compiled F# represents the unit value as null; the caller gets
      /// nothing back beyond the change to the property.
      /// </summary>
      public override Unit Invoke(FSharpOption<MoNo.Wpf.PropertySource<b>> src) {
        MoNo.Wpf.PropertySource.applyTo<b>(this.entry, this.dependencyProperty, src);
        return null;
      }
    }
  }
}
