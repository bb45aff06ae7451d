/*
 * Names the coordinate space a scene is drawn in; ISceneContext.SetLocation takes it.
 */
namespace MoNo.Graphics
{
    public enum SceneLocation
    {
        World = 0,
        Camera = 1,
        Screen = 2
    }
}
