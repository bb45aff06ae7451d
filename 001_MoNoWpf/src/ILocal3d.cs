namespace MoNo.Wpf
{
	/// <summary>
	/// An object drawn in its own local frame; an Entry multiplies CodSys into its scope first.
	/// </summary>
	public interface ILocal3d
	{
		CodSys3d CodSys { get; }
	}
}
