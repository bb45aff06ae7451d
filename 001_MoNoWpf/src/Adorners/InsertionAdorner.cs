using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MoNo.Wpf.Adorners
{
	/// <summary>
	/// Marks where a drop inserts: a line along the top edge of the item container, or along its
	/// bottom edge when the drop goes after it.
	/// </summary>
	public class InsertionAdorner : Adorner
	{
		private static readonly Pen _pen = new Pen(Brushes.Gray, 2);
		private readonly bool _insertAfter;
		private readonly AdornerLayer _layer;

		public InsertionAdorner(FrameworkElement itemContainer, bool insertAfter)
			: base(itemContainer)
		{
			_insertAfter = insertAfter;
			IsHitTestVisible = false;
			_layer = AdornerLayer.GetAdornerLayer(itemContainer);
			if (_layer != null) _layer.Add(this);
		}

		public void Detach()
		{
			if (_layer != null) _layer.Remove(this);
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			var size = AdornedElement.RenderSize;
			var y = _insertAfter ? size.Height : 0;
			drawingContext.DrawLine(_pen, new Point(0, y), new Point(size.Width, y));
		}
	}
}
