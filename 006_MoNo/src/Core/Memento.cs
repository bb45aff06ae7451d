/*
 * Typed base for mementos. The IMemento calls cast the object to T and dispatch to overridable
 * methods, and Start and End do nothing by default.
 */
namespace MoNo.Core
{
	public abstract class Memento<T> : IMemento where T : IMemorable
	{
		//IMemento
		void IMemento.Start(IMemorable self)
		{
			Start((T)self);
		}
		void IMemento.End(IMemorable self)
		{
			End((T)self);
		}
		void IMemento.Rollback(IMemorable self)
		{
			Rollback((T)self);
		}
		void IMemento.Replay(IMemorable self)
		{
			Replay((T)self);
		}

		public virtual void Start(T self)
		{
		}
		public virtual void End(T self)
		{
		}

		public abstract void Rollback(T self);
		public abstract void Replay(T self);
	}
}
