/*
 * A scene collection whose bounding sphere is recomputed by Build from its IBoundary3d children;
 * the bounding box is always derived from that sphere.
 */
using System.Linq;

using MoNo.Core;
using MoNo.Graphics;

namespace MoNo.Wpf
{
	public class BoundarySceneCollection : SceneCollection, IBuild, IDependent, IBreath, IBoundary3d
    {
        public BoundarySceneCollection()
		{
			BoundingSphere = Sphere3d.Null;
		}

		public void Build()
		{
			var sphere = Sphere3d.Null;
			// Invalid child spheres are skipped, and with no valid child the result stays
			// Sphere3d.Null.
			this.OfType<IBoundary3d>().Select(item => item.BoundingSphere).Where(sph => !sph.IsInvalid).ForEach(sph => sphere.Add(sph));
			BoundingSphere = sphere;
		}

		public Box3d BoundingBox
		{
			get { return BoundingSphere.BoundingBox; }
		}

		public Sphere3d BoundingSphere { get; private set; }

	}	// class BoundarySceneCollection
}
