/*
 * Shares one set of scenes and one event stream across several views. AddView hooks a view's
 * events into a private MultiViewEvents, which re-raises them on Events, and adds the holder's
 * four scene groups into that view's scene graph. RemoveView undoes both steps. The registered
 * views sit in an array that each add or remove replaces with a new one rather than editing in
 * place, so Views, Cursor, Invalidate and Refresh always loop over one fixed array.
 */
using MoNo.Graphics;
using MoNo.OpenGL;
using System;
using System.Linq;
using System.Windows.Forms;

namespace MoNo.Wpf
{
	public class ViewContext : IViewContext
	{
		public ViewContext()
		{
			Events = new MultiViewEvents();
			Scenes = new SceneHolder();
		}

		/// <summary>
		/// Starts empty, so Views returns a zero-length array and Invalidate, Refresh and the
		/// Cursor setter do nothing until a view is added.
		/// </summary>
		private IView[] _views = new IView[0];
		/// <summary>
		/// A view that is already registered is skipped, so it never gets its events forwarded
		/// twice or the shared scenes added twice.
		/// </summary>
		internal void AddView(IView view)
		{
			lock (_views)
			{
				if (!_views.Contains(view))
				{
					((MultiViewEvents)Events).AddViewEvents(view.Events);

					view.SceneGraph.WorldScenes.Add(Scenes.WorldScenes);
					view.SceneGraph.CameraScenes.Add(Scenes.CameraScenes);
					view.SceneGraph.ForegroundScenes.Add(Scenes.ForegroundScenes);
					view.SceneGraph.BackgroundScenes.Add(Scenes.BackgroundScenes);

					// Builds a copy one slot longer with the new view last. For example, [A, B]
					// becomes [A, B, view].
					_views = CoreUT.MakeArray(_views.Length + 1, i => i < _views.Length ? _views[i] : view);
				}
			}
		}

		/// <summary>
		/// Does nothing when the view is not registered. Otherwise it reverses every step AddView
		/// took for that view.
		/// </summary>
		internal void RemoveView(IView view)
		{
			lock (_views)
			{
				var i = Array.IndexOf(_views, view);
				if (i != -1)
				{
					((MultiViewEvents)Events).RemoveViewEvents(view.Events);

					view.SceneGraph.WorldScenes.Remove(Scenes.WorldScenes);
					view.SceneGraph.CameraScenes.Remove(Scenes.CameraScenes);
					view.SceneGraph.ForegroundScenes.Remove(Scenes.ForegroundScenes);
					view.SceneGraph.BackgroundScenes.Remove(Scenes.BackgroundScenes);

					// Copies the entries before the removed index and shifts the later ones down
					// by one. For example, removing B from [A, B, C] (i = 1) gives i2 = 0 → A and
					// i2 = 1 → old index 2 → C. Reading Views here takes the lock again on the
					// same thread, which Monitor allows.
					_views = CoreUT.MakeArray(_views.Length - 1, i2 => i2 < i ? _views[i2] : Views[i2 + 1]);
				}
			}
		}

		/// <summary>
		/// Returns the current array itself. Later adds and removes swap in a new array, so a
		/// caller's copy keeps its contents.
		/// </summary>
		public IView[] Views { get { lock (_views) return _views; } }

		public IViewEvents Events { get; private set; }

		public ISceneHolder Scenes { get; private set; }

		/// <summary>
		/// Only views that are WinForms Controls take part. The getter reports the first such
		/// view's cursor, or null if there is none, and the setter applies the value to every such
		/// view.
		/// </summary>
		public Cursor Cursor 
		{
			get { return Views.OfType<Control>().Select(c => c.Cursor).FirstOrDefault(); } 
			set { Views.OfType<Control>().ForEach(c => c.Cursor = value); }
		}

		/// <summary>
		/// Forwards to every registered view in turn. Refresh below does the same with Refresh.
		/// </summary>
		public void Invalidate()
		{
			foreach (var v in Views)
				v.Invalidate();
		}

		public void Refresh()
		{
			foreach (var v in Views)
				v.Refresh();
		}

		/// <summary>
		/// Re-raises each subscribed view's input, paint, size, touch and gesture events as its own
		/// events, passing the original sender through so handlers can tell which view fired.
		/// </summary>
		private class MultiViewEvents : IViewEvents
		{
			public void AddViewEvents(IViewEvents e)
			{
				e.KeyDown += OnKeyDown;
				e.KeyUp += OnKeyUp;
				e.KeyPress += OnKeyPress;
				e.PreviewKeyDown += OnPreviewKeyDown;

				e.MouseClick += OnMouseClick;
				e.MouseDoubleClick += OnMouseDoubleClick;
				e.MouseDown += OnMouseDown;
				e.MouseMove += OnMouseMove;
				e.MouseUp += OnMouseUp;
				e.MouseWheel += OnMouseWheel;

				e.Paint += OnPaint;

				e.SizeChanged += OnSizeChanged;

				e.Touched += OnTouched;
				e.Gestured += OnGestured;
			}
			/// <summary>
			/// Must detach exactly the handlers AddViewEvents attached. Any handler left out here
			/// would keep forwarding that view's events after RemoveView.
			/// </summary>
			public void RemoveViewEvents(IViewEvents e)
			{
				e.KeyDown -= OnKeyDown;
				e.KeyUp -= OnKeyUp;
				e.KeyPress -= OnKeyPress;
				e.PreviewKeyDown -= OnPreviewKeyDown;

				e.MouseClick -= OnMouseClick;
				e.MouseDoubleClick -= OnMouseDoubleClick;
				e.MouseDown -= OnMouseDown;
				e.MouseMove -= OnMouseMove;
				e.MouseUp -= OnMouseUp;
				e.MouseWheel -= OnMouseWheel;

				e.Paint -= OnPaint;

				e.SizeChanged -= OnSizeChanged;

				e.Touched -= OnTouched;
				e.Gestured -= OnGestured;
			}

			public event KeyEventHandler KeyDown;
			public event KeyEventHandler KeyUp;
			public event KeyPressEventHandler KeyPress;
			public event PreviewKeyDownEventHandler PreviewKeyDown;

			public event EventHandler<ViewMouseEventArgs> MouseClick;
			public event EventHandler<ViewMouseEventArgs> MouseDoubleClick;
			public event EventHandler<ViewMouseEventArgs> MouseDown;
			public event EventHandler<ViewMouseEventArgs> MouseMove;
			public event EventHandler<ViewMouseEventArgs> MouseUp;
			public event EventHandler<ViewMouseEventArgs> MouseWheel;

			public event PaintEventHandler Paint;

			public event EventHandler SizeChanged;

			public event EventHandler<TouchEventArgs> Touched;
			public event EventHandler<GestureEventArgs> Gestured;

			/// <summary>
			/// Each handler passes the view's sender and arguments unchanged to the matching public
			/// event.
			/// </summary>
			private void OnKeyDown(object sender, KeyEventArgs e) { CtrlUT.Fire(KeyDown, sender, e); }
			private void OnKeyUp(object sender, KeyEventArgs e) { CtrlUT.Fire(KeyUp, sender, e); }
			private void OnKeyPress(object sender, KeyPressEventArgs e) { CtrlUT.Fire(KeyPress, sender, e); }
			private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e) { CtrlUT.Fire(PreviewKeyDown, sender, e); }

			private void OnMouseClick(object sender, ViewMouseEventArgs e) { CtrlUT.Fire(MouseClick, sender, e); }
			private void OnMouseDoubleClick(object sender, ViewMouseEventArgs e) { CtrlUT.Fire(MouseDoubleClick, sender, e); }
			private void OnMouseDown(object sender, ViewMouseEventArgs e) { CtrlUT.Fire(MouseDown, sender, e); }
			private void OnMouseMove(object sender, ViewMouseEventArgs e) { CtrlUT.Fire(MouseMove, sender, e); }
			private void OnMouseUp(object sender, ViewMouseEventArgs e) { CtrlUT.Fire(MouseUp, sender, e); }
			private void OnMouseWheel(object sender, ViewMouseEventArgs e) { CtrlUT.Fire(MouseWheel, sender, e); }

			private void OnPaint(object sender, PaintEventArgs e) { CtrlUT.Fire(Paint, sender, e); }

			private void OnSizeChanged(object sender, EventArgs e) { CtrlUT.Fire(SizeChanged, sender, e); }

			private void OnTouched(object sender, TouchEventArgs e) { CtrlUT.Fire(Touched, sender, e); }
			private void OnGestured(object sender, GestureEventArgs e) { CtrlUT.Fire(Gestured, sender, e); }
		}
	}
}
