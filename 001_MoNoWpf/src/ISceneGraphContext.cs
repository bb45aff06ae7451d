namespace MoNo.Wpf
{
	/// <summary>
	/// A data context that takes the scene graph of the GLViewport it is set on.
	/// </summary>
	public interface ISceneGraphContext
	{
		SceneGraph SceneGraph { get; set; }
	}
}
