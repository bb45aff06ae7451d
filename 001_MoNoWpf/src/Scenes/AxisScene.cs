/*
 * Wraps a graphics-library axis scene as a WPF freezable so it can be set in markup, and draws it
 * only while the IsEnabled dependency property (true by default) is set.
 */
using MoNo.Graphics;
using System.Windows;

namespace MoNo.Wpf.Scenes
{
	public class AxisScene : FreezableEx, IScene
	{
		public static readonly DependencyProperty IsEnabledProperty = PropertyHelper<AxisScene>.Register("IsEnabled", true);

		private readonly MoNo.Graphics.Scenes.AxisScene _impl = new MoNo.Graphics.Scenes.AxisScene();

		public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }

		public void Draw(ISceneContext sc)
		{
			if (IsEnabled)
			{
				_impl.Draw(sc);
			}
		}

		protected override Freezable CreateInstanceCore()
		{
			return new AxisScene();
		}
	}
}
