/*
 * The top-level scene graph. It holds world, camera, background and foreground collections, draws
 * them as layers in a fixed order and derives the overall bounds from the world scenes. Those
 * bounds never come back null or zero-sized.
 */
using System.Collections.Generic;
using MoNo.Core;

namespace MoNo.Graphics {
	internal class SceneGraph : BreathObject, ISceneGraph {
		readonly WorldSceneCollection _worldScenes = new WorldSceneCollection();
		readonly CameraSceneCollection _cameraScenes = new CameraSceneCollection();
		readonly ScreenSceneCollection _backgroundScenes = new ScreenSceneCollection();
		readonly ScreenSceneCollection _forgroundScenes = new ScreenSceneCollection();

        /// <summary>
        /// Replaces a null bounding sphere in GetSceneBoundingSphere.
        /// </summary>
        internal static readonly Sphere3d DefaultBoundingSphere = Sphere3d.Unit;

		public SceneGraph() {
			// Without a licensed assembly, the background layer also draws the logo.
			if(!Licensing.IsLicensedAssembly())
				_backgroundScenes.LogoImageVisible = true;
		}

		/// <summary>
		/// Lights are stored on the world collection.
		/// </summary>
		public Light[] Lights {
			get { return _worldScenes.Lights; }
			set { _worldScenes.Lights = value; }
		}

		public BoundarySceneCollection WorldScenes { get { return _worldScenes; } }
		
		public SceneCollection CameraScenes { get { return _cameraScenes; } }
		
		public SceneCollection BackgroundScenes { get { return _backgroundScenes; } }
		
		public SceneCollection ForegroundScenes { get { return _forgroundScenes; } }
		
		public IEnumerable<IBreath> Sources {
			get {
				yield return _worldScenes;
				yield return _cameraScenes;
				yield return _forgroundScenes;
				yield return _backgroundScenes;
			}
		}
		
		/// <summary>
		/// Background is drawn first and foreground last, so later layers draw over earlier ones;
		/// the two screen layers draw with depth testing off.
		/// </summary>
		public void Draw(ISceneContext sc) {
			this.BackgroundScenes.Draw(sc);
			this.WorldScenes.Draw(sc);
			this.CameraScenes.Draw(sc);
			this.ForegroundScenes.Draw(sc);
		}
		
		/// <summary>
		/// The box around the bounding sphere, not a tight box around the content.
		/// </summary>
		public Box3d BoundingBox { get { return BoundingSphere.BoundingBox; } }

        public Sphere3d BoundingSphere { get { return GetSceneBoundingSphere(_worldScenes.BoundingSphere); } }

        internal static Sphere3d GetSceneBoundingSphere(IBoundary3d obj) {
            var bs = obj.BoundingSphere;
            // Null bounds give the unit sphere. A zero radius, as when all content sits at one
            // point such as (2,0,0), becomes radius 1 around that point.
            return bs.IsNull ? DefaultBoundingSphere :
                               (bs.Radius == 0 ? new Sphere3d(bs.Center, 1) : bs);
        }
	}
}
