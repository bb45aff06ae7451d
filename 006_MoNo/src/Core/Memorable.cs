/*
 * Holds one value whose changes are recorded in the active history by snapshotting that value.
 * While history references the holder, the holder passes its references on to the value it holds.
 */
using System;
using System.Collections.Generic;

namespace MoNo.Core
{
	public class Memorable<T> : BreathObject, IMemorable<T>, IDependent
	{
		private class Backup : Backup<Memorable<T>>
		{
			private T _value;
			protected override void BackupFrom(Memorable<T> src)
			{
				_value = src.Value;
			}
			protected override void RecoveryTo(Memorable<T> dst)
			{
				dst.Value = _value;
			}
		}

		private Breath _shallowBreath;
		private T _value;

		private HistoryRefCount<MementoByBackup<Backup>> _refcount;

		public Memorable()
		{
			_shallowBreath.Touch();
		}

		public Memorable(T value)
		{
			_value = value;
			_shallowBreath.Touch();
		}

		public T Value {
			get { return _value; }
			set {
				if (!Object.Equals(_value,value)) {
					if (_refcount.Value > 0) History.Release(_value);
					// The memento is requested before assigning, so its start snapshot holds the
					// old value. Setting an equal value skips all of this and adds no history
					// entry.
					_refcount.StartEdit(this);
					_value = value;
					_shallowBreath.Touch();
					if (_refcount.Value > 0) History.AddRef(_value);
				}
			}
		}

		public int RefCount {
			get { return _refcount.Value; }
		}

		public static implicit operator T(Memorable<T> self)
		{
			return self.Value;
		}

		//IMemorable
		public void AddRef()
		{
			// Only the first reference and the last release are passed on to the value, so the
			// value is counted once per holder.
			if (_refcount.Value == 0) History.AddRef(_value);
			_refcount.AddRef();
		}
		//IMemorable
		public void Release()
		{
			_refcount.Release();
			if (_refcount.Value == 0) History.Release(_value);
		}

		public IEnumerable<IBreath> Sources {
			get
			{
				// self.Touch()はself.Valueより新しくしたいけど、高くつきそう。簡易チェックでごまかす
				yield return _shallowBreath;
				yield return Value as IBreath;
			}
		}
	}
}
