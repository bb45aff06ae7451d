using System;
using System.Collections.Generic;

namespace MoNo.OpenGL.Impl
{
	/// <summary>
	/// Keeps one context-bound state per GL context, created lazily the first time it is used in
	/// that context.
	/// </summary>
	abstract class GLObject : MGL.IObject
	{
		private readonly Action _disposeAction;

		public GLObject(Action disposeAction)
		{
			_disposeAction = disposeAction;
		}

		public GLObject() : this(() => { })
		{
		}

		readonly Dictionary<MGL.IContext, MGL.IContextual> _contextuals = new Dictionary<MGL.IContext, MGL.IContextual>();

		public MGL.IContextual Current
		{
			get
			{
				MGL.IContextual state;
				if (!_contextuals.TryGetValue(MGL.CurrentContext, out state))
				{
					state = CreateCurrent();
					_contextuals.Add(MGL.CurrentContext, state);
				}
				return state;
			}
		}

		protected abstract MGL.IContextual CreateCurrent();

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			// Each per-context state is disposed first and then the shared action runs.
			foreach (MGL.IContextual e in _contextuals.Values) if (e != null) e.Dispose();
			_contextuals.Clear();
			_disposeAction();
		}

		/// <summary>
		/// Runs only the shared action: each per-context state has a finalizer of its own that
		/// hands its cleanup to its context.
		/// </summary>
		~GLObject()
		{
			_disposeAction();
		}
	}
}
