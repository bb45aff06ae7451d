/*
 * Clipping runs through PreDraw and PostDraw, which must bracket the world-scene drawing: PreDraw
 * draws the cube outline and turns on six clip planes, and PostDraw turns them off again. The cube
 * is centred on the camera's viewing position and sized from its viewing scale. The property
 * callbacks and the collection handler keep the AutoFocus setting of each target view's
 * StandardViewOperationBase opposite to IsEnabled. Views that leave the target set get AutoFocus
 * set back to true.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows;

using MoNo.Core;
using MoNo.Graphics;
using MoNo.OpenGL;

namespace MoNo.Wpf
{
	/// <summary>
	/// Draws a cube around the camera's viewing centre and clips the world scene to it while
	/// enabled.
	/// </summary>
	public class FocusClipDecoration : Decoration
	{
		public static readonly DependencyProperty IsEnabledProperty = PropertyHelper<FocusClipDecoration>.Register(o => o.IsEnabled, (self, e) =>
		{
			// Nothing is pushed to views while TargetViews is null, and touching each camera marks
			// it as changed.
			if (e.HasNewValue && self.TargetViews != null)
			{
				self.TargetViews.ForEach(view => view.Operation.As<StandardViewOperationBase>(svo => { svo.AutoFocus = !(e.NewValue); }));
				self.TargetViews.ForEach(view => ((IBreath)view.Camera).Touch());
			}
		});

		public static readonly DependencyProperty TargetViewsProperty = PropertyHelper<FocusClipDecoration>.Register(o => o.TargetViews, (self, e) =>
		{
			// The old set is unsubscribed and reset before the new one is wired up, so a view in
			// both sets ends with the new setting.
			if (e.HasOldValue && e.OldValue != null)
			{
				e.OldValue.As<INotifyCollectionChanged>(src => { src.CollectionChanged -= self.OnTargetViewsChanged; });
				e.OldValue.ForEach(view => view.Operation.As<StandardViewOperationBase>(svo => { svo.AutoFocus = true; }));
			}
			if (e.HasNewValue && e.NewValue != null)
			{
				e.NewValue.As<INotifyCollectionChanged>(src => { src.CollectionChanged += self.OnTargetViewsChanged; });
				e.NewValue.ForEach(view => view.Operation.As<StandardViewOperationBase>(svo => { svo.AutoFocus = !(self.IsEnabled); }));
			}
		});

		/// <summary>
		/// These are the clip-plane normals. Each plane passes through o - a*axis with its normal
		/// pointing back toward o, so the +X and -X planes bound x to [o.X - a, o.X + a].
		/// </summary>
		private static readonly Vector3d[] _axes = new[]{ Vector3d.Ex, -Vector3d.Ex, Vector3d.Ey, -Vector3d.Ey, Vector3d.Ez, -Vector3d.Ez };

		/// <summary>
		/// Views added to the collection take AutoFocus from the current IsEnabled, and views
		/// removed from it get true.
		/// </summary>
		private void OnTargetViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				e.NewItems.OfType<IView>().Select(view => view.Operation).OfType<StandardViewOperationBase>().ForEach(vo => { vo.AutoFocus = !(IsEnabled); });
			}
			if (e.OldItems != null)
			{
				e.OldItems.OfType<IView>().Select(view => view.Operation).OfType<StandardViewOperationBase>().ForEach(vo => { vo.AutoFocus = true; });
			}
		}

		public bool IsEnabled
		{
			get { return (bool)GetValue(IsEnabledProperty); }
			set { SetValue(IsEnabledProperty, value); }
		}

		public System.Collections.Generic.IEnumerable<IView> TargetViews
		{
			get { return (System.Collections.Generic.IEnumerable<IView>)GetValue(TargetViewsProperty); }
			set { SetValue(TargetViewsProperty, value); }
		}

		public override void PreDraw(ISceneContext sc)
		{
			if (IsEnabled && sc.Location == SceneLocation.World)
			{
				var o = sc.Camera.ViewingPos.O;
				// This is the half edge length: for example, a viewing scale of 10 gives a = 7 and
				// a cube from o-7 to o+7 on each axis, with edge 14.
				var a = 0.7 * sc.Camera.ViewingScale;
				using (var scope = sc.Push())
				{
					scope.Lighting = false;
					scope.Color = Color.LightGray;
					scope.LineWidth = 1.0f;
					new Cube3d(o - a * Vector3d.One, 2 * a).Draw(sc);
				}
				// The planes are enabled only after the outline is drawn, so the cube itself is
				// not clipped; they stay on until PostDraw.
				for (int i = 0; i < 6; i++)
				{
					MGL.EnableClipPlane(i, true);
					MGL.SetClipPlane(i, new Plane3d(_axes[i], o - a * _axes[i]));
				}
			}
		}

		public override void PostDraw(ISceneContext sc)
		{
			// This uses the same test as PreDraw, so it switches off the six planes PreDraw turned
			// on.
			if (IsEnabled && sc.Location == SceneLocation.World)
			{
				for (int i = 0; i < 6; i++)
				{
					MGL.EnableClipPlane(i, false);
				}
			}
		}

		/// <summary>
		/// Freezable cloning creates new instances through this factory.
		/// </summary>
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			return new FocusClipDecoration();
		}
	}
}
