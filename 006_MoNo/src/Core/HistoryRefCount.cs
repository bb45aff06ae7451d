/*
 * Counts how many history-tracked holders reference an object. Only while that count is positive
 * does it forward reference changes to targets and fetch mementos from the active history. As a
 * mutable struct it must be used through its field, because a copy would count separately.
 */
using System;
using System.Collections;

namespace MoNo.Core
{
	public struct HistoryRefCount<TMemento> where TMemento : class, IMemento, new()
	{
		private int _refcount;
		public int Value {
			get { return _refcount; }
		}

		public void AddRef()
		{
			++_refcount;
		}
		public void Release()
		{
			--_refcount;
			if (_refcount < 0) 
				throw new Exception("_refcount < 0");
		}

		public void TryAddRefTarget(object target)
		{
			if (_refcount > 0) History.AddRef(target);
		}
		public void TryReleaseTarget(object target)
		{
			if (_refcount > 0) History.Release(target);
		}

		public void TryAddRefTargets(IEnumerable targets)
		{
			if (_refcount > 0) History.AddRefItems(targets);
		}
		public void TryReleaseTargets(IEnumerable targets)
		{
			if (_refcount > 0) History.ReleaseItems(targets);
		}

		public TMemento StartEdit(IMemorable self)
		{
			if (_refcount > 0) {
				History active = History.ActiveHistory;
				return (active != null) ? active.GetMemento<TMemento>(self) : null;
			} else {
				return default(TMemento);
			}
		}
	}
}
