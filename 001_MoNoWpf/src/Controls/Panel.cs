/*
 * Abstract base for composite controls that wrap each child in a slot control built by the
 * subclass's CreateSlot. It keeps the slot list index-aligned with the Content collection through
 * collection-change notifications. Each input, size and render entry point first calls
 * UpdateLayout so that slot positions are current, then works over the slots in list order.
 * Subclasses decide how a slot is built and where it sits. This base reports size, passes on mouse
 * events and draws.
 */
namespace MoNo.Wpf.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows;
	using MoNo.Ctrl;
	using MoNo.Graphics;

	[System.Windows.Markup.ContentProperty("Content")]
	public abstract class Panel : Control
	{
		/// <summary>
		/// When Content is replaced, the old collection is detached from the listener and every
		/// slot is dropped. The new collection is then attached and gets one slot per child, in
		/// collection order.
		/// </summary>
		public static readonly DependencyProperty ContentProperty = PropertyHelper<Panel>.Register(o => o.Content, (self, e) =>
		{
			if (e.OldValue != e.NewValue)
			{
				if (e.HasOldValue)
				{
					self._listening.Source = null;
					self._slots.Clear();
				}
				if (e.HasNewValue)
				{
					self._listening.Source = e.NewValue;
					self._slots.AddRange(e.NewValue.Select(c => self.CreateSlot(c)));
				}
			}
		});

		private readonly CollectionChangedListening _listening;

		/// <summary>
		/// Builds a handler that replays each collection change onto targets at the same indices.
		/// New items pass through converter, and removed or replaced targets are disposed when they
		/// implement IDisposable.
		/// </summary>
		private static NotifyCollectionChangedEventHandler MakeSynchronizer<TSource, TTarget>(List<TTarget> targets, Func<TSource, TTarget> converter)
		{
			return (sender, e) =>
			{
				switch (e.Action)
				{
					case NotifyCollectionChangedAction.Add:
						for (var i = 0; i < e.NewItems.Count; i++)
							targets.Insert(e.NewStartingIndex + i, converter((TSource)e.NewItems[i]));
						break;
					case NotifyCollectionChangedAction.Remove:
						// Removal runs from the last index down, so earlier indices do not shift
						// mid-loop. For example, removing two items at index 3 removes index 4
						// first, then index 3.
						for (var i = e.OldItems.Count - 1; i >= 0; i--)
						{
							CoreUT.As<IDisposable>(targets[e.OldStartingIndex + i], x => x.Dispose());
							targets.RemoveAt(e.OldStartingIndex + i);
						}
						break;
					case NotifyCollectionChangedAction.Replace:
						for (var i = 0; i < e.NewItems.Count; i++)
						{
							CoreUT.As<IDisposable>(targets[e.NewStartingIndex + i], x => x.Dispose());
							targets[e.NewStartingIndex + i] = converter((TSource)e.NewItems[i]);
						}
						break;
					case NotifyCollectionChangedAction.Move:
						// A move copies the old range, removes it, and reinserts it at
						// NewStartingIndex.
						var moved = targets.GetRange(e.OldStartingIndex, e.OldItems.Count);
						targets.RemoveRange(e.OldStartingIndex, e.OldItems.Count);
						targets.InsertRange(e.NewStartingIndex, moved);
						break;
					// Reset disposes and clears every target, then rebuilds from sender, which
					// must be enumerable as TSource.
					case NotifyCollectionChangedAction.Reset:
						targets.OfType<IDisposable>().ForEach(item => item.Dispose());
						targets.Clear();
						((IEnumerable<TSource>)sender).ForEach(item => targets.Add(converter(item)));
						break;
				}
			};
		}

		private readonly List<Control> _slots = new List<Control>();

		public Panel()
		{
			// The converter calls the virtual CreateSlot, so the subclass decides how each added
			// child is wrapped.
			_listening = new CollectionChangedListening(MakeSynchronizer<Control, Control>(_slots, c => CreateSlot(c)));
		}

		public ControlCollection Content
		{
			get { return (ControlCollection)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		protected abstract Control CreateSlot(Control child);
		protected abstract void UpdateLayout(IEnumerable<Control> slots);

		/// <summary>
		/// Width is the extent of the union of every slot's [X, X + width] range. The width comes
		/// from the explicit Width, or from BottomUpWidth when Width is null. For example, slots
		/// spanning 0..40 and 40..100 give 100.
		/// </summary>
		internal override double BottomUpWidth
		{
			get
			{
				UpdateLayout(_slots);
				return _slots
					.Select(slot => new Range(slot.X, slot.X + (slot.Width ?? slot.BottomUpWidth)))
					.Aggregate(Range.Null, (acc, item) => acc | item)
					.Width;
			}
		}

		/// <summary>
		/// The vertical extent is built the same way from Y and height. Range is one-dimensional,
		/// so its Width property holds the height.
		/// </summary>
		internal override double BottomUpHeight
		{
			get
			{
				UpdateLayout(_slots);
				return _slots
					.Select(slot => new Range(slot.Y, slot.Y + (slot.Height ?? slot.BottomUpHeight)))
					.Aggregate(Range.Null, (acc, item) => acc | item)
					.Width;
			}
		}

		/// <summary>
		/// Setting each slot's flag to false runs that slot's own OnMouseExit, so leaving the panel
		/// clears hover state down the tree.
		/// </summary>
		protected override void OnMouseExit()
		{
			_slots.ForEach(slot => slot.IsMouseOver = false);
		}

		protected override void MouseMoveHandler(IView sender, HandleMouseEventArgs e)
		{
			UpdateLayout(_slots);
			_slots.ForEach(slot => slot.OnMouseMove(sender, e));
		}

		protected override void MouseDownHandler(IView sender, HandleMouseEventArgs e)
		{
			UpdateLayout(_slots);
			_slots.ForEach(slot => slot.OnMouseDown(sender, e));
		}

		protected override void MouseUpHandler(IView sender, HandleMouseEventArgs e)
		{
			UpdateLayout(_slots);
			_slots.ForEach(slot => slot.OnMouseUp(sender, e));
		}

		protected override void MouseClickHandler(IView sender, HandleMouseEventArgs e)
		{
			UpdateLayout(_slots);
			_slots.ForEach(slot => slot.OnMouseClick(sender, e));
		}

		protected override void MouseDoubleClickHandler(IView sender, HandleMouseEventArgs e)
		{
			UpdateLayout(_slots);
			_slots.ForEach(slot => slot.OnMouseDoubleClick(sender, e));
		}

		protected override void RenderControl(ISceneContext sc)
		{
			UpdateLayout(_slots);
			_slots.ForEach(slot => slot.Draw(sc));
		}
	}
}
