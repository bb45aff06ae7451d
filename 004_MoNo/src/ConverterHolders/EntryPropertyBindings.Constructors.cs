/*
 * Constructors for the eight binding classes of EntryPropertyBindings, one for each optional
 * property of an entry: colour, point size, line width, line stipple, polygon style and the three
 * materials. Each constructor only stores two things: the writable reactive source of that
 * property's option value, and the panel model it was built for. No constructor reads from the
 * source or subscribes to it.
 */
using Microsoft.FSharp.Core;
using System.Windows.Media;
using MoNo;
using MoNo.Graphics;
using MoNo.Studio;
using Material = MoNo.Wpf.Material;

namespace ConverterHolders
{
	/// <summary>
	/// The rest of EntryPropertyBindings: the constructors of the "is specified" bindings.
	/// </summary>
	internal static partial class EntryPropertyBindings
	{
		internal partial class ColorSpecifiedBinding
		{
			/// <summary>
			/// The source's value is an option, so "not specified" is carried as None rather than
			/// as a default colour.
			/// </summary>
			internal ColorSpecifiedBinding(IReactiveW<FSharpOption<Color>> srcval, EntryPropertyPanelModel @this) { this.srcval = srcval; this.@this = @this; }
		}

		internal partial class PointSizeSpecifiedBinding
		{
			internal PointSizeSpecifiedBinding(IReactiveW<FSharpOption<float>> srcval, EntryPropertyPanelModel @this) { this.srcval = srcval; this.@this = @this; }
		}

		internal partial class LineWidthSpecifiedBinding
		{
			internal LineWidthSpecifiedBinding(IReactiveW<FSharpOption<float>> srcval, EntryPropertyPanelModel @this) { this.srcval = srcval; this.@this = @this; }
		}

		internal partial class LineStippleSpecifiedBinding
		{
			internal LineStippleSpecifiedBinding(IReactiveW<FSharpOption<LineStipple>> srcval, EntryPropertyPanelModel @this) { this.srcval = srcval; this.@this = @this; }
		}

		internal partial class PolygonStyleSpecifiedBinding
		{
			internal PolygonStyleSpecifiedBinding(IReactiveW<FSharpOption<PolygonStyles>> srcval, EntryPropertyPanelModel @this) { this.srcval = srcval; this.@this = @this; }
		}

		internal partial class MaterialSpecifiedBinding
		{
			/// <summary>
			/// Material here is MoNo.Wpf.Material, through the alias at the top of the file. The
			/// same applies to the front and back material bindings below.
			/// </summary>
			internal MaterialSpecifiedBinding(IReactiveW<FSharpOption<Material>> srcval, EntryPropertyPanelModel @this) { this.srcval = srcval; this.@this = @this; }
		}

		internal partial class FrontMaterialSpecifiedBinding
		{
			internal FrontMaterialSpecifiedBinding(IReactiveW<FSharpOption<Material>> srcval, EntryPropertyPanelModel @this) { this.srcval = srcval; this.@this = @this; }
		}

		internal partial class BackMaterialSpecifiedBinding
		{
			internal BackMaterialSpecifiedBinding(IReactiveW<FSharpOption<Material>> srcval, EntryPropertyPanelModel @this) { this.srcval = srcval; this.@this = @this; }
		}

	}
}
