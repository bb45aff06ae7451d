/*
 * Base for scene-drawn controls. Each one sits at an offset (its margin by default), draws by
 * pushing that translation and calling RenderControl, and gets mouse input through internal On*
 * methods that take parent-space coordinates. Each entry point localizes the coordinates, checks
 * them against ActualWidth and ActualHeight, then raises the preview event, the overridable
 * handler and the public event in that order. Each step is skipped once Handled is set. Only mouse
 * move updates hover state, and losing hover runs OnMouseExit.
 */
namespace MoNo.Wpf.Controls
{
	using System;
	using System.Windows;
	using MoNo.Ctrl;
	using MoNo.Graphics;

	public abstract class UIElement : Freezable, IScene
	{
		public static readonly DependencyProperty MarginProperty = PropertyHelper<UIElement>.Register(o => o.Margin);

		public Thickness Margin
		{
			get { return (Thickness)GetValue(MarginProperty); }
			set { SetValue(MarginProperty, value); }
		}

		public virtual bool VerticalStretch { get { return true; } }
		public virtual bool HorizontalStretch { get { return true; } }
		public virtual double X { get { return Margin.Left; } }
		public virtual double Y { get { return Margin.Top; } }

		public abstract double ActualHeight { get; }
		public abstract double ActualWidth { get; }

		/// <summary>
		/// The pushed scope removes the translation on dispose. Because child Draw calls happen
		/// inside RenderControl, their offsets add up and stay relative to the parent.
		/// </summary>
		public void Draw(ISceneContext sc)
		{
			using (var scope = sc.Push())
			{
				scope.MultMatrix(new CodSys3d(new Point3d(X, Y, 0)));
				RenderControl(sc);
			}
		}

		protected abstract void RenderControl(ISceneContext sc);

		public event EventHandler<HandleMouseEventArgs> MouseMovePreview;
		public event EventHandler<HandleMouseEventArgs> MouseDownPreview;
		public event EventHandler<HandleMouseEventArgs> MouseUpPreview;
		public event EventHandler<HandleMouseEventArgs> MouseClickPreview;
		public event EventHandler<HandleMouseEventArgs> MouseDoubleClickPreview;

		public event EventHandler<HandleMouseEventArgs> MouseMove;
		public event EventHandler<HandleMouseEventArgs> MouseDown;
		public event EventHandler<HandleMouseEventArgs> MouseUp;
		public event EventHandler<HandleMouseEventArgs> MouseClick;
		public event EventHandler<HandleMouseEventArgs> MouseDoubleClick;

		public event EventHandler IsMouseOverChanged;

		protected virtual void MouseMoveHandler(IView sender, HandleMouseEventArgs e) { }
		protected virtual void MouseDownHandler(IView sender, HandleMouseEventArgs e) { }
		protected virtual void MouseUpHandler(IView sender, HandleMouseEventArgs e) { }
		protected virtual void MouseClickHandler(IView sender, HandleMouseEventArgs e) { }
		protected virtual void MouseDoubleClickHandler(IView sender, HandleMouseEventArgs e) { }

		/// <summary>
		/// Returns new arguments with coordinates shifted by the offset and the incoming Handled
		/// flag carried over. For example, (120, 45) with an offset of (100, 20) becomes (20, 25).
		/// </summary>
		protected static HandleMouseEventArgs Localize(HandleMouseEventArgs e, int x0, int y0)
		{
			return new HandleMouseEventArgs(e.View,
				new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, e.X - x0, e.Y - y0, e.Delta))
			{
				Handled = e.Handled
			};
		}

		private HandleMouseEventArgs Localize(HandleMouseEventArgs e)
		{
			// The offsets are cast to int, so fractional parts are dropped, for example 10.7
			// becomes 10.
			return Localize(e, (int)X, (int)Y);
		}

		private bool _mouseOver;
		internal virtual bool IsMouseOver
		{
			get { return _mouseOver; }
			set
			{
				// Only a real change has any effect. When the flag turns false, OnMouseExit runs
				// before IsMouseOverChanged fires.
				if (_mouseOver != value)
				{
					_mouseOver = value;
					if (!value)
						OnMouseExit();
					IsMouseOverChanged.Fire(this);
				}
			}
		}

		protected virtual void OnMouseExit()
		{
		}

		internal void OnMouseMove(IView sender, HandleMouseEventArgs e)
		{
			e = Localize(e);
			// The bounds are strict, so a point exactly on the left or top edge, or at the width
			// or height, counts as outside. With a width of 50, integer x values 1 to 49 hit.
			if (0 < e.X && 0 < e.Y && e.X < ActualWidth && e.Y < ActualHeight)
			{
				// Hover is set before dispatch, so handlers already see the element as hovered.
				IsMouseOver = true;
				if (!e.Handled) MouseMovePreview.Fire(sender, e);
				if (!e.Handled) MouseMoveHandler(sender, e);
				if (!e.Handled) MouseMove.Fire(sender, e);
			}
			else
			{
				// A point outside clears hover. For a panel, this clears its slots' hover through
				// OnMouseExit.
				IsMouseOver = false;
			}
		}

		internal void OnMouseDown(IView sender, HandleMouseEventArgs e)
		{
			e = Localize(e);
			if (0 < e.X && 0 < e.Y && e.X < ActualWidth && e.Y < ActualHeight)
			{
				// Down, up and click events do not touch hover state. Only their bounds check and
				// the three-step dispatch apply.
				if (!e.Handled) MouseDownPreview.Fire(sender, e);
				if (!e.Handled) MouseDownHandler(sender, e);
				if (!e.Handled) MouseDown.Fire(sender, e);
			}
		}

		internal void OnMouseUp(IView sender, HandleMouseEventArgs e)
		{
			e = Localize(e);
			if (0 < e.X && 0 < e.Y && e.X < ActualWidth && e.Y < ActualHeight)
			{
				if (!e.Handled) MouseUpPreview.Fire(sender, e);
				if (!e.Handled) MouseUpHandler(sender, e);
				if (!e.Handled) MouseUp.Fire(sender, e);
			}
		}

		internal void OnMouseClick(IView sender, HandleMouseEventArgs e)
		{
			e = Localize(e);
			if (0 < e.X && 0 < e.Y && e.X < ActualWidth && e.Y < ActualHeight)
			{
				if (!e.Handled) MouseClickPreview.Fire(sender, e);
				if (!e.Handled) MouseClickHandler(sender, e);
				if (!e.Handled) MouseClick.Fire(sender, e);
			}
		}

		internal void OnMouseDoubleClick(IView sender, HandleMouseEventArgs e)
		{
			e = Localize(e);
			if (0 < e.X && 0 < e.Y && e.X < ActualWidth && e.Y < ActualHeight)
			{
				if (!e.Handled) MouseDoubleClickPreview.Fire(sender, e);
				if (!e.Handled) MouseDoubleClickHandler(sender, e);
				if (!e.Handled) MouseDoubleClick.Fire(sender, e);
			}
		}
	}
}
