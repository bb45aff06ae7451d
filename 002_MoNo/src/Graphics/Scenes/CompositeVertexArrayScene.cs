/*
 * Extends the composite scene to vertex-array scenes and concatenates every item's point arrays,
 * in item order, into one array.
 */
using System.Linq;
using MoNo.OpenGL;

namespace MoNo.Graphics.Scenes
{
  class CompositeVertexArrayScene : CompositeBoundedScene, IVertexArrayScene
  {
    public CompositeVertexArrayScene(IVertexArrayScene[] items)
      : base(items)
    {
    }

    public MGL.Array<Point3f>[] ToPointArrays()
    {
      return Items.OfType<IVertexArrayScene>().SelectMany(item => item.ToPointArrays()).ToArray();
    }
  }
}
