using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MoNo.Wpf.Adorners
{
	/// <summary>
	/// Shows the dragged data, drawn with the item template, under the mouse while it is dragged
	/// over the owner. The offset keeps the point where the item was grabbed under the mouse.
	/// </summary>
	public class DragContentAdorner : Adorner
	{
		private readonly ContentPresenter _presenter;
		private readonly AdornerLayer _layer;
		private readonly Point _offset;
		private Point _position;

		public DragContentAdorner(UIElement owner, object data, DataTemplate template, Point offset)
			: base(owner)
		{
			_offset = offset;
			_presenter = new ContentPresenter { Content = data, ContentTemplate = template, Opacity = 0.7 };
			IsHitTestVisible = false;
			AddVisualChild(_presenter);
			_layer = AdornerLayer.GetAdornerLayer(owner);
			if (_layer != null) _layer.Add(this);
		}

		public void SetScreenPosition(Point screenPosition)
		{
			_position = AdornedElement.PointFromScreen(screenPosition) - (Vector)_offset;
			if (_layer != null) _layer.Update(AdornedElement);
		}

		public void Detach()
		{
			if (_layer != null) _layer.Remove(this);
		}

		protected override int VisualChildrenCount { get { return 1; } }

		protected override Visual GetVisualChild(int index) { return _presenter; }

		protected override Size MeasureOverride(Size constraint)
		{
			_presenter.Measure(constraint);
			return _presenter.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			_presenter.Arrange(new Rect(finalSize));
			return finalSize;
		}

		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			var group = new GeneralTransformGroup();
			group.Children.Add(base.GetDesiredTransform(transform));
			group.Children.Add(new TranslateTransform(_position.X, _position.Y));
			return group;
		}
	}
}
