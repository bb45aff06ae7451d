/*
 * Extends the framework's observable collection so its changes can be undone. While history
 * references the collection, each change event is logged as an action in the episode's memento;
 * rollback undoes the log in reverse and replay runs it forward. References are also passed on to
 * the items: the first reference adds one to every memorable item, and items entering or leaving a
 * referenced collection are referenced or released. Every change touches the collection's breath
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using MoNo.Core;

namespace MoNo.Core
{
	public class ObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>, IBreath, IMemorable
	{
		private class Memento : Memento<ObservableCollection<T>>
		{
			private readonly List<IAction> _changeLog = new List<IAction>();
			//アクションの予兆が分からないので、このロックは要るみたい… 
			private readonly DuplicateCallSupressor _dcs = new DuplicateCallSupressor();

			public void OnCollectionChanged(IAction action)
			{
				_dcs.Try(() => _changeLog.Add(action));
			}

			public override void Rollback(ObservableCollection<T> self)
			{
				// While the log is being rolled back or replayed, the suppressor drops
				// OnCollectionChanged calls on this memento, so the collection's own changes are
				// not appended to the list being iterated.
				_dcs.Try(() => _changeLog.Reverse<IAction>().ForEach(item => item.Rollback(self)));
			}

			public override void Replay(ObservableCollection<T> self)
			{
				_dcs.Try(() => _changeLog.ForEach(item => item.Replay(self)));
			}

			private class DuplicateCallSupressor
			{
				private bool _locked;
				public void Try(Action action)
				{
					if (!_locked) {
						_locked = true;
						try {
							action();
						} finally {
							_locked = false;
						}
					}
				}
			}
		}
		//--------------

		private class ClearAction : IAction
		{
			private readonly T[] _backup;

			public ClearAction(T[] backup)
			{
				_backup = backup;
			}

			public void Rollback(ObservableCollection<T> self)
			{
				// The items are re-added in their original order at the end of the collection.
				foreach (var item in _backup) self.Add(item);
			}

			public void Replay(ObservableCollection<T> self)
			{
				self.Clear();
			}
		}

		private class AddAction : IAction
		{
			private readonly int _index;
			private readonly T _newItem;

			public AddAction(int index, T item)
			{
				_index = index;
				_newItem = item;
			}

			public void Rollback(ObservableCollection<T> self)
			{
				// Removes by position when the item is still there, otherwise by the first equal
				// item.
				if (_index < self.Count && EqualityComparer<T>.Default.Equals(self[_index], _newItem)) {
					self.RemoveAt(_index);
				} else {
					self.Remove(_newItem);
				}
			}

			public void Replay(ObservableCollection<T> self)
			{
				// An index past the end means earlier items are gone, so the item is appended
				// instead. For example, index 5 with 3 items appends at index 3.
				if (_index <= self.Count) {
					self.Insert(_index, _newItem);
				} else {
					self.Add(_newItem);
				}
			}
		}

		private class RemoveAction : IAction
		{
			private readonly int _index;
			private readonly T _oldItem;

			public RemoveAction(int index, T item)
			{
				_index = index;
				_oldItem = item;
			}

			public void Rollback(ObservableCollection<T> self)
			{
				if (_index <= self.Count) {
					self.Insert(_index, _oldItem);
				} else {
					self.Add(_oldItem);
				}
			}

			public void Replay(ObservableCollection<T> self)
			{
				if (_index < self.Count && EqualityComparer<T>.Default.Equals(self[_index], _oldItem)) {
					self.RemoveAt(_index);
				} else {
					self.Remove(_oldItem);
				}
			}
		}

		private class ReplaceAction : IAction
		{
			private readonly int _index;
			private readonly T _oldItem;
			private readonly T _newItem;

			public ReplaceAction(int index, T oldItem, T newItem)
			{
				_index = index;
				_oldItem = oldItem;
				_newItem = newItem;
			}

			public void Rollback(ObservableCollection<T> self)
			{
				// Skipped when the index is out of range.
				if (_index < self.Count) self[_index] = _oldItem;
			}

			public void Replay(ObservableCollection<T> self)
			{
				if (_index < self.Count) self[_index] = _newItem;
			}
		}
		private class MoveAction : IAction
		{
			private readonly int _oldIndex;
			private readonly int _newIndex;

			public MoveAction(int oldIndex, int newIndex)
			{
				_oldIndex = oldIndex;
				_newIndex = newIndex;
			}

			public void Rollback(ObservableCollection<T> self)
			{
				// Skipped unless both indexes are in range. The move is reversed by swapping the
				// two indexes.
				if (_oldIndex < self.Count && _newIndex < self.Count) self.Move(_newIndex, _oldIndex);
			}

			public void Replay(ObservableCollection<T> self)
			{
				if (_oldIndex < self.Count && _newIndex < self.Count) self.Move(_oldIndex, _newIndex);
			}
		}

		private HistoryRefCount<Memento> _refcount;

		public ObservableCollection() : base()
		{
		}
		public ObservableCollection(IEnumerable<T> collection) : base(collection)
		{
		}
		public ObservableCollection(List<T> list) : base(list)
		{
		}

		//IMemorable
		public void AddRef()
		{
			// Items are referenced only when the count rises from zero and released only when it
			// returns to zero, so each item holds one reference per collection.
			if (_refcount.Value == 0) this.OfType<IMemorable>().ForEach(m => m.AddRef());
			_refcount.AddRef();
		}
		//IMemorable
		public void Release()
		{
			_refcount.Release();
			if (_refcount.Value == 0) this.OfType<IMemorable>().ForEach(m => m.Release());
		}

		//IBreath
		//---------
		public int BreathCount { get; private set; }

		public void Touch()
		{
			BreathCount = Breath.SystemBreathCount;
		}
		//---------

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			Touch();

			// Reference changes and logging apply only while history references the collection.
			// Removed or replaced items are released and new ones referenced before the action is
			// logged.
			if (_refcount.Value > 0) {
				if (e.OldItems != null) e.OldItems.OfType<IMemorable>().ForEach(m => m.Release());
				if (e.NewItems != null) e.NewItems.OfType<IMemorable>().ForEach(m => m.AddRef());

				// During undo or redo the history is busy, so changes made by the actions
				// themselves are not logged again.
				if (!History.ActiveHistory.IsBusy) {
					Memento memento = _refcount.StartEdit(this);
					IAction action = GetAction(e);
					if (memento != null && action != null) memento.OnCollectionChanged(action);
				}
			}

			base.OnCollectionChanged(e);
		}

		protected override void ClearItems()
		{
			// Items are released here because the Reset event raised by clearing carries no
			// OldItems. A copy of the items is logged before base.ClearItems empties the list, and
			// clearing an empty collection logs nothing.
			if (_refcount.Value > 0 && this.Count > 0) {
				this.OfType<IMemorable>().ForEach(m => m.Release());

				if (!History.ActiveHistory.IsBusy) {
					Memento memento = _refcount.StartEdit(this);
					if (memento != null) memento.OnCollectionChanged(new ClearAction(this.ToArray()));
				}
			}

			base.ClearItems();
		}

		private interface IAction
		{
			void Rollback(ObservableCollection<T> self);
			void Replay(ObservableCollection<T> self);
		}
		private static IAction GetAction(NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action) {
				case NotifyCollectionChangedAction.Add:
				// The framework collection raises single-item events for these actions, so only
				// the first item is read. Reset gives null and is logged by ClearItems instead.
				return new AddAction(e.NewStartingIndex, (T)e.NewItems[0]);
				case NotifyCollectionChangedAction.Remove:
				return new RemoveAction(e.OldStartingIndex, (T)e.OldItems[0]);
				case NotifyCollectionChangedAction.Replace:
				return new ReplaceAction(e.NewStartingIndex, (T)e.OldItems[0], (T)e.NewItems[0]);
				case NotifyCollectionChangedAction.Move:
				return new MoveAction(e.OldStartingIndex, e.NewStartingIndex);
				default:
				return null;
			}
		}
	}
}
