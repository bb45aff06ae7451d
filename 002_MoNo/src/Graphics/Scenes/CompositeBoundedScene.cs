/*
 * Groups several bounded scenes so they draw, dispose and report bounds as one. Draw and Dispose
 * visit the items in array order. The bounding box merges each item's box, and the sphere is
 * derived from that merged box.
 */
using System.Linq;

namespace MoNo.Graphics.Scenes
{
  class CompositeBoundedScene : IBoundedScene
  {
    public readonly IBoundedScene[] Items;

    public CompositeBoundedScene(IBoundedScene[] items)
    {
      // The array is kept by reference, not copied.
      Items = items;
    }

    public void Draw(ISceneContext sc)
    {
      foreach (var s in Items)
      {
        s.Draw(sc);
      }
    }

    public void Dispose()
    {
      foreach (var s in Items)
      {
        s.Dispose();
      }
    }

    public Box3d BoundingBox
    {
      get
      {
        return Items.Select(item => item.BoundingBox).GetBoundingBox();
      }
    }

    public Sphere3d BoundingSphere
    {
      get
      {
        return BoundingBox.BoundingSphere;
      }
    }
  }
}
