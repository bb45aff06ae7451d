using System.Collections.Generic;
using MoNo.CSharpUtils;
using MoNo.Graphics;

namespace MoNo.Wpf.Sub
{
	/// <summary>
	/// Picks entries through one selection colour map per view. A view's map is drawn on its first
	/// pick and kept until that view paints again or changes size.
	/// </summary>
	internal class SelectionColorMaps
	{
		private readonly Dictionary<IView, SelectionColorMap> _maps = new Dictionary<IView, SelectionColorMap>();

		public SelectionColorMaps(IViewContext viewcon)
		{
			viewcon.Events.Paint += (sender, e) => Reset(sender);
			viewcon.Events.SizeChanged += (sender, e) => Reset(sender);
		}

		private void Reset(object view)
		{
			var v = view as IView;
			if (v != null) _maps.Remove(v);
		}

		private SelectionColorMap GetMap(IView view)
		{
			SelectionColorMap map;
			if (!_maps.TryGetValue(view, out map))
			{
				map = view.DrawSelectionColorMapToBackBuffer();
				_maps[view] = map;
			}
			return map;
		}

		/// <summary>
		/// The top entry within the picking aperture around pt, or null.
		/// </summary>
		public Entry PickAt(IView view, Point2i pt)
		{
			return GetMap(view).PickAt<Entry>(pt).GetOr(null);
		}

		public Entry[] PickRect(IView view, Box2i rect)
		{
			return GetMap(view).PickRect<Entry>(rect);
		}
	}
}
