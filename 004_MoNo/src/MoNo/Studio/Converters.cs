/*
 * Exposes shared WPF value converters as static properties, each returning one instance held in
 * ConverterInstances. The entity property converter asks each plugin-exported
 * IEntityPropertyProvider in turn to wrap a bound value and returns the first wrapper produced, or
 * the value unchanged. Converting back unwraps the source entity. Providers are resolved from the
 * plugin container once, when ConverterInstances is initialized.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static MoNo.CoreUT;
using MoNo.Wpf;
using MoNo.Wpf.Converters;
using ConverterHolders;

namespace MoNo.Studio {
  public static class Converters {

    #region StaticProperties

    /// <summary>
    /// Each read returns the same shared instance rather than allocating a new converter.
    /// </summary>
    public static BooleanNotConverter boolNotConverter => ConverterInstances.BooleanNotConverterInstance;

    public static IsSelectedToBrushConverter isSelectedConverter => ConverterInstances.IsSelectedBrushConverter;

    public static ObjectTypeNameConverter objectTypeNameConverter => ConverterInstances.ObjectTypeNameConverterInstance;

    internal static FSharpList<IEntityPropertyProvider> entityPropertyProviders =>
        ConverterInstances.EntityPropertyProviders;

    public static IValueConverter entityPropertyConverter => ConverterInstances.EntityPropertyValueConverterInstance;

    #endregion

    [Serializable]
    internal sealed class EntityPropertyValueConverter : IValueConverter {

      public Object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
        // TryPick stops at the first provider returning Some; F# None is represented as null, so
        // null here means no provider handled the value.
        var converted =
          ListModule.TryPick(
            FSharpFunc<IEntityPropertyProvider, FSharpOption<IEntityProperty>>.FromConverter(item => item.CreateEntityProperty(value)),
            entityPropertyProviders);

        if (converted != null) {
          return converted.Value;
        } else {
          return value;
        }
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {

        // Anything that is not an IEntityProperty, including null, converts back to null rather
        // than passing through.
        var src = value  as IEntityProperty;
        if (src != null) {
          return src.SourceEntity;
        } else {
          return null;;
        }
      }

    }
  }
}

namespace ConverterHolders {
  internal static class ConverterInstances {

    internal static readonly BooleanNotConverter BooleanNotConverterInstance = new BooleanNotConverter();

    internal static readonly MoNo.Studio.IsSelectedToBrushConverter IsSelectedBrushConverter = new MoNo.Studio.IsSelectedToBrushConverter();

    internal static readonly MoNo.Studio.ObjectTypeNameConverter ObjectTypeNameConverterInstance = new MoNo.Studio.ObjectTypeNameConverter();

    /// <summary>
    /// Reading Value forces every lazy export here, and the list keeps the order GetExports
    /// returns, which decides which provider wins in Convert.
    /// </summary>
    internal static readonly FSharpList<MoNo.Studio.IEntityPropertyProvider> EntityPropertyProviders =
        SeqModule.ToList(
          SeqModule.Map(
            FSharpFunc<Lazy<MoNo.Studio.IEntityPropertyProvider>, MoNo.Studio.IEntityPropertyProvider>.FromConverter(item => item.Value),
            PluginContainer.GetExports<MoNo.Studio.IEntityPropertyProvider>()));

    internal static readonly IValueConverter EntityPropertyValueConverterInstance = new MoNo.Studio.Converters.EntityPropertyValueConverter();
  }
}
