/*
 * Hosts a scene graph in a Windows Forms control and renders it through a GLSceneContext, adding
 * picking, overlay drawing, image capture and view fitting. The constructor gives the camera a
 * 1.5x swelled copy of the scene bounds, builds the context from a lambda that reads this
 * control's Context, installs the standard view operation and hooks Paint to Draw. Mouse, key and
 * size events first run the base handler, then, for mouse events, raise this control's own view
 * event, and finally notify ViewManager; all but mouse move do this inside ViewEvents.Hold. Pick
 * redraws the whole graph inside a selection scope and returns what was collected.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using MoNo.Core;
using System.Diagnostics;
using MoNo.OpenGL;
using  MGL = MoNo.OpenGL.MGL;

namespace MoNo.Graphics
{
	/// <summary>
	/// 通常操作を実現したシーングラフ観察用のコントロール
	/// </summary>
	public class GLViewControl : GLControl, IView, IViewEvents
	{
		readonly SceneGraph		_sceneGraph = new SceneGraph();
		readonly GLSceneContext	_context;
		/// <summary>
		/// The boundary Fit frames; it starts as the whole scene graph and can be replaced through
		/// FitBoundary.
		/// </summary>
		IBoundary3d				_fitBoundary;
		ViewOperation			_operation;
		/// <summary>
		/// Reset and restarted on each Draw; MillisecondsPerFrame reports its elapsed time.
		/// </summary>
		Stopwatch				_stopwatch = new Stopwatch();

		public GLViewControl()
		{
			// The camera is given the scene bounds enlarged 1.5 times, while Fit frames
			// _fitBoundary instead.
			var camera = CameraFactory.NewInstance(new SwelledBoundary(_sceneGraph, 1.5), this);
			// The lambda defers reading Context until the scene context asks for it.
			_context = new GLSceneContext(() => this.Context, camera);
			_fitBoundary = _sceneGraph;
			Operation = new StandardViewOperation();
			Paint += (sender, e) => Draw();
			IsTouchEnabled = true;
		}

		/// <summary>
		/// Wraps another boundary and scales it about its center on every read, so it follows
		/// changes in the source.
		/// </summary>
		class SwelledBoundary : IBoundary3d
		{
			readonly IBoundary3d _srcBoundary;
			readonly double _magnify;

			public SwelledBoundary(IBoundary3d src, double magnify)
			{
				_srcBoundary = src;
				_magnify    = magnify;
			}

			Range Swell(Range r)
			{
				// Keeps the center and multiplies the width: the range [0, 10] with magnify 1.5
				// has center 5 and new width 15, giving [-2.5, 12.5].
				var c = r.Center;
				var d = _magnify * r.Width;
				return GeomUT.Range(c - d / 2, c + d / 2);
			}
			
			Box3d Swell(Box3d box)
			{
				return new Box3d(Swell(box.X), Swell(box.Y), Swell(box.Z));
			}
			
			Sphere3d Swell(Sphere3d sphere)
			{
				// Only the radius is scaled; the center stays put.
				return new Sphere3d(sphere.Center, _magnify * sphere.Radius);
			}
			
			public Box3d BoundingBox
			{
				get { return Swell(_srcBoundary.BoundingBox); }
			}
			
			public Sphere3d BoundingSphere
			{
				get { return Swell(_srcBoundary.BoundingSphere); }
			}
		}

		// 描画
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		void Draw()
		{
            // The attribute on Draw lets this catch receive process-corrupted-state exceptions on
            // runtimes that honor it, so they reach MGL.HandleGLException.
            try
            {
                _stopwatch.Reset();
                _stopwatch.Start();
                MGL.ClearBuffers(BackColor.ToColor4f(), 1, 0);
                GraphicsUT.InitProjection(_context);
                _sceneGraph.Draw(_context);
                _stopwatch.Stop();
            }
            catch (Exception ex)
            {
                MGL.HandleGLException("GLViewControl.Draw()", ex);
            }
		}

		#region IView member

		/// <summary>
		/// The control itself serves as its own IViewEvents.
		/// </summary>
		IViewEvents IViewContext.Events
		{
			get { return this; }
		}

		#region IViewEvents member

		public event PreviewKeyDownEventHandler PreviewKeyDown
		{
			add { base.PreviewKeyDown += value; }
			remove { base.PreviewKeyDown -= value; }
		}
		/// <summary>
		/// These view-level mouse events hide the Forms events of the same name and are raised by
		/// the On* overrides below with ViewMouseEventArgs.
		/// </summary>
		public event EventHandler<ViewMouseEventArgs> MouseDown;
		public event EventHandler<ViewMouseEventArgs> MouseUp;
		public event EventHandler<ViewMouseEventArgs> MouseClick;
		public event EventHandler<ViewMouseEventArgs> MouseDoubleClick;
		public event EventHandler<ViewMouseEventArgs> MouseMove;
		public event EventHandler<ViewMouseEventArgs> MouseWheel;

		#endregion

		public long MillisecondsPerFrame
		{
			get { return _stopwatch.ElapsedMilliseconds; }
		}

		public ISceneContext SceneContext
		{
			get { return _context; }
		}

		public ICamera Camera
		{
			get { return _context.Camera; }
		}

		public ISceneGraph SceneGraph
		{
			get { return _sceneGraph; }
		}

		ISceneHolder IViewContext.Scenes
		{
			get { return this.SceneGraph; }
		}

		public Selection Pick(int x, int y, int dx, int dy)
		{
			try
			{
				// If the context cannot be grabbed or an exception is handled, an empty Selection
				// is returned rather than null.
				if (this.GrabContext())
				{
					var selection = new Selection();
					// The selection is returned only after this using ends and BeginSelection's
					// handle is disposed.
					using (_context.BeginSelection(selection))
					{
						MGL.ClearBuffers(BackColor.ToColor4f(), 1.0, 0);
						// The selection area is centered on (x, y) and is dx by dy in size.
						GraphicsUT.InitSelection(_context, x, y, dx, dy);
						_sceneGraph.Draw(_context);
					}
					return selection;
				}
			}
			catch (Exception ex)
			{
				MGL.HandleGLException("GLViewControl.Pick()", ex);
			}
			return new Selection();
		}

		public Selection Pick(Box2i rect)
		{
			var c = rect.Center;
			var s = rect.Size;
			// Zero sizes are raised to 1: a box centered at (100,50) with size 0x8 picks at
			// (100,50) with size 1x8.
			return Pick(c.X, c.Y, s.X == 0 ? 1 : s.X, s.Y == 0 ? 1 : s.Y);
		}

		public void DrawScreenScene(IScene scene)
		{
			if (GrabContext())
			{
				// The swap before and after brackets drawing just this one scene, without
				// rerunning the whole graph as Draw does.
				SwapBuffer();
				ScreenSceneCollection.Draw(scene, _context);
				GL.glFinish();
				SwapBuffer();
			}
		}

		public void DrawWorldScene(IScene scene)
		{
			if (GrabContext())
			{
				SwapBuffer();
				// Lights come from the graph's world-scene holder, which must be a
				// WorldSceneCollection or the cast throws.
				WorldSceneCollection.Draw(scene, _context, ((WorldSceneCollection)((ISceneHolder)SceneGraph).WorldScenes).Lights);
				GL.glFinish();
				SwapBuffer();
			}
		}

		public void Fit()
		{
            using (ErrorReport.Push("GLViewControl.Fit()"))
            {
                // The graph is built first, under an error-report scope, and Breath.Increment runs
                // only when Build returns true; then the camera frames the fit boundary's sphere
                // and a repaint is requested.
                if (Builder.Build(_sceneGraph))
                {
                    Breath.Increment();
                }
			}
			_context.Camera.Fit(_fitBoundary.BoundingSphere);
			Invalidate();
		}

        public ISceneContext CreateSceneContext(ICamera camera)
        {
            // The new context shares this control's GL context but uses the given camera, which
            // must be a Camera for the cast to succeed.
            return new GLSceneContext(() => this.Context, (Camera)camera);
        }

		public Image GetImage()
		{
			// Returns null when the context cannot be grabbed.
			if (GrabContext())
			{
				return MGL.ReadColorPixelsToBitmap24bppRgb();
			}
			return null;
		}

		#region Operation 操作

		public ViewOperation Operation
		{
			get { return _operation; }
			set
			{
				// The old operation is detached before the new one is attached, so at most one
				// operation listens to this control; assigning null removes the current one.
				if (_operation != null)
				{
					_operation.DetachEventHandlers();
				}
				_operation = value;
				if (_operation != null)
				{
					_operation.AttachEventHandlers(this);
				}
			}
		}

		public IBoundary3d FitBoundary
		{
			get
			{
				return _fitBoundary;
			}
			set
			{
				_fitBoundary = value;
			}
		}

		#endregion

		#endregion

		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow keys pressed without Alt are claimed as input keys, so they reach the key
			// handlers instead of moving focus; every other key follows the base rule.
			if ((keyData & Keys.Alt) != Keys.Alt)
			{
				switch (keyData & Keys.KeyCode)
				{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					return true;
				}
			}
			return base.IsInputKey(keyData);
		}

		#region マウスハンドラを呼ぶ

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Each mouse handler runs the base handler, raises this control's view event, then
			// notifies ViewManager with the same args.
			using (ViewEvents.Hold())
			{
				base.OnMouseDown(e);
				var args = new ViewMouseEventArgs(this, e);
				CtrlUT.Fire(MouseDown, this, args);
				ViewManager.FireMouseDown(this, args);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			using (ViewEvents.Hold())
			{
				base.OnMouseUp(e);
				var args = new ViewMouseEventArgs(this, e);
				CtrlUT.Fire(MouseUp, this, args);
				ViewManager.FireMouseUp(this, args);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Unlike the other mouse handlers, move is not wrapped in ViewEvents.Hold.
			base.OnMouseMove(e);
			var args = new ViewMouseEventArgs(this, e);
			CtrlUT.Fire(MouseMove, this, args);
			ViewManager.FireMouseMove(this, args);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			using (ViewEvents.Hold())
			{
				base.OnMouseWheel(e);
				var args = new ViewMouseEventArgs(this, e);
				CtrlUT.Fire(MouseWheel, this, args);
				ViewManager.FireMouseWheel(this, args);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// A click takes focus first, so later key events are delivered to this control.
			if (!this.Focused)
			{
				this.Focus();
			}
			using (ViewEvents.Hold())
			{
				base.OnMouseClick(e);
				var args = new ViewMouseEventArgs(this, e);
				CtrlUT.Fire(MouseClick, this, args);
				ViewManager.FireMouseClick(this, args);
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			using (ViewEvents.Hold())
			{
				base.OnMouseDoubleClick(e);
				var args = new ViewMouseEventArgs(this, e);
				CtrlUT.Fire(MouseDoubleClick, this, args);
				ViewManager.FireMouseDoubleClick(this, args);
			}
		}

		#endregion

		#region キーハンドラを呼ぶ

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Key and size handlers run the base handler, then forward the same args to
			// ViewManager.
			using (ViewEvents.Hold())
			{
				base.OnKeyDown(e);
				ViewManager.FireKeyDown(this, e);
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			using (ViewEvents.Hold())
			{
				base.OnKeyUp(e);
				ViewManager.FireKeyUp(this, e);
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			using (ViewEvents.Hold())
			{
				base.OnKeyPress(e);
				ViewManager.FireKeyPress(this, e);
			}
		}

		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			using (ViewEvents.Hold())
			{
				base.OnPreviewKeyDown(e);
				ViewManager.FirePreviewKeyDown(this, e);
			}
		}

		#endregion

		protected override void OnSizeChanged(EventArgs e)
		{
			using (ViewEvents.Hold())
			{
				base.OnSizeChanged(e);
				ViewManager.FireSizeChanged(this, e);
			}
		}

		Form IView.FindForm()
		{
			return base.FindForm();
		}

		bool IView.IsTouchEnabled
		{
			get { return base.IsTouchEnabled; }
			set { base.IsTouchEnabled = value; }
		}

		bool IView.IsGestureEnabled
		{
			get { return base.IsGestureEnabled; }
			set { base.IsGestureEnabled = value; }
		}

		void IViewContext.Invalidate()
		{
			Invalidate();
		}

		#region IViewEvent member

		/// <summary>
		/// The IViewEvents key, size, paint, touch and gesture events map straight onto the
		/// control's own events.
		/// </summary>
		event KeyEventHandler IViewEvents.KeyDown
		{
			add { this.KeyDown += value; }
			remove { this.KeyDown -= value; }
		}

		event KeyEventHandler IViewEvents.KeyUp
		{
			add { this.KeyUp += value; }
			remove { this.KeyUp -= value; }
		}

		event KeyPressEventHandler IViewEvents.KeyPress
		{
			add { this.KeyPress += value; }
			remove { this.KeyPress -= value; }
		}

		event EventHandler IViewEvents.SizeChanged
		{
			add { this.SizeChanged += value; }
			remove { this.SizeChanged -= value; }
		}

		event PaintEventHandler IViewEvents.Paint
		{
			add { this.Paint += value; }
			remove { this.Paint -= value; }
		}

		event EventHandler<TouchEventArgs> IViewEvents.Touched
		{
			add { base.Touched += value; }
			remove { base.Touched -= value; }
		}

		event EventHandler<GestureEventArgs> IViewEvents.Gestured
		{
			add { base.Gestured += value; }
			remove { base.Gestured -= value; }
		}

		#endregion
	}
}
