/*
 * Sets up OpenGL's matrices from a camera's viewing volume, once for drawing and once for
 * pick-based selection. Both entry points reset the projection matrix and let SetupProjection
 * multiply in a frustum or orthographic box. They then reset the modelview matrix and shift it
 * back by the focal distance, so that camera-space z = 0 lands at that depth.
 */
using System;
using MoNo.Core;
using MoNo.OpenGL;

namespace MoNo.Graphics {
	/// <summary>OpenGL で図を描画する環境の設定機能を実装しています。</summary>
	internal static class GLProjection {
		private const uint GL_PROJECTION = 5889;
		private const uint GL_MODELVIEW = 5888;
		private const uint GL_BLEND = 3042;
		private const uint GL_SRC_ALPHA = 770;
		private const uint GL_ONE_MINUS_SRC_ALPHA = 771;
		private const uint GL_VIEWPORT = 2978;

		/// <summary>OpenGL で描画するための環境の設定を行います。</summary>
		public static void InitProjection(ICamera camera) {
			GL.glMatrixMode(GL_PROJECTION);
			GL.glLoadIdentity();
			SetupProjection(camera);
			GL.glMatrixMode(GL_MODELVIEW);
			GL.glLoadIdentity();
			// この位置をポリゴンの奥行きの視点(depth = 0)にします。
			GL.glTranslatef(0, 0, -(float)camera.FocalDistance);
			// 半透明を描画するための指定です。
			GL.glEnable(GL_BLEND);
			GL.glBlendFunc(GL_SRC_ALPHA, GL_ONE_MINUS_SRC_ALPHA);
			// カラーを GL の 1 メソッドで指定するための設定です。
			MoNo.OpenGL.MGL.ColorMaterialEnabled = true;
			MoNo.OpenGL.MGL.SetColorMaterial(GLFace.FrontAndBack,
				GLMaterialColor.AmbientAndDiffuse);
			// 背後の図形も表示するための設定です。
			MoNo.OpenGL.MGL.CullFaceEnabled = false;
			MoNo.OpenGL.MGL.LightingTwoSide = true;
		}

		/// <summary>OpenGL で図形を選択するための環境の設定を行います。</summary>
		public static void InitSelection(ICamera camera, int x, int y, int width, int height) {
			GL.glMatrixMode(GL_PROJECTION);
			GL.glLoadIdentity();
			// グラフィックス空間を、図形を選択できる（マウスが近くにある）かどうかを
			// 検査する空間に射影します。
			Int32[] ViewPort = new Int32[ 4 ];
			GL.glGetIntegerv(GL_VIEWPORT, ViewPort);
			// The pick matrix must be loaded before the frustum or ortho matrix is multiplied in.
			// Window y grows downward while GL viewport y grows upward, hence ViewPort[3] (the
			// height) minus y.
			GLU.gluPickMatrix(x, (ViewPort[ 3 ] - y), width, height, ViewPort);
			SetupProjection(camera);	// 座標変換
			GL.glMatrixMode(GL_MODELVIEW);
			GL.glLoadIdentity();
			// この位置をポリゴンの奥行きの視点(depth = 0)にします。
			GL.glTranslatef(0, 0, -(float)camera.FocalDistance);
		}

		/// <summary>視体積を設定します。</summary>
		public static void SetupProjection(ICamera camera) {
			var ViewingVolume = camera.ViewingVolume;

			if(camera.Perspective) {
				// glFrustum takes its side limits on the near plane, so half-sizes measured at the
				// focal distance are scaled by near / FocalDistance. For example, X from -2 to 2
				// with near 5 and focal 10 becomes -1 to 1.
				var ratio = ViewingVolume.Lower.Z / camera.FocalDistance;
				GL.glFrustum(ratio * ViewingVolume.Lower.X, ratio * ViewingVolume.Upper.X,
					ratio * ViewingVolume.Lower.Y, ratio * ViewingVolume.Upper.Y,
					ViewingVolume.Lower.Z, ViewingVolume.Upper.Z);
			}
			else {
				GL.glOrtho(ViewingVolume.Lower.X, ViewingVolume.Upper.X,
					ViewingVolume.Lower.Y, ViewingVolume.Upper.Y,
					ViewingVolume.Lower.Z, ViewingVolume.Upper.Z);
			}
		}
	}
}
