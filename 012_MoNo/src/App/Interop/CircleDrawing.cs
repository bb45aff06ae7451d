namespace App.Interop
{
	using System;
	using System.Windows.Forms;
	using Microsoft.FSharp.Core;
	using MoNo;
	using MoNo.Graphics;
	using MoNo.OpenGL;

	internal static class CircleDrawing
	{
		[Serializable]
		internal class ButtonMatcher : FSharpFunc<MouseButtons, bool>
		{
			public MouseButtons b;

			internal ButtonMatcher(MouseButtons b)
			{
				this.b = b;
			}

			public override bool Invoke(MouseButtons x)
			{
				return x == b;
			}
		}

		/// <summary>
		/// Draws, while a rotation runs, the circle inside which a drag rotates the view rather
		/// than spins it: radius in camera units around the viewing centre, facing the camera.
		/// </summary>
		[Serializable]
		internal sealed class RotationCircle
		{
			public CatiaViewOperation operation;

			public RotationCircle(CatiaViewOperation operation)
			{
				this.operation = operation;
			}

			internal void Invoke(ISceneContext sc)
			{
				FSharpOption<double> radius = operation.radius;
				if (radius == null)
				{
					return;
				}
				ICamera camera = ((ViewOperation)operation).Camera;
				GL.glBegin((uint)GLPrimType.LineLoop);
				for (int i = 0; i < 64; i++)
				{
					double t = 2.0 * Math.PI * i / 64;
					Point3d p = camera.CameraToWorld(new Point3d(radius.Value * Math.Cos(t), radius.Value * Math.Sin(t), 0.0));
					GL.glVertex3d(p.X, p.Y, p.Z);
				}
				GL.glEnd();
			}
		}
	}
}
