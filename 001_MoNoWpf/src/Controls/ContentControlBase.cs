namespace MoNo.Wpf.Controls
{
	using MoNo.Ctrl;
	using MoNo.Graphics;

	/// <summary>
	/// A widget with one child: it draws the child and passes mouse events on to it, and without
	/// its own size it is as large as the child with the child's margins.
	/// </summary>
	public abstract class ContentControlBase : Control
	{
		public abstract Control Content { get; set; }

		internal override double BottomUpWidth
		{
			get { return Content == null ? 0 : Content.Margin.Left + (Content.Width ?? Content.BottomUpWidth) + Content.Margin.Right; }
		}

		internal override double BottomUpHeight
		{
			get { return Content == null ? 0 : Content.Margin.Top + (Content.Height ?? Content.BottomUpHeight) + Content.Margin.Bottom; }
		}

		protected override void RenderControl(ISceneContext sc)
		{
			if (Content != null) Content.Draw(sc);
		}

		protected override void OnMouseExit()
		{
			if (Content != null) Content.IsMouseOver = false;
		}

		protected override void MouseMoveHandler(IView sender, HandleMouseEventArgs e)
		{
			if (Content != null) Content.OnMouseMove(sender, e);
		}

		protected override void MouseDownHandler(IView sender, HandleMouseEventArgs e)
		{
			if (Content != null) Content.OnMouseDown(sender, e);
		}

		protected override void MouseUpHandler(IView sender, HandleMouseEventArgs e)
		{
			if (Content != null) Content.OnMouseUp(sender, e);
		}

		protected override void MouseClickHandler(IView sender, HandleMouseEventArgs e)
		{
			if (Content != null) Content.OnMouseClick(sender, e);
		}

		protected override void MouseDoubleClickHandler(IView sender, HandleMouseEventArgs e)
		{
			if (Content != null) Content.OnMouseDoubleClick(sender, e);
		}
	}
}
