/*
 * Holds a z range and an array of integer names, exposing the last name as TopName and printing
 * every name as an unsigned number; the array passed in is stored and returned as is, so callers
 * share it.
 */
using System;

namespace MoNo.Graphics
{
	public class SelectionItem
	{
		private readonly uint _zmin;
		private readonly uint _zmax;
		private readonly Int32 [] _names;

		internal SelectionItem(uint zmin, uint zmax, Int32 [] names) {
			_zmin = zmin;
			_zmax = zmax;
			_names = names;
		}
		
		public UInt32 Zmin { get { return _zmin; } }
		public UInt32 Zmax { get { return _zmax; } }
		public Int32 Length { get { return _names.Length; } }
		public Int32[] Names { get { return _names; } }
		
		/// <summary>
		/// Reads the last element, so an empty names array makes this throw
		/// IndexOutOfRangeException.
		/// </summary>
		public Int32 TopName {
			get { return _names[_names.Length - 1]; }
		}

		public override String ToString() {
			String s = String.Format("selection: {0}, {1}, [ ", _zmin, _zmax);
			foreach (Int32 id in _names)
				s += ((uint)id).ToString() + " ";
			s += "]";

			return s;
		}
	}	
}
