/*
 * Draws an arrow-shaped handle, a shaft with a cone tip along Axis, and highlights it while the
 * mouse is over it. Sizes are in pixels and are multiplied by the camera's LengthPerPixel for both
 * drawing and hit testing, so the arrow keeps its on-screen size at any zoom. Hit testing casts
 * the eyeshot line through the mouse and tests it against the tip cone and the shaft cylinder.
 */
using System;
using MoNo.Graphics;
using MoNo.OpenGL;
using System.Drawing;

namespace MoNo.Ctrl {
	public class HArrow : Handle {
		public const int DefaultRadius = 8;
		public const int DefaultLength = 24;
		/// <summary>
		/// When false, the arrow is shifted back by one length, so its tip rather than its tail
		/// sits at the axis origin.
		/// </summary>
		public bool StartFromOrigin { get; set; } = true;

		public HArrow() {
			this.Axis = new Line3d(Point3d.Zero, Vector3d.Ez);
			this.RadiusInPixel = DefaultRadius;
			this.LengthInPixel = DefaultLength;
			this.Color = Color.Green;
			this.HighlightColor = Color.Orange;
			this.DepthTest = true;
			this.WorldScenes.Add(sc => {
				using (IScope scope = sc.Push()) {
					scope.Color = this.IsHighlighted
						? this.HighlightColor
						: this.Color;
					scope.DepthTest = this.DepthTest;
					scope.DepthMask = false;
					scope.BackFaceCulling = true;
					scope.Lighting = true;
					DrawHandleArrow(
						sc,
						this.Axis,
						this.RadiusInPixel,
						this.LengthInPixel,
						this.StartFromOrigin
					);
				}
			});
			// Only a change in hover state triggers a repaint and the IsHighlightedChanged event.
			this.MouseMove += (view, e) => {
				bool s = IsMouseOver(e.View.Camera, e.Location);
				if (s != this.IsHighlighted) {
					this.IsHighlighted = s;
					e.View.Invalidate();
					this.IsHighlightedChanged?.Invoke(this, EventArgs.Empty);
				}
			};
		}
		public Line3d Axis { get; set; }
		public int LengthInPixel { get; set; }
		public int RadiusInPixel { get; set; }
		public Color Color { get; set; }
		public Color HighlightColor { get; set; }
		public bool DepthTest { get; set; }
		public bool IsHighlighted { get; private set; }
		public event EventHandler IsHighlightedChanged;
		/// <summary>
		/// Rebuilds the drawn geometry in world units. With length 24 px, radius 8 px and 1 unit
		/// per pixel, the cone runs from its tip at 24 to its base at 8 with radius 8, and the
		/// shaft runs from 8 to 0 with radius 4. With StartFromOrigin false these become 0, -8 and
		/// -24, putting the tip at the origin.
		/// </summary>
		private bool IsMouseOver(ICamera camera, Point mouse) {
			Line3d eyeshot = camera.GetEyeshotLine(mouse);
			double le = this.LengthInPixel * camera.LengthPerPixel;
			double re = this.RadiusInPixel * camera.LengthPerPixel;
			double rc = 2 * re;
			double lc = le;
			double lca = le - rc;
			double rp = 0;
			if (!this.StartFromOrigin) {
				lc = 0;
				lca *= -1;
				rp = -1 * le;
			}
			Segment3d cone = new Segment3d(
				this.Axis.Position(lc),
				this.Axis.Position(lca)
			);
			Segment3d cylinder = new Segment3d(
				this.Axis.Position(lca),
				this.Axis.Position(rp)
			);
			return TestCollisionWithCone(cone, re, eyeshot)
				|| TestCollisionWithCylinder(cylinder, re / 2, eyeshot);
		}
		private static bool TestCollisionWithCone(
			Segment3d coneAxis, double coneRadius, Line3d eyeshot) {
			// Moves the eyeshot into a frame at P1, the tip. There, x² + y² = (r/h)² z² is a
			// double cone with its apex at the origin, and substituting p + t·v gives a quadratic
			// a t² + 2b t + c = 0.
			CodSys3d mtx = new CodSys3d(coneAxis.Vector, coneAxis.P1);
			Point3d p = mtx.Localize(eyeshot.Origin);
			Vector3d v = mtx.Localize(eyeshot.Direction);

			double h = coneAxis.Length;
			double ra = coneRadius / h;

			double a = v.X * v.X + v.Y * v.Y - ra * ra * v.Z * v.Z;
			double b = v.X * p.X + v.Y * p.Y - ra * ra * v.Z * p.Z;
			double c = p.X * p.X + p.Y * p.Y - ra * ra * p.Z * p.Z;
			double d = b * b - a * c;
			// A negative discriminant means the line misses the infinite cone. Otherwise a hit
			// counts only if an intersection's local Z lies between the apex and the base, which
			// also rejects the mirrored half.
			if (d < 0) {
				return false;
			}
			double t0 = (-b + Math.Sqrt(d)) / a;
			double t1 = (-b - Math.Sqrt(d)) / a;

			Point3d q0 = p + t0 * v;
			Point3d q1 = p + t1 * v;

			if (0 <= q0.Z && q0.Z <= h) {
				return true;
			}
			if (0 <= q1.Z && q1.Z <= h) {
				return true;
			}
			return false;
		}
		private static bool TestCollisionWithCylinder(
			Segment3d cylinderAxis, double cylinderRadius, Line3d eyeshot) {
			double egt;
			double cgt;
			// dist is the closest distance between the eyeshot and the shaft's line, and cgt is
			// the closest point's parameter on that line. A hit needs cgt between 0 and 1 and the
			// distance within the shaft radius.
			double dist = eyeshot.Distance(cylinderAxis.ToLine3d(), out egt, out cgt);
			return 0 <= cgt && cgt <= 1 && dist <= cylinderRadius;
		}
		public static void DrawHandleArrow(ISceneContext sc, Line3d axis) {
			DrawHandleArrow(sc, axis, DefaultRadius, DefaultLength, true);
		}
		public static void DrawHandleArrow(
			ISceneContext sc, Line3d axis, int radiusInPixel, int lengthInPixel) {
			DrawHandleArrow(sc, axis, radiusInPixel, lengthInPixel, true);
		}
		public static void DrawHandleArrow(
			ISceneContext sc, Line3d origAxis, int radiusInPixel, int lengthInPixel, bool startFromOrigin) {
			Line3d axis = origAxis;
			if (!startFromOrigin) {
				Point3d newOrigin = axis.Position(-1 * sc.Camera.LengthPerPixel * lengthInPixel);
				axis = new Line3d(newOrigin, axis.Direction);
			}

			using (IScope scope = sc.Push()) {
				scope.BackFaceCulling = true;
				scope.DepthMask = false;
				double radius = radiusInPixel * sc.Camera.LengthPerPixel;
				double length = lengthInPixel * sc.Camera.LengthPerPixel;
				// Depth writes are off, so pieces drawn later paint over earlier ones. When the
				// axis points away from the eye, the tip is drawn first, then the shaft, then a
				// disk capping its back end. Otherwise the shaft goes first and the tip last.
				if (Vector3d.Dot(sc.Camera.EyeshotVector, axis.Direction) > 0) {
					MoNo.Graphics.Util.DrawSolidCone(axis, radius, 0, length - 2 * radius, length);
					MoNo.Graphics.Util.DrawSolidCylinder(axis, radius / 2, 0, length - 2 * radius);
					DrawDisk(sc, axis.Origin, -axis.Direction, radius / 2);
				}
				else {
					MoNo.Graphics.Util.DrawSolidCylinder(axis, radius / 2, 0, length - 2 * radius);
					MoNo.Graphics.Util.DrawSolidCone(axis, radius, 0, length - 2 * radius, length);
				}
			}
		}
		/// <summary>
		/// Approximates a filled circle with a 16-vertex polygon perpendicular to normal, drawn in
		/// a frame centred on center with Ez as the face normal.
		/// </summary>
		private static void DrawDisk(
			ISceneContext sc, Point3d center, Vector3d normal, double radius) {
			using (IScope scope = sc.Push()) {
				scope.MultMatrix(new CodSys3d(normal, center));
				sc.Normal = Vector3d.Ez;

				sc.DrawPolygon(
					gl => {
						const int Div = 16;
						for (int i = 0; i < Div; ++i) {
							double t = 2 * Math.PI * i / Div;
							gl.Vertex(
								radius * Math.Cos(t),
								radius * Math.Sin(t)
							);
						}
					}
				);
			}
		}
	}
}
