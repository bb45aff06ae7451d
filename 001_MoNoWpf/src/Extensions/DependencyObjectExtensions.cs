using System.Collections.Generic;
using System.Windows;
using Microsoft.FSharp.Core;

namespace MoNo.Wpf.Extensions
{
	/// <summary>
	/// Reads dependency property values as options and lists the local values of an object.
	/// </summary>
	public static class DependencyObjectExtensions
	{
		/// <summary>
		/// None when the effective value is null or not a T, so an unset nullable property reads as
		/// absent.
		/// </summary>
		public static FSharpOption<T> ReadValue<T>(this DependencyObject self, DependencyProperty dp)
		{
			var value = self.GetValue(dp);
			return value is T ? FSharpOption<T>.Some((T)value) : FSharpOption<T>.None;
		}

		public static IEnumerable<LocalValueEntry> GetLocalValues(this DependencyObject self)
		{
			var e = self.GetLocalValueEnumerator();
			while (e.MoveNext())
			{
				yield return e.Current;
			}
		}
	}
}
