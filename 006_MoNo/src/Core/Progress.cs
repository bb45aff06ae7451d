/*
 * Reports nested progress of long operations as a fraction of a whole. Start opens a root frame,
 * and Push opens a child frame sized to the parent's pending step. Step completes the pending step
 * and sets the weight of the next one. Disposing the returned object closes the frame and credits
 * the parent with the child's full share. Changed fires when the root frame opens or closes and
 * when a captioned child opens, otherwise at most once per interval, and a posted abort is thrown
 * from the next step or nested close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using MoNo.Core;

namespace MoNo.Core
{
	public class ProgressAbortException : Exception
	{
		public ProgressAbortException() : base()
		{
		}
	}

	public class ProgressEventArgs : EventArgs
	{
		private readonly double _value;
		private readonly string _caption;

		public ProgressEventArgs(double val, string caption)
		{
			_value = val;
			_caption = caption;
		}

		public double Value {
			get { return _value; }
		}

		public string Caption {
			get { return _caption; }
		}
	}

	public static class Progress
	{
		private class ProgressObj : IProgress
		{
			private readonly bool _active;

			public ProgressObj(string caption, bool start)
			{
				if (_suspended) return;
				_active = start ? PushRootFrame(caption) : PushStackFrame(caption);
			}

			public void Step(double stepweight)
			{
				if (_active) SetStepWeight(stepweight);
			}

			public void Dispose()
			{
				if (_active) PopStackFrame();//using()～中で終了
			}
		}

		private class Frame
		{
			public double Value;
			public readonly double StepWeight;
			public readonly string Caption;

			public Frame(double progress, double weight, string caption)
			{
				Value = progress;
				StepWeight = weight;
				Caption = caption;
			}
		}
		private static readonly Stack<Frame> _stack = new Stack<Frame>();
		private static readonly Stopwatch _watch = new Stopwatch();
		private static double _stepweight = 0.0;
		private static int _interval = 1000;
		private static bool _abort = false;
		private static bool _suspended = false;

		public static event EventHandler<ProgressEventArgs> Changed;

		//パラメータ --------------------------------------------------------------
		public static int IntervalMilliseconds {
			get { return _interval; }
			set { _interval = value; }
		}

		//プロパティ -----------------------------------------------------------------------
		public static bool IsBusy {
			get { return _stack.Count != 0; }
		}

		public static bool IsAborting {
			get { return _abort; }
		}

		public static double Value {
			// Kept below 1 while work is running, so 1.0 shows only once the root frame is closed.
			get { return (_stack.Count != 0) ? Math.Min(_stack.Peek().Value, 0.99999) : 1.0; }
		}

		public static string Caption {
			get { return (_stack.Count != 0) ? _stack.Peek().Caption : ""; }
		}

		//ステップ -----------------------------------------------------------------------
		public static void PostAbort()
		{
			_abort = true;
		}

		//ディスパッチイベント -----------------------------------------------------------------------
		private static void FireChanged()
		{
			if (Changed != null) Changed(null, new ProgressEventArgs(Value, Caption));
		}

		private static void FireChangedIfElapsed()
		{
			// The stack is cleared before throwing, so frames disposed as the exception unwinds
			// find it empty and do nothing.
			if (_abort) {
				_abort = false;
				_watch.Reset();
				_stack.Clear();
				FireChanged();
				throw new ProgressAbortException();
			}
			if (Changed != null && _watch.ElapsedMilliseconds > _interval) {
				FireChanged();
				_watch.Reset();
				_watch.Start();
			}
		}

		private static void SetStepWeight(double stepweight)
		{
			if (_stack.Count != 0) {
				if (_stepweight > 0) {
					var top = _stack.Peek();
					// Completes the previous step. For example, frame weight 0.5 and step weight
					// 0.2 add 0.1 to the frame's value.
					top.Value += top.StepWeight * _stepweight;
					FireChangedIfElapsed();
				}
				_stepweight = stepweight;
			}
		}

		private static bool PushRootFrame(string caption)
		{
			if (_suspended) return false;

			if (_stack.Count == 0) {
				_abort = false;
				_stepweight = 0;
				_stack.Push(new Frame(0.0, 1.0, caption));
				_watch.Start();
				FireChanged();
				return true;
			} else {
				// A Start inside running work opens no frame. It completes the pending step and
				// leaves the next step weightless.
				SetStepWeight(0.0);
				return false;
			}
		}

		private static bool PushStackFrame(string caption)
		{
			if (_suspended) return false;

			// A child needs a pending step with weight; otherwise it is inactive, and its Step and
			// Dispose do nothing. A null caption reuses the parent's caption and fires no event.
			if (_stack.Count != 0 && _stepweight > 0) {
				var top = _stack.Peek();
				var frame = new Frame(top.Value, top.StepWeight * _stepweight, caption == null ? top.Caption : caption);
				_stack.Push(frame);
				_stepweight = 0;
				if (caption != null) FireChanged();
				return true;
			} else {
				return false;
			}
		}

		private static void PopStackFrame()
		{
			if (_suspended) return;

			if (_stack.Count == 1) {
				_abort = false;
				_stepweight = 0;
				_stack.Clear();
				FireChanged();
				_watch.Reset();
			} else {
				if (_stack.Count >= 2) {
					double weight = _stack.Pop().StepWeight;
					// The parent gains the child's whole weight however far the child's own steps
					// got, because the child's value is never copied back.
					_stack.Peek().Value += weight;
					_stepweight = 0;//ステップは意図的にに少し残してたかも知れないから、完全に完了ここにしとく
					FireChangedIfElapsed();
				}
			}
		}

		public static IProgress Start(string caption)
		{
			return new ProgressObj(caption, true);
		}
		public static IProgress Push(string caption)
		{
			return new ProgressObj(caption, false);
		}
		public static IProgress Push()
		{
			return Progress.Push(null);
		}
	}
}
