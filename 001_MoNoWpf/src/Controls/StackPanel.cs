/*
 * Panel that places its children one after another along its Orientation, which defaults to
 * Vertical. Each child is wrapped in a Slot that stores a position computed by UpdateLayout and
 * stretches across the other axis.
 */
namespace MoNo.Wpf.Controls
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using MoNo.Ctrl;

	public class StackPanel : Panel
	{
		/// <summary>
		/// Wrapper that links the owning panel as its parent and the content as its child, and
		/// returns whatever location the panel last assigned.
		/// </summary>
		public class Slot : ContentControlBase
		{
			public Slot(StackPanel owner, Control content)
			{
				_owner = owner;
				_content = content;
				Parent = owner;
				content.Parent = this;
			}

			public override Control Content
			{
				get { return _content; }
				// The content is fixed at construction, so assignments are ignored.
				set { }
			}

			private readonly StackPanel _owner;
			private readonly Control _content;

			/// <summary>
			/// A vertical stack stretches its slots horizontally, and a horizontal stack stretches
			/// them vertically.
			/// </summary>
			public override bool HorizontalStretch { get { return _owner.Orientation == Orientation.Vertical; } }
			public override bool VerticalStretch { get { return _owner.Orientation == Orientation.Horizontal; } }

			private double _x, _y;
			public override double X { get { return _x; } }
			public override double Y { get { return _y; } }

			public void SetLocation(double x, double y)
			{
				_x = x;
				_y = y;
			}

			/// <summary>
			/// Freezable cloning builds a new slot over the same owner and content.
			/// </summary>
			protected override Freezable CreateInstanceCore()
			{
				return new Slot(_owner, _content);
			}
		}

		public static readonly DependencyProperty OrientationProperty = PropertyHelper<StackPanel>.Register(o => o.Orientation, Orientation.Vertical);

		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>
		/// Offsets accumulate in slot order, and entries that are not Slot are skipped. For
		/// example, vertical heights of 20, 30 and 10 place the slots at y = 0, 20 and 50.
		/// </summary>
		protected override void UpdateLayout(IEnumerable<Control> slots)
		{
			if (Orientation == Orientation.Vertical)
			{
				var y = 0.0;
				foreach (var slot in slots.OfType<Slot>())
				{
					slot.SetLocation(0, y);
					y += slot.ActualHeight;
				}
			}
			else
			{
				var x = 0.0;
				foreach (var slot in slots.OfType<Slot>())
				{
					slot.SetLocation(x, 0);
					x += slot.ActualWidth;
				}
			}
		}

		protected override Control CreateSlot(Control child)
		{
			return new Slot(this, child);
		}

		protected override Freezable CreateInstanceCore()
		{
			return new StackPanel();
		}
	}
}
