/*
 * Groups scenes into four collections; only world scenes use a boundary-aware collection.
 */
using MoNo.Core;

namespace MoNo.Graphics
{
    public interface ISceneHolder : IBreath
    {
        BoundarySceneCollection WorldScenes { get; }
        SceneCollection CameraScenes { get; }
        SceneCollection BackgroundScenes { get; }
        SceneCollection ForegroundScenes { get; }
    }
}
