/*
 * An operation gets a view context of its own on top of a parent. Its scenes, events and cursor
 * come from an Operation created against that parent, while invalidate and refresh calls pass up
 * to the parent. On abort or termination the Operation is aborted and dropped, and the matching
 * event fires. Dispose does the same but raises no event.
 */
using System;
using System.Windows.Forms;

using MoNo.Core;
using MoNo.Core.NullableExtensions;
using MoNo.Ctrl;
using MoNo.Graphics;

namespace MoNo.Wpf
{
	public class OperationContext : IViewContext, IOperationContext, IDisposable
	{
		public event EventHandler Aborted;
		public event EventHandler Terminated;

		public OperationContext(IViewContext parent)
		{
			_parent = parent;
			// With no parent no Operation exists, so Events, Scenes and the Cursor getter return
			// null.
			if (_parent != null)
			{
				_operation = new Operation(_parent);
				_operation.Run(() => { });
			}
		}

		public IViewEvents Events
		{
			get { return _operation; }
		}

		public ISceneHolder Scenes
		{
			get { return _operation; }
		}

		public void Invalidate()
		{
			if (_parent != null) { _parent.Invalidate(); }
		}

		public void Refresh()
		{
			if (_parent != null) { _parent.Refresh(); }
		}

		public Cursor Cursor
		{
			get { return _operation?.Cursor; }
			set { _operation.Do(o => { o.Cursor = value; }); }
		}

		void IOperationContext.ViewInvalidate()
		{
			Invalidate();
		}

		void IOperationContext.OnAborted()
		{
			_operation.Do(o => { o.Abort(); });
			_operation = null;
			Aborted.Fire(this);
		}

		void IOperationContext.OnTerminated()
		{
			_operation.Do(o => { o.Abort(); });
			_operation = null;
			Terminated.Fire(this);
		}

		void IDisposable.Dispose()
		{
			_operation.Do(o => { o.Abort(); });
			_operation = null;
		}

		private readonly IViewContext _parent;
		private Operation _operation;
	}	// class OperationContext
}
