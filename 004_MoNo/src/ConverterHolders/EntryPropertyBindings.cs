/*
 * Bridges a scene node's optional display properties (color, point size, line width, stipple,
 * polygon style, color-material flag and the three materials) to the F# function objects the entry
 * property panel works with. The Of readers and FromNullable/ToOption converters turn a node's
 * nullable or possibly-null property into an option, and the Setter classes write an option back,
 * with None clearing the property. Each SpecifiedBinding holds the entry's writable option source,
 * srcval, plus the panel model, and hands both with the shown value to the model's getIsSpecified.
 * The generic helpers then resolve the shown value from the entry or its ancestors, write edits
 * back as Some, and switch the specified state on or off. The srcval reactive is the state these
 * pieces share, and None in it means the entry does not set the property.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Media;
using MoNo;
using MoNo.Core;
using MoNo.Graphics;
using MoNo.Studio;
using MoNo.Wpf;
using Material = MoNo.Wpf.Material;


namespace ConverterHolders
{
	internal static partial class EntryPropertyBindings
	{
		/// <summary>
		/// Builds the color binding in two stages: the option source and the model are fixed now,
		/// and the shown value is supplied later when the returned function is invoked.
		/// </summary>
		internal static FSharpFunc<IReactive<Color>, IReactiveW<bool>> CreateColorSpecifiedBinding(EntryPropertyPanelModel @this, IReactiveW<FSharpOption<Color>> srcval)
		{
			return new ColorSpecifiedBinding(srcval, @this);
		}

		/// <summary>
		/// Same two-stage construction for point size; the result waits for the shown float value.
		/// </summary>
		internal static FSharpFunc<IReactive<float>, IReactiveW<bool>> CreatePointSizeSpecifiedBinding(EntryPropertyPanelModel @this, IReactiveW<FSharpOption<float>> srcval)
		{
			return new PointSizeSpecifiedBinding(srcval, @this);
		}

		/// <summary>
		/// Line width uses the same float shape as point size but keeps its own binding type and
		/// option source.
		/// </summary>
		internal static FSharpFunc<IReactive<float>, IReactiveW<bool>> CreateLineWidthSpecifiedBinding(EntryPropertyPanelModel @this, IReactiveW<FSharpOption<float>> srcval)
		{
			return new LineWidthSpecifiedBinding(srcval, @this);
		}

		/// <summary>
		/// Two-stage binding for the line stipple; the option source holds None while the entry
		/// sets no stipple of its own.
		/// </summary>
		internal static FSharpFunc<IReactive<LineStipple>, IReactiveW<bool>> CreateLineStippleSpecifiedBinding(EntryPropertyPanelModel @this, IReactiveW<FSharpOption<LineStipple>> srcval)
		{
			return new LineStippleSpecifiedBinding(srcval, @this);
		}

		/// <summary>
		/// Two-stage binding for polygon style, built the same way as the other value-type
		/// properties.
		/// </summary>
		internal static FSharpFunc<IReactive<PolygonStyles>, IReactiveW<bool>> CreatePolygonStyleSpecifiedBinding(EntryPropertyPanelModel @this, IReactiveW<FSharpOption<PolygonStyles>> srcval)
		{
			return new PolygonStyleSpecifiedBinding(srcval, @this);
		}

		/// <summary>
		/// Material is a reference type, yet the binding is built just like the value-type ones,
		/// because getIsSpecified is generic over the property type.
		/// </summary>
		internal static FSharpFunc<IReactive<Material>, IReactiveW<bool>> CreateMaterialSpecifiedBinding(EntryPropertyPanelModel @this, IReactiveW<FSharpOption<Material>> srcval)
		{
			return new MaterialSpecifiedBinding(srcval, @this);
		}

		/// <summary>
		/// Front material has its own option source and binding, separate from the general
		/// material.
		/// </summary>
		internal static FSharpFunc<IReactive<Material>, IReactiveW<bool>> CreateFrontMaterialSpecifiedBinding(EntryPropertyPanelModel @this, IReactiveW<FSharpOption<Material>> srcval)
		{
			return new FrontMaterialSpecifiedBinding(srcval, @this);
		}

		/// <summary>
		/// Back material has its own option source and binding, separate from the front and general
		/// materials.
		/// </summary>
		internal static FSharpFunc<IReactive<Material>, IReactiveW<bool>> CreateBackMaterialSpecifiedBinding(EntryPropertyPanelModel @this, IReactiveW<FSharpOption<Material>> srcval)
		{
			return new BackMaterialSpecifiedBinding(srcval, @this);
		}

		/// <summary>
		/// Writes an option back onto the node behind a view-model entry: Some c stores c in Color,
		/// and None stores null, so the node no longer carries a color of its own.
		/// </summary>
		[Serializable]
		internal class ColorSetter : FSharpFunc<FSharpOption<Color>, Unit>
		{
			/// <summary>
			/// The entry whose src is cast to Node; if src holds anything else, the cast throws
			/// InvalidCastException.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VmEntry @this;

			public override Unit Invoke(FSharpOption<Color> x)
			{
				((Node)this.@this.src).Color = OptionModule.ToNullable<Color>(x);

				// The F# unit value is represented as null, so returning null is the unit result;
				// the other setters below do the same.
				return null;
			}
		}

		/// <summary>
		/// Turns the nullable color kept on the node into an option: null becomes None, and a value
		/// becomes Some of that value.
		/// </summary>
		[Serializable]
		internal class ColorFromNullable : FSharpFunc<Color?, FSharpOption<Color>>
		{
			internal ColorFromNullable()
			{
			}

			public override FSharpOption<Color> Invoke(Color? value)
			{
				return OptionModule.OfNullable<Color>(value);
			}
		}

		/// <summary>
		/// Example: Some 3.0f stores 3.0 in the node's PointSize, and None stores null there.
		/// </summary>
		[Serializable]
		internal class PointSizeSetter : FSharpFunc<FSharpOption<float>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VmEntry @this;

			public override Unit Invoke(FSharpOption<float> x)
			{
				((Node)this.@this.src).PointSize = OptionModule.ToNullable<float>(x);

				return null;
			}
		}

		/// <summary>
		/// Nullable-to-option converter for point size; a null size gives None.
		/// </summary>
		[Serializable]
		internal class PointSizeFromNullable : FSharpFunc<float?, FSharpOption<float>>
		{
			internal PointSizeFromNullable()
			{
			}

			public override FSharpOption<float> Invoke(float? value)
			{
				return OptionModule.OfNullable<float>(value);
			}
		}

		/// <summary>
		/// Stores the line width as nullable; None leaves the node's LineWidth null.
		/// </summary>
		[Serializable]
		internal class LineWidthSetter : FSharpFunc<FSharpOption<float>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VmEntry @this;

			public override Unit Invoke(FSharpOption<float> x)
			{
				((Node)this.@this.src).LineWidth = OptionModule.ToNullable<float>(x);

				return null;
			}
		}

		/// <summary>
		/// Nullable-to-option converter for line width, with the same null-to-None rule.
		/// </summary>
		[Serializable]
		internal class LineWidthFromNullable : FSharpFunc<float?, FSharpOption<float>>
		{
			internal LineWidthFromNullable()
			{
			}

			public override FSharpOption<float> Invoke(float? value)
			{
				return OptionModule.OfNullable<float>(value);
			}
		}

		/// <summary>
		/// LineStipple is a value type here, so ToNullable is used: Some s stores s, and None
		/// stores null.
		/// </summary>
		[Serializable]
		internal class LineStippleSetter : FSharpFunc<FSharpOption<LineStipple>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VmEntry @this;

			public override Unit Invoke(FSharpOption<LineStipple> x)
			{
				((Node)this.@this.src).LineStipple = OptionModule.ToNullable<LineStipple>(x);

				return null;
			}
		}

		/// <summary>
		/// Nullable-to-option converter for line stipple.
		/// </summary>
		[Serializable]
		internal class LineStippleFromNullable : FSharpFunc<LineStipple?, FSharpOption<LineStipple>>
		{
			internal LineStippleFromNullable()
			{
			}

			public override FSharpOption<LineStipple> Invoke(LineStipple? value)
			{
				return OptionModule.OfNullable<LineStipple>(value);
			}
		}

		/// <summary>
		/// Writes the polygon style option back to the node as a nullable PolygonStyles.
		/// </summary>
		[Serializable]
		internal class PolygonStyleSetter : FSharpFunc<FSharpOption<PolygonStyles>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VmEntry @this;

			public override Unit Invoke(FSharpOption<PolygonStyles> x)
			{
				((Node)this.@this.src).PolygonStyle = OptionModule.ToNullable<PolygonStyles>(x);

				return null;
			}
		}

		/// <summary>
		/// Nullable-to-option converter for polygon style.
		/// </summary>
		[Serializable]
		internal class PolygonStyleFromNullable : FSharpFunc<PolygonStyles?, FSharpOption<PolygonStyles>>
		{
			internal PolygonStyleFromNullable()
			{
			}

			public override FSharpOption<PolygonStyles> Invoke(PolygonStyles? value)
			{
				return OptionModule.OfNullable<PolygonStyles>(value);
			}
		}

		/// <summary>
		/// The flag is three-state on the node: Some true, Some false, or None, which is stored as
		/// null and so counts as unset.
		/// </summary>
		[Serializable]
		internal class ColorMaterialSetter : FSharpFunc<FSharpOption<bool>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VmEntry @this;

			public override Unit Invoke(FSharpOption<bool> x)
			{
				((Node)this.@this.src).ColorMaterial = OptionModule.ToNullable<bool>(x);

				return null;
			}
		}

		/// <summary>
		/// Maps the node's nullable bool to an option; null gives None, while false gives Some
		/// false, so false still counts as set.
		/// </summary>
		[Serializable]
		internal class ColorMaterialFromNullable : FSharpFunc<bool?, FSharpOption<bool>>
		{
			internal ColorMaterialFromNullable()
			{
			}

			public override FSharpOption<bool> Invoke(bool? value)
			{
				return OptionModule.OfNullable<bool>(value);
			}
		}

		/// <summary>
		/// Material is a reference type, so ToObj is used instead of ToNullable: None becomes a
		/// null reference on the node.
		/// </summary>
		[Serializable]
		internal class MaterialSetter : FSharpFunc<FSharpOption<Material>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VmEntry @this;

			public override Unit Invoke(FSharpOption<Material> x)
			{
				((Node)this.@this.src).Material = OptionModule.ToObj<Material>(x);

				return null;
			}
		}

		/// <summary>
		/// OfObj maps a null Material to None and any other reference to Some, in the same way
		/// OfNullable does for the value-type properties.
		/// </summary>
		[Serializable]
		internal class MaterialToOption : FSharpFunc<Material, FSharpOption<Material>>
		{
			internal MaterialToOption()
			{
			}

			public override FSharpOption<Material> Invoke(Material value)
			{
				return OptionModule.OfObj<Material>(value);
			}
		}

		/// <summary>
		/// Writes the front material option to the node, with None becoming a null reference.
		/// </summary>
		[Serializable]
		internal class FrontMaterialSetter : FSharpFunc<FSharpOption<Material>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VmEntry @this;

			public override Unit Invoke(FSharpOption<Material> x)
			{
				((Node)this.@this.src).FrontMaterial = OptionModule.ToObj<Material>(x);

				return null;
			}
		}

		/// <summary>
		/// Wraps a possibly-null front material as an option.
		/// </summary>
		[Serializable]
		internal class FrontMaterialToOption : FSharpFunc<Material, FSharpOption<Material>>
		{
			internal FrontMaterialToOption()
			{
			}

			public override FSharpOption<Material> Invoke(Material value)
			{
				return OptionModule.OfObj<Material>(value);
			}
		}

		/// <summary>
		/// Writes the back material option to the node, with None becoming a null reference.
		/// </summary>
		[Serializable]
		internal class BackMaterialSetter : FSharpFunc<FSharpOption<Material>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public VmEntry @this;

			public override Unit Invoke(FSharpOption<Material> x)
			{
				((Node)this.@this.src).BackMaterial = OptionModule.ToObj<Material>(x);

				return null;
			}
		}

		/// <summary>
		/// Wraps a possibly-null back material as an option.
		/// </summary>
		[Serializable]
		internal class BackMaterialToOption : FSharpFunc<Material, FSharpOption<Material>>
		{
			internal BackMaterialToOption()
			{
			}

			public override FSharpOption<Material> Invoke(Material value)
			{
				return OptionModule.OfObj<Material>(value);
			}
		}

		/// <summary>
		/// Attaches a handler to the entry's PropertyChanged event; the entry is cast to
		/// FreezableEx, so the event used is the one declared there.
		/// </summary>
		[Serializable]
		internal class PropertyChangedSubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Entry eventTarget;

			internal PropertyChangedSubscriber(Entry eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
			{
				((FreezableEx)eventTarget).PropertyChanged += eventDelegate;

				return null;
			}
		}

		/// <summary>
		/// Removes a handler. Delegate removal matches on target and method, so the delegate passed
		/// here must be the same one used to subscribe, or the handler stays attached.
		/// </summary>
		[Serializable]
		internal class PropertyChangedUnsubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Entry eventTarget;

			internal PropertyChangedUnsubscriber(Entry eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
			{
				((FreezableEx)eventTarget).PropertyChanged -= eventDelegate;

				return null;
			}
		}

		/// <summary>
		/// Holds a curried F# callback and gives it the (sender, args) method shape that
		/// PropertyChangedEventHandler requires.
		/// </summary>
		[Serializable]
		internal sealed class PropertyChangedHandlerAdapter
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

			public PropertyChangedHandlerAdapter(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
			{
				this.callback = callback;
			}

			internal void Invoke(object sender, PropertyChangedEventArgs e)
			{
				// InvokeFast applies both curried arguments in one call instead of building the
				// partial function for sender first.
				FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast(callback, sender, e);
			}
		}

		/// <summary>
		/// Turns an F# callback into a .NET event handler.
		/// </summary>
		[Serializable]
		internal class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
		{
			internal HandlerFactory()
			{
			}

			public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
			{
				// Each call makes a new adapter and delegate, so two calls with the same callback
				// give delegates that do not compare equal. Keep the returned instance if you need
				// to unsubscribe it later.
				return new PropertyChangedEventHandler(new PropertyChangedHandlerAdapter(callback).Invoke);
			}
		}

		/// <summary>
		/// Meant for attaching as a change callback: it ignores which property changed and commits
		/// the active history on any change.
		/// </summary>
		[Serializable]
		internal class CommitHistoryOnChange : FSharpFunc<PropertyChangedEventArgs, Unit>
		{
			internal CommitHistoryOnChange()
			{
			}

			public override Unit Invoke(PropertyChangedEventArgs _arg1)
			{
				// The boolean result of the commit is discarded, so a failed or empty commit goes
				// unnoticed here.
				bool b = History.CommitActiveHistory();

				return null;
			}
		}

		/// <summary>
		/// Reads the node's own color as an option; its Node-to-option shape matches the getter
		/// that OptionOrDefaultGetter applies across ancestors.
		/// </summary>
		[Serializable]
		internal class ColorOf : FSharpFunc<Node, FSharpOption<Color>>
		{
			internal ColorOf()
			{
			}

			public override FSharpOption<Color> Invoke(Node e)
			{
				return OptionModule.OfNullable<Color>(e.Color);
			}
		}

		/// <summary>
		/// Reads the node's own point size; None means this node does not set it.
		/// </summary>
		[Serializable]
		internal class PointSizeOf : FSharpFunc<Node, FSharpOption<float>>
		{
			internal PointSizeOf()
			{
			}

			public override FSharpOption<float> Invoke(Node e)
			{
				return OptionModule.OfNullable<float>(e.PointSize);
			}
		}

		/// <summary>
		/// Reads the node's own line width; None means this node does not set it.
		/// </summary>
		[Serializable]
		internal class LineWidthOf : FSharpFunc<Node, FSharpOption<float>>
		{
			internal LineWidthOf()
			{
			}

			public override FSharpOption<float> Invoke(Node e)
			{
				return OptionModule.OfNullable<float>(e.LineWidth);
			}
		}

		/// <summary>
		/// Reads the node's own stipple; None means this node does not set it.
		/// </summary>
		[Serializable]
		internal class LineStippleOf : FSharpFunc<Node, FSharpOption<LineStipple>>
		{
			internal LineStippleOf()
			{
			}

			public override FSharpOption<LineStipple> Invoke(Node e)
			{
				return OptionModule.OfNullable<LineStipple>(e.LineStipple);
			}
		}

		/// <summary>
		/// Reads the node's own polygon style; None means this node does not set it.
		/// </summary>
		[Serializable]
		internal class PolygonStyleOf : FSharpFunc<Node, FSharpOption<PolygonStyles>>
		{
			internal PolygonStyleOf()
			{
			}

			public override FSharpOption<PolygonStyles> Invoke(Node e)
			{
				return OptionModule.OfNullable<PolygonStyles>(e.PolygonStyle);
			}
		}

		/// <summary>
		/// Reads the node's material with OfObj, so a null reference gives None.
		/// </summary>
		[Serializable]
		internal class MaterialOf : FSharpFunc<Node, FSharpOption<Material>>
		{
			internal MaterialOf()
			{
			}

			public override FSharpOption<Material> Invoke(Node e)
			{
				return OptionModule.OfObj<Material>(e.Material);
			}
		}

		/// <summary>
		/// Reads the node's front material; a null reference gives None.
		/// </summary>
		[Serializable]
		internal class FrontMaterialOf : FSharpFunc<Node, FSharpOption<Material>>
		{
			internal FrontMaterialOf()
			{
			}

			public override FSharpOption<Material> Invoke(Node e)
			{
				return OptionModule.OfObj<Material>(e.FrontMaterial);
			}
		}

		/// <summary>
		/// Reads the node's back material; a null reference gives None.
		/// </summary>
		[Serializable]
		internal class BackMaterialOf : FSharpFunc<Node, FSharpOption<Material>>
		{
			internal BackMaterialOf()
			{
			}

			public override FSharpOption<Material> Invoke(Node e)
			{
				return OptionModule.OfObj<Material>(e.BackMaterial);
			}
		}

		[Serializable]
		internal partial class ColorSpecifiedBinding : FSharpFunc<IReactive<Color>, IReactiveW<bool>>
		{
			/// <summary>
			/// The entry's own writable option; None means the entry does not specify a color.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IReactiveW<FSharpOption<Color>> srcval;

			/// <summary>
			/// The panel model whose getIsSpecified combines srcval and the shown value into the
			/// writable specified flag.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			/// <summary>
			/// Holds no logic of its own: it captures the two inputs and delegates to the model
			/// when the shown value arrives.
			/// </summary>
			public override IReactiveW<bool> Invoke(IReactive<Color> actual)
			{
				return this.@this.getIsSpecified<Color>(srcval, actual);
			}
		}

		/// <summary>
		/// Lets the binding be applied to a writable reactive; the argument is passed to the inner
		/// binding as IReactive&lt;Color&gt;, which IReactiveW&lt;Color&gt; converts to.
		/// </summary>
		[Serializable]
		internal class ColorBindingAdapter : FSharpFunc<IReactiveW<Color>, IReactiveW<bool>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<IReactive<Color>, IReactiveW<bool>> inner;

			internal ColorBindingAdapter(FSharpFunc<IReactive<Color>, IReactiveW<bool>> inner)
			{
				this.inner = inner;
			}

			public override IReactiveW<bool> Invoke(IReactiveW<Color> arg10)
			{
				return inner.Invoke(arg10);
			}
		}

		/// <summary>
		/// Curried form: applied to an option source, it returns a function awaiting the shown
		/// value, built by CreateColorSpecifiedBinding and wrapped so it accepts IReactiveW.
		/// </summary>
		[Serializable]
		internal class ColorBindingFactory : FSharpFunc<IReactiveW<FSharpOption<Color>>, FSharpFunc<IReactiveW<Color>, IReactiveW<bool>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			public override FSharpFunc<IReactiveW<Color>, IReactiveW<bool>> Invoke(IReactiveW<FSharpOption<Color>> arg00)
			{
				FSharpFunc<IReactive<Color>, IReactiveW<bool>> binding = CreateColorSpecifiedBinding(this.@this, arg00);

				return new ColorBindingAdapter(binding);
			}
		}

		[Serializable]
		internal partial class PointSizeSpecifiedBinding : FSharpFunc<IReactive<float>, IReactiveW<bool>>
		{
			/// <summary>
			/// The entry's own point size option; None means the point size is not specified.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IReactiveW<FSharpOption<float>> srcval;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			/// <summary>
			/// Delegates to getIsSpecified with the captured option and the shown point size.
			/// </summary>
			public override IReactiveW<bool> Invoke(IReactive<float> actual)
			{
				return this.@this.getIsSpecified<float>(srcval, actual);
			}
		}

		/// <summary>
		/// Accepts IReactiveW&lt;float&gt; and passes it on as IReactive&lt;float&gt;.
		/// </summary>
		[Serializable]
		internal class PointSizeBindingAdapter : FSharpFunc<IReactiveW<float>, IReactiveW<bool>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<IReactive<float>, IReactiveW<bool>> inner;

			internal PointSizeBindingAdapter(FSharpFunc<IReactive<float>, IReactiveW<bool>> inner)
			{
				this.inner = inner;
			}

			public override IReactiveW<bool> Invoke(IReactiveW<float> arg10)
			{
				return inner.Invoke(arg10);
			}
		}

		/// <summary>
		/// Curried point size factory; the option source is bound first and the shown value second.
		/// </summary>
		[Serializable]
		internal class PointSizeBindingFactory : FSharpFunc<IReactiveW<FSharpOption<float>>, FSharpFunc<IReactiveW<float>, IReactiveW<bool>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			public override FSharpFunc<IReactiveW<float>, IReactiveW<bool>> Invoke(IReactiveW<FSharpOption<float>> arg00)
			{
				FSharpFunc<IReactive<float>, IReactiveW<bool>> binding = CreatePointSizeSpecifiedBinding(this.@this, arg00);

				return new PointSizeBindingAdapter(binding);
			}
		}

		[Serializable]
		internal partial class LineWidthSpecifiedBinding : FSharpFunc<IReactive<float>, IReactiveW<bool>>
		{
			/// <summary>
			/// The entry's own line width option, separate from the point size source even though
			/// both are float.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IReactiveW<FSharpOption<float>> srcval;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			/// <summary>
			/// Delegates to getIsSpecified with the line width option and shown value.
			/// </summary>
			public override IReactiveW<bool> Invoke(IReactive<float> actual)
			{
				return this.@this.getIsSpecified<float>(srcval, actual);
			}
		}

		/// <summary>
		/// Widens the accepted argument to a writable reactive for the line width binding.
		/// </summary>
		[Serializable]
		internal class LineWidthBindingAdapter : FSharpFunc<IReactiveW<float>, IReactiveW<bool>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<IReactive<float>, IReactiveW<bool>> inner;

			internal LineWidthBindingAdapter(FSharpFunc<IReactive<float>, IReactiveW<bool>> inner)
			{
				this.inner = inner;
			}

			public override IReactiveW<bool> Invoke(IReactiveW<float> arg10)
			{
				return inner.Invoke(arg10);
			}
		}

		/// <summary>
		/// Curried line width factory built on CreateLineWidthSpecifiedBinding.
		/// </summary>
		[Serializable]
		internal class LineWidthBindingFactory : FSharpFunc<IReactiveW<FSharpOption<float>>, FSharpFunc<IReactiveW<float>, IReactiveW<bool>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			public override FSharpFunc<IReactiveW<float>, IReactiveW<bool>> Invoke(IReactiveW<FSharpOption<float>> arg00)
			{
				FSharpFunc<IReactive<float>, IReactiveW<bool>> binding = CreateLineWidthSpecifiedBinding(this.@this, arg00);

				return new LineWidthBindingAdapter(binding);
			}
		}

		[Serializable]
		internal partial class LineStippleSpecifiedBinding : FSharpFunc<IReactive<LineStipple>, IReactiveW<bool>>
		{
			/// <summary>
			/// The entry's own stipple option; None means the stipple is not specified.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IReactiveW<FSharpOption<LineStipple>> srcval;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			/// <summary>
			/// Delegates to getIsSpecified for the stipple.
			/// </summary>
			public override IReactiveW<bool> Invoke(IReactive<LineStipple> actual)
			{
				return this.@this.getIsSpecified<LineStipple>(srcval, actual);
			}
		}

		/// <summary>
		/// Passes a writable stipple reactive to the read-only-typed inner binding.
		/// </summary>
		[Serializable]
		internal class LineStippleBindingAdapter : FSharpFunc<IReactiveW<LineStipple>, IReactiveW<bool>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<IReactive<LineStipple>, IReactiveW<bool>> inner;

			internal LineStippleBindingAdapter(FSharpFunc<IReactive<LineStipple>, IReactiveW<bool>> inner)
			{
				this.inner = inner;
			}

			public override IReactiveW<bool> Invoke(IReactiveW<LineStipple> arg10)
			{
				return inner.Invoke(arg10);
			}
		}

		/// <summary>
		/// Curried stipple factory built on CreateLineStippleSpecifiedBinding.
		/// </summary>
		[Serializable]
		internal class LineStippleBindingFactory : FSharpFunc<IReactiveW<FSharpOption<LineStipple>>, FSharpFunc<IReactiveW<LineStipple>, IReactiveW<bool>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			public override FSharpFunc<IReactiveW<LineStipple>, IReactiveW<bool>> Invoke(IReactiveW<FSharpOption<LineStipple>> arg00)
			{
				FSharpFunc<IReactive<LineStipple>, IReactiveW<bool>> binding = CreateLineStippleSpecifiedBinding(this.@this, arg00);

				return new LineStippleBindingAdapter(binding);
			}
		}

		[Serializable]
		internal partial class PolygonStyleSpecifiedBinding : FSharpFunc<IReactive<PolygonStyles>, IReactiveW<bool>>
		{
			/// <summary>
			/// The entry's own polygon style option; None means the style is not specified.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IReactiveW<FSharpOption<PolygonStyles>> srcval;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			/// <summary>
			/// Delegates to getIsSpecified for the polygon style.
			/// </summary>
			public override IReactiveW<bool> Invoke(IReactive<PolygonStyles> actual)
			{
				return this.@this.getIsSpecified<PolygonStyles>(srcval, actual);
			}
		}

		/// <summary>
		/// Passes a writable polygon style reactive to the inner binding.
		/// </summary>
		[Serializable]
		internal class PolygonStyleBindingAdapter : FSharpFunc<IReactiveW<PolygonStyles>, IReactiveW<bool>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<IReactive<PolygonStyles>, IReactiveW<bool>> inner;

			internal PolygonStyleBindingAdapter(FSharpFunc<IReactive<PolygonStyles>, IReactiveW<bool>> inner)
			{
				this.inner = inner;
			}

			public override IReactiveW<bool> Invoke(IReactiveW<PolygonStyles> arg10)
			{
				return inner.Invoke(arg10);
			}
		}

		/// <summary>
		/// Curried polygon style factory built on CreatePolygonStyleSpecifiedBinding.
		/// </summary>
		[Serializable]
		internal class PolygonStyleBindingFactory : FSharpFunc<IReactiveW<FSharpOption<PolygonStyles>>, FSharpFunc<IReactiveW<PolygonStyles>, IReactiveW<bool>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			public override FSharpFunc<IReactiveW<PolygonStyles>, IReactiveW<bool>> Invoke(IReactiveW<FSharpOption<PolygonStyles>> arg00)
			{
				FSharpFunc<IReactive<PolygonStyles>, IReactiveW<bool>> binding = CreatePolygonStyleSpecifiedBinding(this.@this, arg00);

				return new PolygonStyleBindingAdapter(binding);
			}
		}

		[Serializable]
		internal partial class MaterialSpecifiedBinding : FSharpFunc<IReactive<Material>, IReactiveW<bool>>
		{
			/// <summary>
			/// The entry's own material option; None means the material is not specified.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IReactiveW<FSharpOption<Material>> srcval;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			/// <summary>
			/// Delegates to getIsSpecified for the general material.
			/// </summary>
			public override IReactiveW<bool> Invoke(IReactive<Material> actual)
			{
				return this.@this.getIsSpecified<Material>(srcval, actual);
			}
		}

		/// <summary>
		/// Passes a writable material reactive to the inner binding.
		/// </summary>
		[Serializable]
		internal class MaterialBindingAdapter : FSharpFunc<IReactiveW<Material>, IReactiveW<bool>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<IReactive<Material>, IReactiveW<bool>> inner;

			internal MaterialBindingAdapter(FSharpFunc<IReactive<Material>, IReactiveW<bool>> inner)
			{
				this.inner = inner;
			}

			public override IReactiveW<bool> Invoke(IReactiveW<Material> arg10)
			{
				return inner.Invoke(arg10);
			}
		}

		/// <summary>
		/// Curried factory for the general material.
		/// </summary>
		[Serializable]
		internal class MaterialBindingFactory : FSharpFunc<IReactiveW<FSharpOption<Material>>, FSharpFunc<IReactiveW<Material>, IReactiveW<bool>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			public override FSharpFunc<IReactiveW<Material>, IReactiveW<bool>> Invoke(IReactiveW<FSharpOption<Material>> arg00)
			{
				FSharpFunc<IReactive<Material>, IReactiveW<bool>> binding = CreateMaterialSpecifiedBinding(this.@this, arg00);

				return new MaterialBindingAdapter(binding);
			}
		}

		[Serializable]
		internal partial class FrontMaterialSpecifiedBinding : FSharpFunc<IReactive<Material>, IReactiveW<bool>>
		{
			/// <summary>
			/// The entry's own front material option, independent of the general and back material
			/// sources.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IReactiveW<FSharpOption<Material>> srcval;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			/// <summary>
			/// Delegates to getIsSpecified for the front material.
			/// </summary>
			public override IReactiveW<bool> Invoke(IReactive<Material> actual)
			{
				return this.@this.getIsSpecified<Material>(srcval, actual);
			}
		}

		/// <summary>
		/// Passes a writable front material reactive to the inner binding.
		/// </summary>
		[Serializable]
		internal class FrontMaterialBindingAdapter : FSharpFunc<IReactiveW<Material>, IReactiveW<bool>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<IReactive<Material>, IReactiveW<bool>> inner;

			internal FrontMaterialBindingAdapter(FSharpFunc<IReactive<Material>, IReactiveW<bool>> inner)
			{
				this.inner = inner;
			}

			public override IReactiveW<bool> Invoke(IReactiveW<Material> arg10)
			{
				return inner.Invoke(arg10);
			}
		}

		/// <summary>
		/// Curried factory for the front material.
		/// </summary>
		[Serializable]
		internal class FrontMaterialBindingFactory : FSharpFunc<IReactiveW<FSharpOption<Material>>, FSharpFunc<IReactiveW<Material>, IReactiveW<bool>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			public override FSharpFunc<IReactiveW<Material>, IReactiveW<bool>> Invoke(IReactiveW<FSharpOption<Material>> arg00)
			{
				FSharpFunc<IReactive<Material>, IReactiveW<bool>> binding = CreateFrontMaterialSpecifiedBinding(this.@this, arg00);

				return new FrontMaterialBindingAdapter(binding);
			}
		}

		[Serializable]
		internal partial class BackMaterialSpecifiedBinding : FSharpFunc<IReactive<Material>, IReactiveW<bool>>
		{
			/// <summary>
			/// The entry's own back material option.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IReactiveW<FSharpOption<Material>> srcval;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			/// <summary>
			/// Delegates to getIsSpecified for the back material.
			/// </summary>
			public override IReactiveW<bool> Invoke(IReactive<Material> actual)
			{
				return this.@this.getIsSpecified<Material>(srcval, actual);
			}
		}

		/// <summary>
		/// Passes a writable back material reactive to the inner binding.
		/// </summary>
		[Serializable]
		internal class BackMaterialBindingAdapter : FSharpFunc<IReactiveW<Material>, IReactiveW<bool>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<IReactive<Material>, IReactiveW<bool>> inner;

			internal BackMaterialBindingAdapter(FSharpFunc<IReactive<Material>, IReactiveW<bool>> inner)
			{
				this.inner = inner;
			}

			public override IReactiveW<bool> Invoke(IReactiveW<Material> arg10)
			{
				return inner.Invoke(arg10);
			}
		}

		/// <summary>
		/// Curried factory for the back material.
		/// </summary>
		[Serializable]
		internal class BackMaterialBindingFactory : FSharpFunc<IReactiveW<FSharpOption<Material>>, FSharpFunc<IReactiveW<Material>, IReactiveW<bool>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			public override FSharpFunc<IReactiveW<Material>, IReactiveW<bool>> Invoke(IReactiveW<FSharpOption<Material>> arg00)
			{
				FSharpFunc<IReactive<Material>, IReactiveW<bool>> binding = CreateBackMaterialSpecifiedBinding(this.@this, arg00);

				return new BackMaterialBindingAdapter(binding);
			}
		}

		/// <summary>
		/// Writes an edited value into the option source as Some x. It never stores None, so a
		/// value set through here also makes HasValue report the property as specified.
		/// </summary>
		[Serializable]
		internal class OptionRefSetter<T> : FSharpFunc<T, Unit>
		{
			public IReactiveW<FSharpOption<T>> srcval;

			internal OptionRefSetter(IReactiveW<FSharpOption<T>> srcval)
			{
				this.srcval = srcval;
			}

			public override Unit Invoke(T x)
			{
				((IRefW<FSharpOption<T>>)srcval).Val = FSharpOption<T>.Some(x);

				return null;
			}
		}

		/// <summary>
		/// Resolves the value to show: the entry's own value when it has one, else the first
		/// ancestor that sets it, else a fixed default.
		/// </summary>
		[Serializable]
		internal class OptionOrDefaultGetter<T> : FSharpFunc<FSharpOption<T>, T>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public EntryPropertyPanelModel @this;

			/// <summary>
			/// Reads one node's own setting as an option, for example MaterialOf; it is applied to
			/// ancestors only.
			/// </summary>
			public FSharpFunc<Node, FSharpOption<T>> getter;

			/// <summary>
			/// Fallback used when neither the entry nor any ancestor sets the property.
			/// </summary>
			public T defval;

			internal OptionOrDefaultGetter(EntryPropertyPanelModel @this, FSharpFunc<Node, FSharpOption<T>> getter, T defval)
			{
				this.@this = @this;
				this.getter = getter;
				this.defval = defval;
			}

			public override T Invoke(FSharpOption<T> _arg1)
			{
				// F# represents None as null, so a non-null option is Some and the entry's own
				// value wins, even over ancestors.
				if (_arg1 != null)
				{
					return _arg1.Value;
				}

				// TryPick stops at the first ancestor, in the order Ancestors yields them, for
				// which getter gives Some. Example: with parent None and grandparent Some 2.0, the
				// result is 2.0; with no ancestor set, the result is defval.
				return Operators.DefaultArg<T>(SeqModule.TryPick<Node, T>(getter, this.@this.src.Ancestors), defval);
			}
		}

		/// <summary>
		/// Drives the specified checkbox side: srcval is the entry's option, and actual is the
		/// value the panel currently shows.
		/// </summary>
		[Serializable]
		internal class SpecifiedToggle<T> : FSharpFunc<bool, Unit>
		{
			public IReactiveW<FSharpOption<T>> srcval;

			public IReactive<T> actual;

			internal SpecifiedToggle(IReactiveW<FSharpOption<T>> srcval, IReactive<T> actual)
			{
				this.srcval = srcval;
				this.actual = actual;
			}

			/// <summary>
			/// Turning "specified" on copies the currently shown value into the option, so the
			/// entry keeps what the panel already displayed (possibly inherited) instead of jumping
			/// to a new value; a Freezable (the material) is cloned, so later edits change this
			/// entry alone and not the ancestor it was inherited from. Turning it off stores None
			/// so the entry falls back to its ancestors again.
			/// </summary>
			public override Unit Invoke(bool x)
			{
				FSharpOption<T> val;

				if (x)
				{
					T shown = ((IRef<T>)actual).Val;
					System.Windows.Freezable freezable = shown as System.Windows.Freezable;
					// T is unconstrained, so the clone goes back through object to T;
					// Freezable.Clone yields an object of the same runtime type, so the cast
					// succeeds.
					val = FSharpOption<T>.Some(freezable != null ? (T)(object)freezable.Clone() : shown);
				}
				else
					val = null;

				((IRefW<FSharpOption<T>>)srcval).Val = val;

				return null;
			}
		}

		/// <summary>
		/// Read side of the specified flag: Some gives true and None gives false, where None is the
		/// null reference F# uses for it.
		/// </summary>
		[Serializable]
		internal class HasValue<T> : FSharpFunc<FSharpOption<T>, bool>
		{
			internal HasValue()
			{
			}

			public override bool Invoke(FSharpOption<T> option)
			{
				return option != null;
			}
		}
	}
}
