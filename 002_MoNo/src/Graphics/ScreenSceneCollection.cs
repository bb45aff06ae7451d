/*
 * Draws scenes in a screen-space setup. The location is set to Screen, a pixel-scaled matrix is
 * built from the camera, and depth testing is turned off. The earlier matrix is restored
 * afterwards.
 */
using MoNo.Graphics.Sub;
using gl = MoNo.OpenGL.MGL;

namespace MoNo.Graphics {
	internal class ScreenSceneCollection : SceneCollection {
		internal bool LogoImageVisible;
		
        public static HmMatrix3f MakeMatrix(ISceneContext sc) {
			Size2i ssize = sc.Camera.ScreenSize;
		
			// For an 800×600 screen, 0.01 length per pixel and focal distance 5, k is 100 and z is
			// 500, so the last four entries are -400, 300, -500 and 100.
			float k = (float)(1.0 / sc.Camera.LengthPerPixel);
			float z = (float)(k * sc.Camera.FocalDistance);
			
			return new HmMatrix3f(
				 1, 0,  0, 0,
				 0,-1,  0, 0,
				 0, 0,  0, 0,
				-0.5f*ssize.X, 0.5f*ssize.Y, -z, k);
		}

		static HmMatrix3f BeforeDraw(ISceneContext sc) {
			sc.SetLocation(SceneLocation.Screen);
			HmMatrix3f backup = sc.Matrix;
			
			sc.Matrix = MakeMatrix(sc);
			sc.DepthTest = false;
			
			return backup;
		}
		
		static void AfterDraw(ISceneContext sc, HmMatrix3f backup) {
			// Depth testing is switched back on, not returned to its earlier value.
			sc.DepthTest = true;
			sc.Matrix = backup;
		}

        public static void Draw(IScene scene, ISceneContext context) {
			HmMatrix3f backup = BeforeDraw(context);
			scene.Draw(context);
			AfterDraw(context, backup);
		}

		public override void Draw(ISceneContext sc) {
			HmMatrix3f backup = BeforeDraw(sc);
			{
				base.Draw(sc);
				// The logo is drawn after the child scenes, on top of them.
				if(LogoImageVisible) {
					DrawLogo.Run(sc);
				}
			}
			AfterDraw(sc, backup);
		}
	}
}
