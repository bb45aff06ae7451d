/*
 * Draws a ball-shaped handle at Position and highlights it while the mouse is over it. A NaN
 * position marks the ball as invalid, so it is neither drawn nor hit. The pixel radius is scaled
 * by LengthPerPixel for the sphere but compared directly in screen space for hit testing.
 */
using System;
using MoNo.Graphics;
using System.Drawing;

namespace MoNo.Ctrl {
	public class HBall : Handle {
		public const int DefaultRadius = 8;
		public static void DrawHandleBall(ISceneContext sc, Point3d p) {
			DrawHandleBall(sc, p, DefaultRadius);
		}
		public static void DrawHandleBall(ISceneContext sc, Point3d p, int radius) {
			using (IScope scope = sc.Push()) {
				scope.BackFaceCulling = true;
				scope.DepthMask = false;
				scope.MultMatrix(new CodSys3d(p));
				OpenGL.GLUT.glutSolidSphere(radius * sc.Camera.LengthPerPixel, 16, 16);
			}
		}
		public HBall(Point3d pos) {
			this.Position = pos;
			this.RadiusInPixel = 8;
			this.DepthTest = true;
			this.Color = Color.Green;
			this.HighlightColor = Color.Orange;
			this.WorldScenes.Add(sc => {
				if (this.IsValid) {
					using (MoNo.Graphics.IScope scope = sc.Push()) {
						scope.Color = this.IsHighlighted
							? this.HighlightColor
							: this.Color;
						scope.DepthTest = this.DepthTest;
						DrawHandleBall(
							sc,
							this.Position,
							this.RadiusInPixel
						);
					}
				}
			});
			this.MouseMove += (view, e) => {
				if (this.IsValid) {
					bool on = IsMouseOver(e.View.Camera, e.Location);
					if (on != this.IsHighlighted) {
						this.IsHighlighted = on;
						e.View.Invalidate();
						this.IsHighlightedChanged?.Invoke(this, EventArgs.Empty);
					}
				}
			};
		}
		public HBall() : this(Point3d.NaN) {
		}
		public bool IsValid {
			get {
				return !Point3d.IsNaN(this.Position);
			}
		}
		public Point3d Position { get; set; }
		public int RadiusInPixel { get; set; }
		public Color Color { get; set; }
		public Color HighlightColor { get; set; }
		public bool DepthTest { get; set; }
		public bool IsHighlighted { get; private set; }
		/// <summary>
		/// Projects the centre to the screen and compares its pixel distance to the mouse. With the
		/// centre at (100, 100) and radius 8, a mouse at (105, 104) is about 6.4 px away and counts
		/// as over.
		/// </summary>
		public bool IsMouseOver(ICamera camera, Point mouse) {
			if (!this.IsValid) {
				return false;
			}
			Point2i p = camera.WorldToScreen(this.Position);
			return (GraphicsUT.ToPoint2i(mouse) - p).Length < RadiusInPixel;
		}
		public event EventHandler IsHighlightedChanged;
	}
}
