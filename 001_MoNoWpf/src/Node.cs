/*
 * Node is an abstract scene element whose render state (colour, materials, transform, polygon
 * style, point and line settings) is held as nullable dependency properties that are applied only
 * when set. Its child entries come either from direct content or from an EntriesSource collection,
 * which is mirrored into Entries, kept in sync through change notifications and passed through an
 * optional EntryTemplate. Draw pushes a scope on the scene context, applies the set properties and
 * decorations, lets a subclass draw through DrawLocal, then draws the entries. BoundingSphere
 * starts as Sphere3d.Null and changes only when Build is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using MoNo.Core;
using MoNo.Core.NullableExtensions;
using MoNo.CSharpUtils;
using MoNo.Graphics;
using MoNo.Wpf.Extensions;

namespace MoNo.Wpf
{
	/// <summary>
	/// Child content written inside the element in XAML goes into Entries.
	/// </summary>
	[ContentProperty("Entries")]
	public abstract class Node : FreezableEx, IScene, IBoundary3d
	{
		/// <summary>
		/// Undo/redo on Entries is on only while no source is set. The old source's entries are
		/// cleared and its handler detached, then the new source is subscribed and Entries rebuilt
		/// from it; setting null just clears.
		/// </summary>
		public static readonly DependencyProperty EntriesSourceProperty =
			PropertyHelper<Node>.Register(o => o.EntriesSource,
				(self, e) => {
					self.Entries.EnableUndoRedo = e.NewValue == null;

					if (e.OldValue != null) {
						self.Entries.Clear();

						if (e.OldValue is INotifyCollectionChanged)
							((INotifyCollectionChanged)e.OldValue).CollectionChanged -= self.EntriesSourceChanged;
					}

				if (e.NewValue != null) {
					if (e.NewValue is INotifyCollectionChanged)
						((INotifyCollectionChanged)e.NewValue).CollectionChanged += self.EntriesSourceChanged;

					self.ResetEntriesBySource();
				}
			});

		/// <summary>
		/// A new template is applied to every existing entry; clearing the template leaves entries
		/// as they already are.
		/// </summary>
		public static readonly DependencyProperty EntryTemplateProperty =
			PropertyHelper<Node>.Register(o => o.EntryTemplate,
				(self, e) => {
					if (e.NewValue != null)
						foreach (var entry in self.Entries)
							e.NewValue.ApplyTemplate(entry);
				});

		public static readonly DependencyProperty IsEnabledProperty =
			PropertyHelper<Node>.Register(o => o.IsEnabled, true);

		public static readonly DependencyProperty IsVisibleProperty =
			PropertyHelper<Node>.Register(o => o.IsVisible, true);

		/// <summary>
		/// These render properties have no default; the setters clear the value on null, and Draw
		/// applies each one only when ReadValue yields a value.
		/// </summary>
		public static readonly DependencyProperty ColorProperty =
			PropertyHelper<Node>.Register(o => o.Color);

		public static readonly DependencyProperty MaterialProperty =
			PropertyHelper<Node>.Register(o => o.Material);

		public static readonly DependencyProperty FrontMaterialProperty =
			PropertyHelper<Node>.Register(o => o.FrontMaterial);

		public static readonly DependencyProperty BackMaterialProperty =
			PropertyHelper<Node>.Register(o => o.BackMaterial);

		public static readonly DependencyProperty ColorMaterialProperty =
			PropertyHelper<Node>.Register(o => o.ColorMaterial);

		public static readonly DependencyProperty TransformProperty =
			PropertyHelper<Node>.Register(o => o.Transform);

		public static readonly DependencyProperty PolygonStyleProperty =
			PropertyHelper<Node>.Register(o => o.PolygonStyle);

		public static readonly DependencyProperty PointSizeProperty =
			PropertyHelper<Node>.Register(o => o.PointSize);

		public static readonly DependencyProperty LineWidthProperty =
			PropertyHelper<Node>.Register(o => o.LineWidth);

		public static readonly DependencyProperty LineStippleProperty =
			PropertyHelper<Node>.Register(o => o.LineStipple);

		/// <summary>
		/// The keys stay private so only this class can set Entries and Decorations; the
		/// constructor assigns both once.
		/// </summary>
		private static readonly DependencyPropertyKey EntriesPropertyKey =
			PropertyHelper<Node>.RegisterReadOnly<EntryCollection>("Entries");
		public static readonly DependencyProperty EntriesProperty = EntriesPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey DecorationsPropertyKey =
			PropertyHelper<Node>.RegisterReadOnly<DecorationCollection>("Decorations");
		public static readonly DependencyProperty DecorationsProperty = DecorationsPropertyKey.DependencyProperty;


		public bool IsEnabled {
			get { return (bool)GetValue(IsEnabledProperty); }
			set { SetValue(IsEnabledProperty, value); }
		}
		public bool IsVisible {
			get { return (bool)GetValue(IsVisibleProperty); }
			set { SetValue(IsVisibleProperty, value); }
		}

		public IEnumerable EntriesSource {
			get { return (IEnumerable)GetValue(EntriesSourceProperty); }
			set { SetOrClearValue(EntriesSourceProperty, value); }
		}

		public IEntryTemplate EntryTemplate {
			get { return (IEntryTemplate)GetValue(EntryTemplateProperty); }
			set { SetValue(EntryTemplateProperty, value); }
		}

		public Color? Color {
			get { return (Color?)GetValue(ColorProperty); }
			set { SetOrClearValue(ColorProperty, value); }
		}
		public Material Material {
			get { return (Material)GetValue(MaterialProperty); }
			set { SetOrClearValue(MaterialProperty, value); }
		}
		public Material FrontMaterial {
			get { return (Material)GetValue(FrontMaterialProperty); }
			set { SetOrClearValue(FrontMaterialProperty, value); }
		}
		public Material BackMaterial {
			get { return (Material)GetValue(BackMaterialProperty); }
			set { SetOrClearValue(BackMaterialProperty, value); }
		}
		public bool? ColorMaterial {
			get { return (bool?)GetValue(ColorMaterialProperty); }
			set { SetOrClearValue(ColorMaterialProperty, value); }
		}
		public ITransform3d Transform {
			get { return (ITransform3d)GetValue(TransformProperty); }
			set { SetOrClearValue(TransformProperty, value); }
		}
		public PolygonStyles? PolygonStyle {
			get { return (PolygonStyles?)GetValue(PolygonStyleProperty); }
			set { SetOrClearValue(PolygonStyleProperty, value); }
		}
		public float? PointSize {
			get { return (float?)GetValue(PointSizeProperty); }
			set { SetOrClearValue(PointSizeProperty, value); }
		}
		public float? LineWidth {
			get { return (float?)GetValue(LineWidthProperty); }
			set { SetOrClearValue(LineWidthProperty, value); }
		}
		public LineStipple? LineStipple {
			get { return (LineStipple?)GetValue(LineStippleProperty); }
			set { SetOrClearValue(LineStippleProperty, value); }
		}
		
		public EntryCollection Entries {
			get { return (EntryCollection)GetValue(EntriesProperty); }
		}
		public DecorationCollection Decorations {
			get { return (DecorationCollection)GetValue(DecorationsProperty); }
		}


		/// <summary>
		/// Each node gets its own pair of collections, and EntryCollection receives this node.
		/// </summary>
		public Node()
		{
			SetValue(EntriesPropertyKey, new EntryCollection(this));
			SetValue(DecorationsPropertyKey, new DecorationCollection());
			BoundingSphere = Sphere3d.Null;
		}

		/// <summary>
		/// Null clears the local value instead of storing null, so the property returns to its
		/// registered default.
		/// </summary>
		private void SetOrClearValue(DependencyProperty dp, object value)
		{
			if (value == null)
				ClearValue(dp);
			else
				SetValue(dp, value);
		}

		/// <summary>
		/// Turns each source change into the matching edit on Entries. A starting index of -1 means
		/// the source gave no position, so entries are found by comparing their Object instead.
		/// </summary>
		private void EntriesSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action) {
				case NotifyCollectionChangedAction.Add:
					{
						// Without an index, new items are appended; with one, they are inserted
						// one after another, e.g. two items at index 3 land at 3 and 4.
						if (e.NewStartingIndex == -1) foreach (var item in e.NewItems)
								Entries.Add(CreateEntry(item));
						else
							for (var i = 0; i < e.NewItems.Count; i++)
								Entries.Insert(e.NewStartingIndex + i, CreateEntry(e.NewItems[i]));
						return;
					}
				case NotifyCollectionChangedAction.Replace:
					{
						if (e.NewStartingIndex == -1 || e.OldStartingIndex == -1)
						{
							// An entry is built from each old item only to compare its Object; the
							// first matching entry is replaced, and an item with no match is
							// skipped.
							for (var i = 0; i < e.OldItems.Count; i++)
							{
								var entry = CreateEntry(e.OldItems[i]);
								Enumerable.Range(0, Entries.Count).Where(k => ReferenceEquals(Entries[k], entry) || Entries[k].Object == entry.Object).TryHead().Do(k => Entries[k] = CreateEntry(e.NewItems[i]));
							}
						}
						else
						{
							// With positions known, the new items overwrite entries starting at
							// OldStartingIndex.
							for (var i = 0; i < e.NewItems.Count; i++)
								Entries[e.OldStartingIndex + i] = CreateEntry(e.NewItems[i]);
						}
						return;
					}
				case NotifyCollectionChangedAction.Remove:
					{
						if (e.OldStartingIndex == -1)
						{
							foreach (var item in e.OldItems)
							{
								var entry = CreateEntry(item);
								Enumerable.Range(0, Entries.Count).Where(k => ReferenceEquals(Entries[k], entry) || Entries[k].Object == entry.Object).TryHead().Do(k => Entries.RemoveAt(k));
							}
						}
						else
						{
							// Removes from the highest index down so lower indices stay valid,
							// e.g. three items at 5 remove 7, then 6, then 5.
							for (var i = e.OldItems.Count - 1; i >= 0; i--)
								Entries.RemoveAt(e.OldStartingIndex + i);
						}
						break;
					}
				// Move and Reset rebuild every entry from the source.
				default: ResetEntriesBySource(); break;
			}
		}
		/// <summary>
		/// Each rebuilt entry goes through CreateEntry, so the current template is applied again.
		/// </summary>
		private void ResetEntriesBySource()
		{
			Entries.Clear();

			if (EntriesSource != null)
				foreach (var obj in EntriesSource)
					Entries.Add(CreateEntry(obj));
		}

		private Entry CreateEntry(object obj)
		{
			// An Entry is used as it is, an IEntrySource is converted by the overload below, and
			// any other object is wrapped in a new Entry; the template is then applied to
			// whichever results.
			var v = obj as Entry ?? (obj as IEntrySource).MapOr(CreateEntry, new Entry { Object = obj }) ;

			if (EntryTemplate != null)
				EntryTemplate.ApplyTemplate(v);

			return v;
		}
		/// <summary>
		/// Copies the source's object and its nested EntriesSource, then lets the source set the
		/// rest through ApplyTo.
		/// </summary>
		private Entry CreateEntry(IEntrySource src)
		{
			var entry = new Entry(src.Object) { EntriesSource = src.EntriesSource };
			src.ApplyTo(entry);
			return entry;
		}
				   
		/// <summary>
		/// A disabled or hidden node draws nothing, and neither do its entries. Everything set on
		/// the scope is tied to the using block.
		/// </summary>
		public virtual void Draw(ISceneContext sc)
		{
			if (!IsEnabled) return;
			if (!IsVisible) return;

			using (var scope = sc.Push())
			{
				this.ReadValue<bool>(ColorMaterialProperty).Do(value => scope.ColorMaterial = value);
				this.ReadValue<Color>(ColorProperty).Do(value => scope.Color = value.ToDrawingColor());
				this.ReadValue<Material>(MaterialProperty).Do(value => scope.SetMaterial(value.ToGLMaterial()));
				this.ReadValue<Material>(FrontMaterialProperty).Do(value => scope.FrontMaterial = value.ToGLMaterial());
				this.ReadValue<Material>(BackMaterialProperty).Do(value => scope.BackMaterial = value.ToGLMaterial());

				// The transform's matrix is transposed before it is multiplied into the scope.
				this.ReadValue<ITransform3d>(TransformProperty).Do(value => scope.MultMatrix(value.ToMatrix().Transpose()));
				this.ReadValue<PolygonStyles>(PolygonStyleProperty).Do(value => scope.EnableDecoration(new PolygonStyle(value)));
				this.ReadValue<float>(PointSizeProperty).Do(value => scope.PointSize = value);
				this.ReadValue<float>(LineWidthProperty).Do(value => scope.LineWidth = value);
				this.ReadValue<LineStipple>(LineStippleProperty).Do(value => scope.LineStipple = value);

				// Decorations are enabled after the property-based state. DrawLocal then draws
				// this node's own content, and the entries draw last, still inside the pushed
				// scope.
				foreach (var d in Decorations) scope.EnableDecoration(d);

				DrawLocal(scope);

				foreach (var e in Entries) e.Draw(sc);
			}
		}

		/// <summary>
		/// Empty by default; subclasses draw their own content here.
		/// </summary>
		protected virtual void DrawLocal(IScope scope) { }

		/// <summary>
		/// Moves only the centre of the local sphere by Transform and keeps its radius. It must run
		/// again after entries or Transform change for BoundingSphere and BoundingBox to be
		/// current.
		/// </summary>
		public void Build()
		{
			var sphere = GetBoundingSphere();
			if (Transform != null)
				sphere.Center = Transform.Apply(sphere.Center);
			BoundingSphere = sphere;
		}

		/// <summary>
		/// By default the sphere that encloses the entries; subclasses with their own geometry
		/// override it.
		/// </summary>
		protected virtual Sphere3d GetBoundingSphere() { return Entries.BoundingSphere; }

		/// <summary>
		/// A disabled node reports an empty sequence instead of the base sources.
		/// </summary>
		public override IEnumerable<IBreath> Sources {
			get { return IsEnabled ? base.Sources : new IBreath[] {}; }
		}

		#region IBoundary3d member
		/// <summary>
		/// Derived from the bounding sphere, so it is only as current as the last Build.
		/// </summary>
		public Box3d BoundingBox {
			get { return BoundingSphere.BoundingBox; }
		}

		public Sphere3d BoundingSphere{ get; private set; }
		#endregion
	}
}
