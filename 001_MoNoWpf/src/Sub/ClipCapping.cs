using MoNo.Graphics;
using MoNo.OpenGL;

namespace MoNo.Wpf.Sub
{
	/// <summary>
	/// Fills the cut of a clip plane with the stencil method: between PreDraw and PostDraw every
	/// drawn fragment inverts the stencil, so pixels where the inside of a closed surface shows
	/// through the cut end odd, and PostDraw paints the plane only there.
	/// </summary>
	internal static class ClipCapping
	{
		public static void PreDraw()
		{
			GL.glClear((uint)GLClearBufferMask.StencilBufferBit);
			MGL.StencilTestEnabled = true;
			MGL.StencilFunc = new GLStencilFunc(GLTestFunc.Always, 0);
			// Fragments hidden by depth still count, so a surface behind another one is not lost.
			MGL.StencilOp = new GLStencilOp(GLStencilAction.Keep, GLStencilAction.Invert, GLStencilAction.Invert);
		}

		/// <summary>
		/// Draws a square on the plane given by codsys (its Z axis is the plane gradient), large
		/// enough to cover the view, facing away from the kept side.
		/// </summary>
		public static void PostDraw(ISceneContext sc, int clipNo, CodSys3d codsys, MGL.Material material)
		{
			// The cap lies on the plane itself, so that plane must not clip it.
			MGL.EnableClipPlane(clipNo, false);
			MGL.StencilFunc = new GLStencilFunc(GLTestFunc.Equal, 1, 1);
			MGL.StencilOp = new GLStencilOp(GLStencilAction.Keep);
			var s = (codsys.O - sc.Camera.ViewingPos.O).Length + 10 * sc.Camera.ViewingScale;
			using (var scope = sc.Push())
			{
				scope.ColorMaterial = false;
				scope.SetMaterial(material);
				scope.MultMatrix(codsys);
				scope.Normal = -Vector3d.Ez;
				sc.DrawQuads(gl => gl.Vertices(new[] { new Point2d(-s, -s), new Point2d(-s, s), new Point2d(s, s), new Point2d(s, -s) }));
			}
			MGL.StencilTestEnabled = false;
		}
	}
}
