namespace MoNo.Wpf
{
	/// <summary>
	/// A data context that owns a view context; GLViewport adds its view to it while it is the
	/// DataContext.
	/// </summary>
	public interface IContext
	{
		ViewContext ViewContext { get; }
	}
}
