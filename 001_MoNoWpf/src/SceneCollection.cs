/*
 * Draws each contained IScene with the given context in collection order, skipping other items.
 */
using System.Linq;
using System.Windows;
using MoNo.Graphics;

namespace MoNo.Wpf
{
  public class SceneCollection : FreezableCollectionEx<DependencyObject>, IScene
  {
    public void Draw(ISceneContext sc)
    {
      this.OfType<IScene>().ForEach(
        scene => scene.Draw(sc)
        );
    }
  }
}
