/*
 * Wraps a caught exception, prefixing its message with the object that reported it.
 */
using System;

namespace MoNo.Core
{
	public class Error : ApplicationException
	{
		public readonly object Reporter;

		public Error(object reporter, Exception e)
			: base(string.Format("{0}: {1}", reporter, e.Message), e)
		{
			Reporter = reporter;
		}
	}
}
