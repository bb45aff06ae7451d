/*
 * Top-level element that links a GLViewport's view to a tree of controls. It subscribes to the
 * view's Windows Forms mouse events and wraps each one in a HandleMouseEventArgs for the view. It
 * then enters the inherited UIElement dispatch, which offsets coordinates by this element's margin
 * and hit-tests them against the camera's screen size. The handlers here pass the event on to
 * every child, and rendering draws the children in collection order.
 */
namespace MoNo.Wpf.Controls
{
	using System;
	using System.Windows;
	using MoNo.Graphics;

	[System.Windows.Markup.ContentProperty("Children")]
	public class RootContainer : UIElement
	{
		/// <summary>
		/// Handlers are removed from the old view before they are added to the new one, so
		/// replacing Viewport stops events from the previous view. The cast to IViewContext gives
		/// access to Events.
		/// </summary>
		public static readonly DependencyProperty ViewportProperty = PropertyHelper<RootContainer>.Register(o => o.Viewport, (self, e) =>
		{
			if (e.HasOldValue)
			{
				((IViewContext)e.OldValue.View).Events.MouseClick -= self.OnMouseClick;
				((IViewContext)e.OldValue.View).Events.MouseMove -= self.OnMouseMove;
				((IViewContext)e.OldValue.View).Events.MouseDown -= self.OnMouseDown;
				((IViewContext)e.OldValue.View).Events.MouseUp -= self.OnMouseUp;
				((IViewContext)e.OldValue.View).Events.MouseDoubleClick -= self.OnMouseDoubleClick;
				((IViewContext)e.OldValue.View).Events.SizeChanged -= self.OnSizeChanged;
			}
			if (e.HasNewValue)
			{
				((IViewContext)e.NewValue.View).Events.MouseClick += self.OnMouseClick;
				((IViewContext)e.NewValue.View).Events.MouseMove += self.OnMouseMove;
				((IViewContext)e.NewValue.View).Events.MouseDown += self.OnMouseDown;
				((IViewContext)e.NewValue.View).Events.MouseUp += self.OnMouseUp;
				((IViewContext)e.NewValue.View).Events.MouseDoubleClick += self.OnMouseDoubleClick;
				((IViewContext)e.NewValue.View).Events.SizeChanged += self.OnSizeChanged;
			}
		});
		/// <summary>
		/// Parent is set on each child only when the whole Children collection is assigned.
		/// Controls in the old collection get a null parent.
		/// </summary>
		public static readonly DependencyProperty ChildrenProperty = PropertyHelper<RootContainer>.Register(o => o.Children, (self, e) =>
		{
			if (e.HasOldValue)
				e.OldValue.ForEach(c => c.Parent = null);
			if (e.HasNewValue)
				e.NewValue.ForEach(c => c.Parent = self);
		});

		public GLViewport Viewport
		{
			get { return (GLViewport)GetValue(ViewportProperty); }
			set { SetValue(ViewportProperty, value); }
		}

		public ControlCollection Children
		{
			get { return (ControlCollection)GetValue(ChildrenProperty); }
			set { SetValue(ChildrenProperty, value); }
		}

		/// <summary>
		/// Size is read from the camera's screen size, so Viewport must be set before any hit test
		/// or size query.
		/// </summary>
		public override double ActualHeight { get { return Viewport.View.Camera.ScreenSize.Y; } }
		public override double ActualWidth { get { return Viewport.View.Camera.ScreenSize.X; } }

		protected override Freezable CreateInstanceCore()
		{
			return new RootContainer();
		}

		protected override void RenderControl(ISceneContext sc)
		{
			Children.ForEach(ui => ui.Draw(sc));
		}

		protected override void OnMouseExit()
		{
			Children.ForEach(c => c.IsMouseOver = false);
		}

		protected override void MouseMoveHandler(IView sender, Ctrl.HandleMouseEventArgs e)
		{
			Children.ForEach(c => c.OnMouseMove(sender, e));
		}

		protected override void MouseDownHandler(IView sender, Ctrl.HandleMouseEventArgs e)
		{
			Children.ForEach(c => c.OnMouseDown(sender, e));
		}

		protected override void MouseUpHandler(IView sender, Ctrl.HandleMouseEventArgs e)
		{
			Children.ForEach(c => c.OnMouseUp(sender, e));
		}

		protected override void MouseClickHandler(IView sender, Ctrl.HandleMouseEventArgs e)
		{
			Children.ForEach(c => c.OnMouseClick(sender, e));
		}

		protected override void MouseDoubleClickHandler(IView sender, Ctrl.HandleMouseEventArgs e)
		{
			Children.ForEach(c => c.OnMouseDoubleClick(sender, e));
		}

		/// <summary>
		/// Wraps the Windows Forms arguments with Viewport.View and calls the base entry point,
		/// which localizes and hit-tests the event before MouseMoveHandler forwards it to the
		/// children. The other four mouse handlers follow the same path.
		/// </summary>
		private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove(Viewport.View, new Ctrl.HandleMouseEventArgs(Viewport.View, e));
		}

		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(Viewport.View, new Ctrl.HandleMouseEventArgs(Viewport.View, e));
		}

		private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp(Viewport.View, new Ctrl.HandleMouseEventArgs(Viewport.View, e));
		}

		private void OnMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseClick(Viewport.View, new Ctrl.HandleMouseEventArgs(Viewport.View, e));
		}

		private void OnMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDoubleClick(Viewport.View, new Ctrl.HandleMouseEventArgs(Viewport.View, e));
		}

		private void OnSizeChanged(object sender, EventArgs e)
		{
		}
	}
}
