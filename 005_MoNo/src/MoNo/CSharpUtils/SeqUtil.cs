using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace MoNo.CSharpUtils
{
	/// <summary>
	/// Sequence helpers that answer with an F# option instead of null or an exception.
	/// </summary>
	public static class SeqUtil
	{
		/// <summary>
		/// The first item, or None for an empty sequence; only the first item is read.
		/// </summary>
		public static FSharpOption<T> TryHead<T>(this IEnumerable<T> source)
		{
			using (var e = source.GetEnumerator())
				return e.MoveNext() ? FSharpOption<T>.Some(e.Current) : FSharpOption<T>.None;
		}
	}
}
