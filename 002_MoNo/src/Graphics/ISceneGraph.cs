/*
 * Combines scene holding, drawing and bounds in one type, and adds Lights.
 */
using MoNo.Core;

namespace MoNo.Graphics
{
    public interface ISceneGraph : IDependent, IBreath
        , IBoundary3d, ISceneHolder, IScene
    {
        Light[] Lights { get; set; }
    }
}
