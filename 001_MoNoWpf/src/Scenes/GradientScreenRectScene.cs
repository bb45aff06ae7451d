/*
 * Fills the whole screen with one four-vertex quad whose colours come from the StartColor and
 * EndColor dependency properties (light gray and dark gray by default). Both colours are converted
 * to float colours once per Draw, outside the drawing callback. Orientation picks which pair of
 * vertices gets each colour: Vertical splits them along y, and any other value splits them along
 * x.
 */
using MoNo.Graphics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MoNo.Wpf.Scenes
{
	public class GradientScreenRectScene : FreezableEx, IScene
	{
		public static readonly DependencyProperty OrientationProperty = PropertyHelper<GradientScreenRectScene>.Register("Orientation", Orientation.Vertical);
		public static readonly DependencyProperty StartColorProperty = PropertyHelper<GradientScreenRectScene>.Register("StartColor", Colors.LightGray);
		public static readonly DependencyProperty EndColorProperty = PropertyHelper<GradientScreenRectScene>.Register("EndColor", Colors.DarkGray);

		protected override Freezable CreateInstanceCore()
		{
			return new GradientScreenRectScene();
		}

		public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
		public Color StartColor { get { return (Color)GetValue(StartColorProperty); } set { SetValue(StartColorProperty, value); } }
		public Color EndColor { get { return (Color)GetValue(EndColorProperty); } set { SetValue(EndColorProperty, value); } }

		public void Draw(ISceneContext sc)
		{
			var c1 = Api.ToColor4f(StartColor);
			var c2 = Api.ToColor4f(EndColor);
			var s = sc.Camera.ScreenSize;
			sc.DrawQuads(gl =>
			{
				// Each gl.Color call applies to the vertices that follow it. So the two vertices
				// on y = 0 take c1 and the two on y = ScreenSize.Y take c2, and the vertex order
				// traces the rectangle's outline.
				if (Orientation == Orientation.Vertical)
				{
					gl.Color(c1);
					gl.Vertex(0f, 0f);
					gl.Vertex((float)s.X, 0f);
					gl.Color(c2);
					gl.Vertex((float)s.X, (float)s.Y);
					gl.Vertex(0f, (float)s.Y);
				}
				else
				{
					// Here the c1 vertices lie on x = 0 and the c2 vertices on x = ScreenSize.X,
					// again listed in outline order around the rectangle.
					gl.Color(c1);
					gl.Vertex(0f, 0f);
					gl.Vertex(0f, (float)s.Y);
					gl.Color(c2);
					gl.Vertex((float)s.X, (float)s.Y);
					gl.Vertex((float)s.X, 0f);
				}
			});
		}
	}
}
