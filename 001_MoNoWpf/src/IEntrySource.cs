using System.Collections.Generic;

namespace MoNo.Wpf
{
	/// <summary>
	/// Describes an entry: its object, the sources of its child entries, and the settings it applies
	/// to the entry made from it.
	/// </summary>
	public interface IEntrySource
	{
		object Object { get; }
		IEnumerable<object> EntriesSource { get; }
		void ApplyTo(Entry entry);
	}
}
