/*
 * Global table that maps types to highlight decorations, with an overridable fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSUtils = MoNo.CSharpUtils;
using MoNo.Core;
using MoNo.Graphics;
using Microsoft.FSharp.Core;

namespace MoNo.Wpf {
	public static class HighlightRegistry {
		public static IDecoration DefaultHighlight {
			get { return _defaultHighlight; }
			set { _defaultHighlight = value; }
		}
		
		/// <summary>
		/// Checks the key and its ancestors in the order SortInheritanceDAG gives and takes the
		/// first registered entry. When nothing matches, DefaultHighlight is returned.
		/// </summary>
		public static IDecoration GetHighlight(Type key) {
			return CSUtils.OptionUtil.GetOr(
				CSUtils.SeqUtil.TryHead(
					CoreUT.WhereNotNull(
						from  type in CoreUT.SortInheritanceDAG(key)
						select CoreUT.GetOrNull(_highlights, type))),
				DefaultHighlight);
		}
		
		/// <summary>
		/// Looks up the exact type only, with no ancestor walk, and turns a missing entry into
		/// None.
		/// </summary>
		public static FSharpOption<IDecoration> FindHighlight(Type key) {
			return OptionModule.OfObj(CoreUT.GetOrNull(_highlights, key));
		}
		
		public static void RegisterHighlight(Type key, IDecoration highlight) {
			_highlights[key] = highlight;
		}
		
		public static bool RemoveHighlight(Type key) {
			return _highlights.Remove(key);
		}
		
		static readonly Dictionary<Type, IDecoration> _highlights = 
			new Dictionary<Type, IDecoration>();
		
		static IDecoration _defaultHighlight = DefaultHighlightDecoration.Instance;
	}
}
