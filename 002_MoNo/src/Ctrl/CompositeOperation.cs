/*
 * Runs a sequence of operations taken from an enumerator, one after another, as one operation. The
 * outer class keeps the run state: the terminate callback and a suspended flag. The nested
 * CurrentOperation holds the enumerator, relays the active child's events and can defer Abort,
 * Suspend and Resume. Each child runs with TransitToNextOperation as its terminate callback, so a
 * finishing child advances the sequence; when the enumerator runs out, the composite calls its own
 * terminate and reports success. Calls arriving while children are being switched are queued and
 * replayed on the new child afterwards.
 */
using System;
using System.Collections.Generic;
using MoNo.Core;

namespace MoNo.Ctrl {
	public class CompositeOperation : BreathObject, IOperation {
		/// <summary>
		/// The enumerator must already sit on its first operation, with MoveNext called beforehand;
		/// an unstarted enumerator whose Current is null is rejected.
		/// </summary>
		public CompositeOperation(IEnumerator<IOperation> operations) {
			if (operations == null) {
				throw new Exception("operations == null");
			}
			else if (operations.Current == null) {
				throw new Exception("operations.Current == null");
			}
			else {
				this._current = new CurrentOperation(operations);
				// Only the wrapper's Suspended and Resumed are relayed here. A suspended child is
				// reported as Detached then Suspended, and a resumed one as Attached then Resumed.
				this._current.Suspended += (sender, e) => {
					CtrlUT.Fire(this.Detached, this);
					CtrlUT.Fire(this.Suspended, this);
				};
				this._current.Resumed += (sender, e) => {
					CtrlUT.Fire(this.Attached, this);
					CtrlUT.Fire(this.Resumed, this);
				};
			}
		}
		public bool IsAttached {
			get {
				return this._current.IsAttached;
			}
		}
		public bool IsEntered {
			get {
				return this._current.IsEntered;
			}
		}
		public bool IsSuspended {
			get {
				return this._current.IsSuspended;
			}
		}
		public event EventHandler Attached;
		public event EventHandler Detached;
		public event EventHandler Entered;
		public event EventHandler Exited;
		public event EventHandler Suspended;
		public event EventHandler Resumed;
		public event EventHandler Succeeded;
		private readonly CurrentOperation _current;

		/// <summary>
		/// Starting clears any earlier suspension and runs the current child. Attached and Entered
		/// are raised only if the child reports itself attached once its Run returns.
		/// </summary>
		public void Run(Action terminate) {
			if (terminate == null) {
				throw new Exception("terminate == null");
			}
			else {
				this._terminate = terminate;
				this._suspended = false;
				this._current.Run(this.TransitToNextOperation);
				if (this._current.IsAttached) {
					CtrlUT.Fire(this.Attached, this);
					CtrlUT.Fire(this.Entered, this);
				}
			}
		}
		/// <summary>
		/// Does nothing unless the composite is running. The terminate callback is cleared right
		/// after it is called, so a later Abort or transition becomes a no-op. The child's abort is
		/// queued rather than run directly if a transition is open.
		/// </summary>
		public void Abort() {
			if (this._terminate != null) {
				this._terminate();
				this._terminate = null;
				this._suspended = false;
				this._current.Abort();
				CtrlUT.Fire(this.Detached, this);
				CtrlUT.Fire(this.Exited, this);
			}
		}
		public void Suspend() {
			// The flag keeps repeated Suspend calls, or repeated Resume calls, from reaching the
			// child twice in a row.
			if (this._terminate != null && !this._suspended) {
				this._suspended = true;
				this._current.Suspend();
			}
		}
		public void Resume() {
			if (this._terminate != null && this._suspended) {
				this._suspended = false;
				this._current.Resume();
			}
		}
		private Action _terminate;
		private bool _suspended;

		/// <summary>
		/// Each child calls this as its terminate callback. Opening the transition makes Abort,
		/// Suspend and Resume on the wrapper queue up instead of reaching the child being replaced.
		/// ExitTransition in the finally block replays them on whichever child is current, even
		/// after an exception.
		/// </summary>
		private void TransitToNextOperation() {
			if (this._terminate != null) {
				try {
					this._current.EnterTransition();
					if (this._current.MoveNext()) {
						this._current.Run(this.TransitToNextOperation);
					}
					else if (this._terminate != null) {
						this._terminate();
						this._terminate = null;
						// On normal completion listeners get Succeeded and then Exited; Abort
						// raises Detached and Exited instead.
						CtrlUT.Fire(this.Succeeded, this);
						CtrlUT.Fire(this.Exited, this);
					}
				}
				catch (Exception e) {
					// Unwraps to the innermost exception so the message box shows the root cause's
					// type, message and stack trace. The composite is then aborted; because the
					// transition is still open, the child's Abort is queued and ExitTransition
					// carries it out.
					while (e.InnerException != null) {
						e = e.InnerException;
					}
					System.Windows.Forms.MessageBox.Show(
						e.Message + "\n" + e.StackTrace,
						e.GetType().ToString(),
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Error
					);
					this.Abort();
				}
				finally {
					this._current.ExitTransition();
				}
			}
		}
		public IEnumerable<IBreath> Sources {
			get {
				yield return this._current;
			}
		}

		/// <summary>
		/// Wraps the operation enumerator. A null _operations marks it as exhausted; from then on
		/// every member does nothing or reports false.
		/// </summary>
		private class CurrentOperation : BreathObject, IOperation {
			public CurrentOperation(IEnumerator<IOperation> operations) {
				this._operations = operations;
				// Subscribes to the first child's events at once, since the enumerator is already
				// positioned.
				this.Attach();
			}
			private IEnumerator<IOperation> _operations;

			/// <summary>
			/// Unsubscribes from the finished child before advancing, because Detach works through
			/// Current. On exhaustion the enumerator is dropped, so later calls return false
			/// without touching it again.
			/// </summary>
			public bool MoveNext() {
				if (this._operations != null) {
					this.Detach();
					if (this._operations.MoveNext()) {
						this.Attach();
						return true;
					}
					else {
						this._operations = null;
						return false;
					}
				}
				else {
					return false;
				}
			}
			public void EnterTransition() {
				if (this._operations != null) {
					if (this._queue == null) {
						this._queue = new Queue<CurrentOperation.Method>();
					}
				}
			}
			/// <summary>
			/// Replays deferred calls on the current child in the order they arrived. For example,
			/// a Suspend then an Abort queued during a switch become Suspend and Abort on the new
			/// child. The queue is discarded even if a replayed call throws.
			/// </summary>
			public void ExitTransition() {
				if (this._operations != null) {
					if (this._queue != null) {
						try {
							while (this._queue.Count != 0) {
								switch (this._queue.Dequeue()) {
								case Method.Abort:
									this._operations.Current.Abort();
									break;
								case Method.Suspend:
									this._operations.Current.Suspend();
									break;
								case Method.Resume:
									this._operations.Current.Resume();
									break;
								default:
									break;
								}
							}
						}
						finally {
							this._queue = null;
						}
					}
				}
			}

			/// <summary>
			/// These state properties report false once the enumerator is exhausted or has no
			/// current child; otherwise they mirror the child.
			/// </summary>
			public bool IsAttached {
				get {
					if (this._operations == null || this._operations.Current == null) {
						return false;
					}
					else {
						return this._operations.Current.IsAttached;
					}
				}
			}
			public bool IsEntered {
				get {
					if (this._operations == null || this._operations.Current == null) {
						return false;
					}
					else {
						return this._operations.Current.IsEntered;
					}
				}
			}
			public bool IsSuspended {
				get {
					if (this._operations == null || this._operations.Current == null) {
						return false;
					}
					else {
						return this._operations.Current.IsSuspended;
					}
				}
			}

			public event EventHandler Attached;
			public event EventHandler Detached;
			public event EventHandler Entered;
			public event EventHandler Exited;
			public event EventHandler Suspended;
			public event EventHandler Resumed;
			public event EventHandler Succeeded;

			public void Run(Action terminate) {
				if (this._operations != null) {
					if (this._operations.Current != null) {
						this._operations.Current.Run(terminate);
					}
				}
			}
			/// <summary>
			/// While a transition is open the call is only recorded; otherwise it goes straight to
			/// the current child. Suspend and Resume below follow the same pattern.
			/// </summary>
			public void Abort() {
				if (this._operations != null) {
					if (this._queue != null) {
						this._queue.Enqueue(Method.Abort);
					}
					else {
						this._operations.Current.Abort();
					}
				}
			}
			public void Suspend() {
				if (this._operations != null) {
					if (this._queue != null) {
						this._queue.Enqueue(Method.Suspend);
					}
					else {
						this._operations.Current.Suspend();
					}
				}
			}
			public void Resume() {
				if (this._operations != null) {
					if (this._queue != null) {
						this._queue.Enqueue(Method.Resume);
					}
					else {
						this._operations.Current.Resume();
					}
				}
			}
			private enum Method {
				Abort,
				Suspend,
				Resume
			}
			private Queue<Method> _queue;

			/// <summary>
			/// Subscribes to all seven child events. Detach removes the same handlers, so a
			/// replaced child stays unwired after MoveNext.
			/// </summary>
			private void Attach() {
				if (this._operations != null && this._operations.Current != null) {
					this._operations.Current.Attached += this.Current_Attached;
					this._operations.Current.Detached += this.Current_Detached;
					this._operations.Current.Entered += this.Current_Entered;
					this._operations.Current.Exited += this.Current_Exited;
					this._operations.Current.Suspended += this.Current_Suspended;
					this._operations.Current.Resumed += this.Current_Resumed;
					this._operations.Current.Succeeded += this.Current_Succeeded;
				}
			}
			private void Detach() {
				if (this._operations != null && this._operations.Current != null) {
					this._operations.Current.Attached -= this.Current_Attached;
					this._operations.Current.Detached -= this.Current_Detached;
					this._operations.Current.Entered -= this.Current_Entered;
					this._operations.Current.Exited -= this.Current_Exited;
					this._operations.Current.Suspended -= this.Current_Suspended;
					this._operations.Current.Resumed -= this.Current_Resumed;
					this._operations.Current.Succeeded -= this.Current_Succeeded;
				}
			}
			/// <summary>
			/// The relays keep the child as the sender rather than substituting this wrapper.
			/// </summary>
			private void Current_Attached(object sender, EventArgs e) {
				CtrlUT.Fire(this.Attached, sender, e);
			}
			private void Current_Detached(object sender, EventArgs e) {
				CtrlUT.Fire(this.Detached, sender, e);
			}
			private void Current_Entered(object sender, EventArgs e) {
				CtrlUT.Fire(this.Entered, sender, e);
			}
			private void Current_Exited(object sender, EventArgs e) {
				CtrlUT.Fire(this.Exited, sender, e);
			}
			private void Current_Suspended(object sender, EventArgs e) {
				CtrlUT.Fire(this.Suspended, sender, e);
			}
			private void Current_Resumed(object sender, EventArgs e) {
				CtrlUT.Fire(this.Resumed, sender, e);
			}
			private void Current_Succeeded(object sender, EventArgs e) {
				CtrlUT.Fire(this.Succeeded, sender, e);
			}

			/// <summary>
			/// Yields the current child while the enumerator lasts, and nothing afterwards.
			/// </summary>
			public IEnumerable<IBreath> Sources {
				get {
					if (this._operations != null) {
						yield return this._operations.Current;
					}
				}
			}
		}
	}
}
