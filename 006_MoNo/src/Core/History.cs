/*
 * Records edits as episodes of mementos, one memento per changed object, and walks them back and
 * forth for undo and redo. Objects ask GetMemento for their memento before they change; the first
 * request in an episode starts it, so it sees the state from before the change. Commit ends every
 * memento and appends the episode. Undo and Cancel roll episodes back and Redo replays them, each
 * inside EnterExclusive so the changes they make are not recorded again. _history holds committed
 * episodes, and _current gathers the uncommitted edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MoNo.Core.NullableExtensions;

namespace MoNo.Core
{
	public class Episode : Dictionary<IMemorable, IMemento>
	{
	}

	public class History
	{
		private readonly EpisodeCollection _history = new EpisodeCollection();
		private Episode _current = new Episode();
		/// <summary>
		/// _now is the index in _history of the newest applied episode, or -1 when none is applied.
		/// Episodes after it form the redo tail.
		/// </summary>
		private int _now = -1;
		/// <summary>
		/// Commit and Redo raise _age, and Undo of a committed episode lowers it, so _age tells
		/// which state the data is in.
		/// </summary>
		private int _age;
		private int _capacity = 16;
		private bool _enabled = true;
		private bool _busy;

		//------------------

		public static History ActiveHistory { get; set; }

		/// <summary>Activeなヒストリを確定する。</summary>
		/// <returns>Activeなヒストリがあった場合はtrue。</returns>
		public static bool CommitActiveHistory()
		{
			return ActiveHistory.DoOr(h => h.Commit(), CoreUT.Build);
		}

		/// <summary>Activeなヒストリをキャンセルする。</summary>
		/// <returns>Activeなヒストリがあった場合はtrue。</returns>
		public static bool CancelActiveHistory()
		{
			return ActiveHistory.DoOr(h => h.Cancel(), CoreUT.Build);
		}

		/// <summary>ActiveなヒストリのUndoを実行する。</summary>
		public static void UndoActiveHistory()
		{
			if (ActiveHistory != null) ActiveHistory.Undo();
		}

		/// <summary>ActiveなヒストリのRedo実行する。</summary>
		public static void RedoActiveHistory()
		{
			if (ActiveHistory != null) ActiveHistory.Redo();
		}

		// ヒストリ用の参照カウンタの取り扱い。

		public static void AddRef(object obj)
		{
			CoreUT.As<IMemorable>(obj, m => m.AddRef());
		}

		public static void Release(object obj)
		{
			CoreUT.As<IMemorable>(obj, m => m.Release());
		}

		/// <summary>
		/// Null sequences are ignored, as in the other three helpers.
		/// </summary>
		public static void AddRefItems<T>(IEnumerable<T> seq)
		{
			if (seq != null) {
				foreach (T item in seq) AddRef(item);
			}
		}

		public static void ReleaseItems<T>(IEnumerable<T> seq)
		{
			if (seq != null) {
				foreach (T item in seq) Release(item);
			}
		}

		public static void AddRefItems(IEnumerable seq)
		{
			if (seq != null) {
				foreach (object item in seq) AddRef(item);
			}
		}

		public static void ReleaseItems(IEnumerable seq)
		{
			if (seq != null) {
				foreach (object item in seq) Release(item);
			}
		}

		//------------------

		public event EventHandler AgeChanged;
		public event EventHandler Undone;
		public event EventHandler Redone;
		public event EventHandler Committed;
		public event EventHandler Canceled;

		private void FireAgeChanged()
		{
			if (AgeChanged != null) AgeChanged(this, EventArgs.Empty);
		}

		private void FireUndone()
		{
			if (Undone != null) Undone(this, EventArgs.Empty);
		}

		private void FireRedone()
		{
			if (Redone != null) Redone(this, EventArgs.Empty);
		}

		private void FireCommitted()
		{
			if (Committed != null) Committed(this, EventArgs.Empty);
		}

		private void FireCanceled()
		{
			if (Canceled != null) Canceled(this, EventArgs.Empty);
		}

		private class LockObj : IDisposable
		{
			private readonly History _history;
			private readonly bool _enabled;

			public LockObj(History history)
			{
				_history = history;
				_enabled = history.Enabled;
				_history.Enabled = false;
			}

			public void Dispose()
			{
				_history.Enabled = _enabled;
			}
		}
		/// <summary>
		/// Remembers the current Enabled value and restores it on disposal, so nested locks leave
		/// recording as it was before the outermost lock.
		/// </summary>
		public IDisposable Lock()
		{
			return new LockObj(this);
		}

		private IDisposable EnterExclusive()
		{
			// While _busy is set, GetMemento returns null, so changes made by rollback or replay
			// are not recorded as new edits.
			if (_busy) throw new InvalidOperationException("The history is busy.");
			_busy = true;
			return CoreUT.MakeDisposable(() =>
			{
				_busy = false;
			});
		}

		internal TMemento GetMemento<TMemento>(IMemorable key)  where TMemento : class, IMemento, new()
		{
			// Returns null when recording is disabled or busy, so callers must handle a null
			// memento. Otherwise the same memento is returned for a key for the rest of the
			// episode.
			if (_enabled && !_busy) {
				IMemento memoryObj;
				if (!_current.TryGetValue(key,out memoryObj)) {
					memoryObj = new TMemento();
					_current.Add(key, memoryObj);
					memoryObj.Start(key);
				}
				return memoryObj as TMemento;
			} else {
				return default(TMemento);
			}
		}

		//--------------

		private bool CurrentEpisodeIsEmpty {
			get { return _current.Count == 0; }
		}

		/// <summary>現在の編集区間を確定し、Redoできる編集区間を破棄する。</summary>
		public void Commit()
		{
			if (_busy) return;

			Builder.Run();
			if (!CurrentEpisodeIsEmpty) {
				using (EnterExclusive()) {
					EndSession();

					// The pre-increment makes _now the slot for the new episode. Any episodes from
					// that slot on were undone and are dropped, so _now equals _history.Count
					// afterwards.
					if (++_now < _history.Count) _history.RemoveRange(_now, _history.Count - _now);

					// Trims the oldest episodes to leave room for one. With capacity 16 and 16
					// episodes, one is removed, _now becomes 15, and the new episode is added at
					// index 15.
					if (_history.Count >= _capacity) {
						_history.RemoveRange(0, _history.Count - _capacity + 1);
						_now = _history.Count;
					}

					_history.Add(_current);
					_current = new Episode();

					++_age;
				}
				// Events fire after the exclusive scope ends, so handlers may call Commit, Undo or
				// Redo again.
				FireCommitted();
				FireAgeChanged();
			}
		}

		/// <summary>1つ前の編集区間に戻す。</summary>
		public void Undo()
		{
			if (_busy) return;

			if (CanUndo) {
				using (EnterExclusive()) {
					// Uncommitted edits are undone first, without touching _now or _age. Undo
					// steps back through committed episodes only when the current episode is
					// empty.
					if (!CurrentEpisodeIsEmpty) {
						// 現在の編集中のヒストリに戻す。
						EndSession();
						Rollback(_current);
					} else {
						// 1つ前のヒストリに戻す
						Rollback(_history[_now--]);
						--_age;
					}
					
					Builder.Run();

					// 編集中のヒストリをクリアする。
					_current = new Episode();
				}
				FireUndone();
				FireAgeChanged();
			}
		}

		/// <summary>1つやり直した編集を再実行する。</summary>
		public void Redo()
		{
			if (_busy) return;

			if (CanRedo) {
				using (EnterExclusive()) {
					if (!CurrentEpisodeIsEmpty) {
						// 現在の編集中のヒストリをRollBackする。
						Rollback(_current);
					}

					// CanRedo requires an empty current episode, and _now + 1 is then a valid
					// index into _history.
					Replay(_history[++_now]);
					++_age;

					Builder.Run();

					// 編集中のヒストリをクリアする。
					_current = new Episode();
				}
				FireRedone();
				FireAgeChanged();
			}
		}

		/// <summary>現在の編集内容を破棄する。</summary>
		public void Cancel()
		{
			if (_busy) return;

			if (CanCancel) {
				using (EnterExclusive()) {
					// Only the uncommitted edits are rolled back; committed episodes, _now and
					// _age stay unchanged.
					Rollback(_current);
					Builder.Run();
					_current = new Episode();
				}
				FireCanceled();
			}
		}

		/// <summary>ヒストリの全てを破棄する。</summary>
		public void Clear()
		{
			// Clear skips the busy check and rolls nothing back, so the current data stays as it
			// is.
			_history.Clear();
			_current = new Episode();
			_now = -1;
			_age = 0;
			FireAgeChanged();
		}

		public IEpisodeCollection Episodes {
			get { return _history; }
		}

		public Episode CurrentEpisode {
			get { return _current; }
		}

		public int CurrentAge {
			get { return _age; }
		}

		/// <summary>ヒストリの記録最大数を取得または設定する。</summary>
		public int Capacity {
			get { return _capacity; }
			set
			{
				_capacity = value;
				// Uses the same trim as Commit, leaving room for one more episode, so after
				// setting capacity 4 on 10 episodes only 3 remain and _now, if it was 9, is 2.
				if (_history.Count >= _capacity) {
					_now = Math.Max(_now - (_history.Count - _capacity + 1), -1);
					_history.RemoveRange(0, _history.Count - _capacity + 1);
				}
			}
		}

		/// <summary>ヒストリが記録可能な時にtrue、不能な時にfalseを取得または設定する。</summary>
		public bool Enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>ActiveHistoryとして選択されているならtrueを返す。</summary>
		public bool IsActive {
			get { return ReferenceEquals(ActiveHistory, this); }
		}

		/// <summary>編集ヒストリの記録作業中はtrueを返す。</summary>
		public bool IsBusy {
			get { return _busy; }
		}
		/// <summary>Undoを実行可能であればtrueを返す。</summary>
		public bool CanUndo {
			get { return !CurrentEpisodeIsEmpty || _now >= 0; }
		}
		/// <summary>Redoを実行可能であればtrueを返す。</summary>
		public bool CanRedo {
			// Pending edits block redo; they must be committed or canceled first.
			get { return CurrentEpisodeIsEmpty && _now < _history.Count - 1; }
		}
		/// <summary>Cancelを実行可能であればtrueを返す。</summary>
		public bool CanCancel {
			get { return !CurrentEpisodeIsEmpty; }
		}

		private class EpisodeCollection : List<Episode>, IEpisodeCollection
		{
		}
		public void DumpCurrentEpisode(System.IO.TextWriter writer)
		{
			writer.WriteLine("*** History Dump: age = {0}, index = {1} ***", _age, _now);
			foreach (KeyValuePair<IMemorable, IMemento> p in _current) {
				writer.WriteLine("{0}: {1}", p.Key, p.Value);
			}
		}
		/// <summary>お膳立てされたMementもを呼び出して操作の記録を完了する。</summary>
		private void EndSession()
		{
			foreach (var episode in _current) {
				episode.Value.End(episode.Key);
			}
		}

		/// <summary>Rollbackメソッドを呼び出して、編集履歴を辿って戻す。</summary>
		private static void Rollback(Episode episode)
		{
			// Each rolled-back object that is an IBreath is touched, which refreshes its breath
			// count.
			foreach (var item in episode) {
				item.Value.Rollback(item.Key);
				var breath = item.Key as IBreath;
				if (breath != null) breath.Touch();
			}
		}

		/// <summary>Replayメソッドを呼び出して、編集履歴を辿ってやり直す。</summary>
		private static void Replay(Episode episode)
		{
			foreach (var item in episode) {
				item.Value.Replay(item.Key);
				var breath = item.Key as IBreath;
				if (breath != null) breath.Touch();
			}
		}
	}
}
