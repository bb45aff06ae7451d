namespace MoNo.Wpf.Controls
{
	using System.Windows;

	public class ControlCollection : FreezableCollection<Control>
	{
		/// <summary>
		/// Freezable makes clones and frozen copies through this method, so it must return a
		/// ControlCollection and not the base collection.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new ControlCollection();
		}
	}
}
