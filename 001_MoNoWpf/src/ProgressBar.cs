/*
 * Drives a progress bar from a bound ProgressTokenSource, and from global MoNo.Core.Progress
 * events when no token is busy. A progress fraction from 0 to 1 is mapped onto Minimum..Maximum on
 * the dispatcher, then a nested dispatcher frame is run so pending UI work is processed during
 * long work on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using MoNo.Core;
using MoNo.Ctrl;

namespace MoNo.Wpf
{
	public class ProgressBar : System.Windows.Controls.ProgressBar
	{
		/// <summary>
		/// Swapping tokens detaches the old one and resets the bar to 0, then attaches the new one
		/// and shows its current value.
		/// </summary>
		public static readonly DependencyProperty ProgressTokenSourceProperty =
			PropertyHelper<ProgressBar>.Register(o => o.ProgressTokenSource, (self, e) => {
				if (e.HasOldValue) {
					e.OldValue.ProgressChanged -= self.OnProgressChanged;
					self.UpdateProgress(0.0);
				}
				if (e.HasNewValue) {
					e.NewValue.ProgressChanged += self.OnProgressChanged;
					self.UpdateProgress(e.NewValue.CurrentValue);
				}
			});

		public ProgressTokenSource ProgressTokenSource {
			get { return GetValue(ProgressTokenSourceProperty) as ProgressTokenSource; }
			set { SetValue(ProgressTokenSourceProperty, value); }
		}

		public ProgressBar()
		{
			// Global progress is shown only while no token is set or the token is not busy.
			Loaded += (sender1, e1) => MoNo.Core.Progress.Changed += (sender, e) => {
				if (ProgressTokenSource == null || !ProgressTokenSource.IsBusy) UpdateProgress(e.Value);
			};
		}
		private void OnProgressChanged(object sender, MoNo.Ctrl.ProgressEventArgs e)
		{
			UpdateProgress(e.Value);
		}
		private void UpdateProgress(double value)
		{
			Dispatcher.Invoke(new Action(() => {
				try {
					// A value of exactly 1.0 maps back to Minimum, so a finished run empties the
					// bar; otherwise 0.5 with range 0..100 gives 50. Any exception from the update
					// is swallowed.
					var newValue = value == 1.0 ? Minimum : Minimum + value * (Maximum - Minimum);
					if (Value != newValue) Value = newValue;
				}
				catch {}
			}), DispatcherPriority.Background);

			DoEvents();
		}

		private static void DoEvents()
		{
			// Queues ExitFrames at Background priority and pushes a frame, so dispatcher work
			// queued ahead of it runs before the frame ends and control returns.
			var frame = new DispatcherFrame();
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
				new DispatcherOperationCallback(ExitFrames), frame);
			Dispatcher.PushFrame(frame);
		}

		private static object ExitFrames(object f)
		{
			((DispatcherFrame)f).Continue = false;
			return null;
		}
	}
}
