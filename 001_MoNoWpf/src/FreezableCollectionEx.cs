/*
 * The collection records its changes for undo and redo and passes reference counts on to its
 * memorable items. One CollectionChanged handler does both jobs. While the collection's own count
 * is above zero, entering items get AddRef and leaving items get Release; when undo is on, each
 * change is also logged into the current Memento. A snapshot refreshed after every change supplies
 * the items a Reset removed. Rollback and Replay reapply the log, and any logging call the same
 * Memento receives while doing so is ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

using MoNo.Core;

namespace MoNo.Wpf
{
	public class FreezableCollectionEx<T> : FreezableCollection<T>, IDependent, IBreath, IMemorable where T : DependencyObject
	{
		/// <summary>
		/// It is touched in OnChanged and listed first by Sources, ahead of items that are
		/// themselves IBreath.
		/// </summary>
		private Breath _internal;
		/// <summary>
		/// This counts outside AddRef calls, and items hold references only while it is above zero.
		/// </summary>
		private HistoryRefCount<Memento> _refcount;
		private List<T> _items = new List<T>();

		public FreezableCollectionEx()
		{
			((INotifyCollectionChanged)this).CollectionChanged += (sender, e) =>
			{
				if (_refcount.Value > 0)
				{
					// A reset carries no items, so the items held before it are the ones leaving.
					if (e.Action == NotifyCollectionChangedAction.Reset) { _items.OfType<IMemorable>().ForEach(m => m.Release()); }
					if (e.OldItems != null) { e.OldItems.OfType<IMemorable>().ForEach(m => m.Release()); }
					if (e.NewItems != null) { e.NewItems.OfType<IMemorable>().ForEach(m => m.AddRef()); }
				}
				if (EnableUndoRedo)
				{
					// The null-conditional calls below allow StartEdit to yield no memento.
					var memento = _refcount.StartEdit(this);
					if (e.Action == NotifyCollectionChangedAction.Reset)
					{
						// A reset is recorded as single-item removals of the items held before it.
						for (int i = _items.Count - 1; i >= 0; i--)
						{
							memento?.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, _items[i], i));
						}
					}
					else
					{
						memento?.OnCollectionChanged(e);
					}
				}
				// The snapshot is refreshed last, because the steps above need the contents as
				// they were before the change.
				_items = this.ToList();
			};
			EnableUndoRedo = true;
		}

		internal bool EnableUndoRedo { get; set; }

		protected override void OnChanged()
		{
			_internal.Touch();
			base.OnChanged();
		}

		public IEnumerable<IBreath> Sources
		{
			get { return new IBreath[] { _internal }.Concat(this.OfType<IBreath>()); }
		}

		public int BreathCount { get; private set; }

		public void Touch()
		{
			BreathCount = Breath.SystemBreathCount;
		}

		public void AddRef()
		{
			// On the first reference the items take their own references, matching the handler's
			// check on the count.
			if (_refcount.Value == 0)
			{
				this.OfType<IMemorable>().ForEach(m => m.AddRef());
			}
			_refcount.AddRef();
		}

		public void Release()
		{
			_refcount.Release();
			// Only when the last reference goes are the items released; for example, two AddRef
			// calls and one Release leave them held.
			if (_refcount.Value == 0)
			{
				this.OfType<IMemorable>().ForEach(m => m.Release());
			}
		}

		private class Memento : MoNo.Core.Memento<FreezableCollectionEx<T>>
		{
			public void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
			{
				_dcs.Try(() => { _changeLog.Add(e); });
			}

			public override void Rollback(FreezableCollectionEx<T> self)
			{
				_dcs.Try(() =>
				{
					// The log is walked newest first, so each logged index refers to the contents
					// just after that change.
					foreach (var e in _changeLog.Reverse<NotifyCollectionChangedEventArgs>())
					{
						switch (e.Action)
						{
							case NotifyCollectionChangedAction.Add:
								self.RemoveAt(e.NewStartingIndex);
								break;
							case NotifyCollectionChangedAction.Remove:
								self.Insert(e.OldStartingIndex, (T)e.OldItems[0]);
								break;
							case NotifyCollectionChangedAction.Replace:
								self[e.OldStartingIndex] = (T)e.OldItems[0];
								break;
							case NotifyCollectionChangedAction.Move:
								throw new NotSupportedException();
							case NotifyCollectionChangedAction.Reset:
								self.Clear();
								foreach (T item in e.OldItems)
								{
									self.Add(item);
								}
								break;
						}
					}
				});
			}

			public override void Replay(FreezableCollectionEx<T> self)
			{
				_dcs.Try(() =>
				{
					foreach (var e in _changeLog)
					{
						switch (e.Action)
						{
							case NotifyCollectionChangedAction.Add:
								self.Insert(e.NewStartingIndex, (T)e.NewItems[0]);
								break;
							case NotifyCollectionChangedAction.Remove:
								self.RemoveAt(e.OldStartingIndex);
								break;
							case NotifyCollectionChangedAction.Replace:
								self[e.NewStartingIndex] = (T)e.NewItems[0];
								break;
							case NotifyCollectionChangedAction.Move:
								throw new NotSupportedException();
							case NotifyCollectionChangedAction.Reset:
								self.Clear();
								foreach (T item in e.NewItems ?? new T[0])
								{
									self.Add(item);
								}
								break;
						}
					}
				});
			}

			private readonly List<NotifyCollectionChangedEventArgs> _changeLog = new List<NotifyCollectionChangedEventArgs>();
			private readonly DuplicateCallSupressor _dcs = new DuplicateCallSupressor();

			/// <summary>
			/// The guard runs an action only when none is already running through it, and the
			/// finally block clears the flag even if the action throws.
			/// </summary>
			private class DuplicateCallSupressor
			{
				private bool _locked;

				public void Try(Action action)
				{
					if (!_locked)
					{
						_locked = true;
						try
						{
							action();
						}
						finally
						{
							_locked = false;
						}
					}
				}
			}
		}
	}	// class FreezableCollectionEx
}
