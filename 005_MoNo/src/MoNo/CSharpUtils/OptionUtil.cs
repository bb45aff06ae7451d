using System;
using Microsoft.FSharp.Core;

namespace MoNo.CSharpUtils
{
	/// <summary>
	/// Extension methods for F# options in C#: None is null, so each takes a None as well.
	/// </summary>
	public static class OptionUtil
	{
		public static T GetOr<T>(this FSharpOption<T> self, T defaultValue) =>
			self == null ? defaultValue : self.Value;

		public static FSharpOption<TB> Map<TA, TB>(this FSharpOption<TA> self, Func<TA, TB> f) =>
			self == null ? null : FSharpOption<TB>.Some(f(self.Value));

		/// <summary>
		/// Runs the action on the value only when there is one.
		/// </summary>
		public static void Do<T>(this FSharpOption<T> self, Action<T> action)
		{
			if (self != null)
				action(self.Value);
		}
	}
}
