namespace MoNo.Wpf
{
	/// <summary>
	/// Applied by a node to each entry it holds or creates.
	/// </summary>
	public interface IEntryTemplate
	{
		void ApplyTemplate(Entry entry);
	}
}
