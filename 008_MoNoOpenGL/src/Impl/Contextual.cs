/*
 * Base for GL resources that belong to one render context: it captures the context at construction
 * and frees the resource either immediately or by posting the disposer to that context.
 */
using System;
using MoNo.OpenGL;

namespace MoNo.OpenGL.Impl
{
	abstract class Contextual : MGL.IContextual
	{
		readonly MGL.IContext _rc;
		bool _disposed = false;
		protected abstract Action DisposingAction { get; }

		public Contextual(MGL.IContext rc)
		{
			_rc = rc;
		}
		public Contextual() : this(MGL.CurrentContext) { }

		~Contextual()
		{
			if (!_disposed)
			{
				_rc.PostDisposer(DisposingAction);
			}
		}

		public MGL.IContext Context { get { return _rc; } }

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			if (!_disposed)
			{
				_disposed = true;
				// The disposer runs directly only on a non-background thread whose current context
				// is the owning one. Every other case, including the finalizer, posts it to the
				// owning context instead.
				if (_rc == MGL.CurrentContext && !System.Threading.Thread.CurrentThread.IsBackground)
				{
					DisposingAction();
				}
				else
				{
					_rc.PostDisposer(DisposingAction);
				}
			}
		}
	}
}
