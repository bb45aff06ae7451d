/*
 * Exposes each field of one reactive ViewportSetting as its own bindable value, adds derived
 * read-only values for rendering, and stores the setting as a document file. The constructor wraps
 * the default setting first. It then builds one writable binding per field from a quotation of the
 * property getter, all tied to that shared setting. Derived values map light and material
 * strengths to grey colours, the light direction to a position, and the optional back colour to a
 * concrete colour. Save and Load write or read the setting at a given path, or at a default file
 * in the user data directory.
 */
using System;
using System.IO;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using MoNo.Graphics;
using MoNo.IO;

namespace MoNo.Studio
{
    /// ビューポート設定 View Model
    [Serializable]
    public class VmViewportSetting
    {
        /// <summary>
        /// Every field binding and derived value is built over this reactive. Load replaces its
        /// value as a whole record.
        /// </summary>
        internal Reactive<ViewportSetting> setting;
        /// <summary>
        /// The default file is in the product's user data directory, and its path is computed once
        /// when the type initializes.
        /// </summary>
        internal static string defaultPath =
            Path.Combine(Applications.ProductInfo.UserDataDirectory, "viewport-setting.json");
        internal static int staticInitStage;
        internal IReactiveW<bool> idlingSelectionEnabledSource;
        internal IReactiveW<bool> multiSelectionSource;
        internal IReactiveW<bool> edgesShownSource;
        internal IReactiveW<bool> axisShownSource;
        internal IReactiveW<bool> perspectiveSource;
        internal IReactiveW<Color> backgroundTopColorSource;
        internal IReactiveW<Color> backgroundBottomColorSource;
        internal IReactiveW<double> lightDiffuseStrengthSource;
        internal IReactiveW<double> lightSpecularStrengthSource;
        internal IReactiveW<Direction3d> lightDirectionSource;
        internal IReactiveW<bool> colorMaterialSource;
        internal IReactiveW<Color> colorSource;
        internal IReactiveW<double> materialSpecularStrengthSource;
        internal IReactiveW<double> materialShininessSource;
        internal IReactiveW<double> multiplyingFactorSource;
        internal IReactiveW<FSharpOption<Color>> backMaterialColorSource;
        internal IReactive<PolygonStyles> polygonStyleSource;
        internal IReactive<Color> lightDiffuseColorSource;
        internal IReactive<Color> lightSpecularColorSource;
        internal IReactive<HmCod3d> lightPositionSource;
        internal IReactive<Color> materialSpecularColorSource;
        internal IReactive<Color> backMaterialColorValueSource;

        public VmViewportSetting()
        {
            // Must be created before any call to field or map, because both pass this setting
            // field into the bindings they build.
            setting = new Reactive<ViewportSetting>(ViewportSetting.Default);
            // Each binding takes the property name from nameof, and its type argument must match
            // that property's type for the quotation cast in propertyOf to hold.
            idlingSelectionEnabledSource = field(propertyOf<bool>(nameof(ViewportSetting.IsIdlingSelectionEnabled)));
            multiSelectionSource = field(propertyOf<bool>(nameof(ViewportSetting.IsMultiSelection)));
            edgesShownSource = field(propertyOf<bool>(nameof(ViewportSetting.ShowEdges)));
            axisShownSource = field(propertyOf<bool>(nameof(ViewportSetting.ShowAxis)));
            perspectiveSource = field(propertyOf<bool>(nameof(ViewportSetting.Perspective)));
            backgroundTopColorSource = field(propertyOf<Color>(nameof(ViewportSetting.BackgroundTopColor)));
            backgroundBottomColorSource = field(propertyOf<Color>(nameof(ViewportSetting.BackgroundBottomColor)));
            lightDiffuseStrengthSource = field(propertyOf<double>(nameof(ViewportSetting.LightDiffuseStrength)));
            lightSpecularStrengthSource = field(propertyOf<double>(nameof(ViewportSetting.LightSpecularStrength)));
            lightDirectionSource = field(propertyOf<Direction3d>(nameof(ViewportSetting.LightDirection)));
            colorMaterialSource = field(propertyOf<bool>(nameof(ViewportSetting.IsColorMaterial)));
            colorSource = field(propertyOf<Color>(nameof(ViewportSetting.Color)));
            materialSpecularStrengthSource = field(propertyOf<double>(nameof(ViewportSetting.MaterialSpecularStrength)));
            materialShininessSource = field(propertyOf<double>(nameof(ViewportSetting.MaterialShininess)));
            multiplyingFactorSource = field(propertyOf<double>(nameof(ViewportSetting.MultiplyingFactor)));
            backMaterialColorSource = field(propertyOf<FSharpOption<Color>>(nameof(ViewportSetting.BackMaterialColor)));
            // Computed from the whole setting by a selector object, so it is read-only and follows
            // changes to any field.
            polygonStyleSource = map<PolygonStyles>(new ConverterHolders.StudioCallbacks.PolygonStyleSelector());
            // Mapped from the writable field binding rather than from the record. For example, a
            // strength of 0.5 gives 127.5, truncated to grey (127, 127, 127).
            lightDiffuseColorSource = Reactive.map<double, Color, IReactiveW<double>>(
                FSharpFunc<double, Color>.FromConverter(x => strengthToColor(x)),
                lightDiffuseStrengthSource);
            lightSpecularColorSource = Reactive.map<double, Color, IReactiveW<double>>(
                FSharpFunc<double, Color>.FromConverter(x => strengthToColor(x)),
                lightSpecularStrengthSource);
            // Places the light at -2 times its direction, on the opposite side of the origin from
            // where the direction points.
            lightPositionSource = Reactive.map<Direction3d, HmCod3d, IReactiveW<Direction3d>>(
                FSharpFunc<Direction3d, HmCod3d>.FromConverter(d => new HmCod3d(-2.0 * d)),
                lightDirectionSource);
            materialSpecularColorSource = Reactive.map<double, Color, IReactiveW<double>>(
                FSharpFunc<double, Color>.FromConverter(x => strengthToColor(x)),
                materialSpecularStrengthSource);
            // An absent back colour (a null option) is shown as white. A present one yields its
            // contained colour.
            backMaterialColorValueSource = Reactive.map<FSharpOption<Color>, Color, IReactiveW<FSharpOption<Color>>>(
                FSharpFunc<FSharpOption<Color>, Color>.FromConverter(color => color != null ? color.Value : Colors.White),
                backMaterialColorSource);
        }

        public Reactive<ViewportSetting> Model { get { return setting; } }
        public IReactiveW<bool> IsIdlingSelectionEnabled { get { return idlingSelectionEnabledSource; } }
        public IReactiveW<bool> IsMultiSelection { get { return multiSelectionSource; } }
        public IReactiveW<bool> ShowEdges { get { return edgesShownSource; } }
        public IReactiveW<bool> ShowAxis { get { return axisShownSource; } }
        public IReactiveW<bool> Perspective { get { return perspectiveSource; } }
        public IReactiveW<Color> BackgroundTopColor { get { return backgroundTopColorSource; } }
        public IReactiveW<Color> BackgroundBottomColor { get { return backgroundBottomColorSource; } }
        public IReactiveW<double> LightDiffuseStrength { get { return lightDiffuseStrengthSource; } }
        public IReactiveW<double> LightSpecularStrength { get { return lightSpecularStrengthSource; } }
        public IReactiveW<Direction3d> LightDirection { get { return lightDirectionSource; } }
        public IReactiveW<bool> IsColorMaterial { get { return colorMaterialSource; } }
        public IReactiveW<Color> Color { get { return colorSource; } }
        public IReactiveW<double> MaterialSpecularStrength { get { return materialSpecularStrengthSource; } }
        public IReactiveW<double> MaterialShininess { get { return materialShininessSource; } }
        public IReactiveW<double> MultiplyingFactor { get { return multiplyingFactorSource; } }
        public IReactiveW<FSharpOption<Color>> BackMaterialColor { get { return backMaterialColorSource; } }
        public IReactive<PolygonStyles> PolygonStyle { get { return polygonStyleSource; } }
        public IReactive<Color> LightDiffuseColor { get { return lightDiffuseColorSource; } }
        public IReactive<Color> LightSpecularColor { get { return lightSpecularColorSource; } }
        public IReactive<HmCod3d> LightPosition { get { return lightPositionSource; } }
        public IReactive<Color> MaterialSpecularColor { get { return materialSpecularColorSource; } }
        public IReactive<Color> BackMaterialColorValue { get { return backMaterialColorValueSource; } }

        /// <summary>
        /// Clamps the strength to [0, 1], scales it by 255 and truncates to a byte. For example,
        /// 1.5 gives 255, -0.2 gives 0, and 0.3 gives 76.
        /// </summary>
        internal static System.Windows.Media.Color strengthToColor(double x)
        {
            var b = (byte)(Math.Min(1.0, Math.Max(0.0, x)) * 255.0);
            return System.Windows.Media.Color.FromRgb(b, b, b);
        }

        /// <summary>
        /// Looks up the public property by name through reflection. It returns a function that, for
        /// a given setting, builds a quotation reading that property from the setting value, cast
        /// to T.
        /// </summary>
        private static FSharpFunc<ViewportSetting, FSharpExpr<T>> propertyOf<T>(string propertyName)
        {
            var property = typeof(ViewportSetting).GetProperty(propertyName);
            return FSharpFunc<ViewportSetting, FSharpExpr<T>>.FromConverter(
                s => FSharpExpr.Cast<T>(FSharpExpr.PropertyGet(FSharpExpr.Value(s), property, null)));
        }

        /// <summary>
        /// Passes the getter quotation and the shared setting to ReactiveRecordField, which returns
        /// the writable binding for that record field.
        /// </summary>
        internal IReactiveW<T> field<T>(FSharpFunc<ViewportSetting, FSharpExpr<T>> f)
        {
            return ReactiveRecordField.MakeRecordFieldBinding<ViewportSetting, T>(f, setting);
        }

        /// <summary>
        /// A read-only projection of the whole setting through f.
        /// </summary>
        internal IReactive<T> map<T>(FSharpFunc<ViewportSetting, T> f)
        {
            return Reactive.map<ViewportSetting, T, Reactive<ViewportSetting>>(f, setting);
        }

        public void Save(string path)
        {
            // Creates the directory first so the write works even when the user data folder does
            // not exist yet.
            var dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Writes the current record itself, so the file holds whatever values the field
            // bindings last put into the setting.
            Serialization.WriteDocument(path, (object)setting.Val);
        }

        public void Load(string path)
        {
            // A missing file leaves the current setting, which is the default unless something
            // else assigned it, in place.
            if (File.Exists(path))
            {
                try
                {
                    // Any read or cast failure is caught and ignored, so a damaged file or one of
                    // another type also leaves the setting unchanged. On success, the whole record
                    // that every binding reads from is replaced.
                    setting.Val = (ViewportSetting)(object)Serialization.ReadDocument(path);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The parameterless Save and Load both use the default file path.
        /// </summary>
        public void Save()
        {
            Save(defaultPath);
        }

        public void Load()
        {
            Load(defaultPath);
        }
    }
}
