using System;

namespace MoNo.Graphics
{
    /// <summary>
    /// A scene with bounds that may own resources; dispose it when it is no longer drawn.
    /// </summary>
    public interface IBoundedScene : IScene, IBoundary3d, IDisposable
    {
    }
}
