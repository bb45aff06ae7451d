/*
 * Holds the same four scene layers as the scene graph, but as plain collections without drawing or
 * lights, and lists them as its sources.
 */
using System.Collections.Generic;
using MoNo.Core;

namespace MoNo.Graphics {
	public class SceneHolder : BreathObject, ISceneHolder {
		readonly BoundarySceneCollection _worldScenes = new BoundarySceneCollection();
		readonly SceneCollection _cameraScenes        = new SceneCollection();
		readonly SceneCollection _backgroundScenes    = new SceneCollection();
		readonly SceneCollection _forgroundScenes     = new SceneCollection();

       
        public BoundarySceneCollection WorldScenes { get { return _worldScenes; } }
		
		public SceneCollection CameraScenes { get { return _cameraScenes; } }
		
		public SceneCollection BackgroundScenes { get { return _backgroundScenes; } }

		public SceneCollection ForegroundScenes { get { return _forgroundScenes; } }

		/// <summary>
		/// Empties all four layers; the collection objects themselves stay the same, so references
		/// obtained through the properties still point at the live layers.
		/// </summary>
		public void Clear() {
			_worldScenes.Clear();
			_cameraScenes.Clear();
			_backgroundScenes.Clear();
			_forgroundScenes.Clear();
		}

		public IEnumerable<IBreath> Sources {
			get {
				yield return _worldScenes;
				yield return _cameraScenes;
				yield return _forgroundScenes;
				yield return _backgroundScenes;
			}
		}
	}
}
