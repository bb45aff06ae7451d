/*
 * A node in a tree of handles that routes mouse events and holds four scene layers. Each On*
 * method handles an event in three stages: the Preview event, then every child in list order
 * (recursively), then the node's own event. Once a listener sets Handled, every remaining stage is
 * skipped. A node takes part only when TargetViews is null or contains the sending view. The scene
 * collections belong to a private SceneHolder and are drawn by the hosting HandleOperation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MoNo.Core;
using MoNo.Graphics;

namespace MoNo.Ctrl {
	public class Handle : BreathObject, ISceneHolder {
		public List<Handle> Handles {
			get {
				return this._items;
			}
		}
		private readonly List<Handle> _items = new List<Handle>();
		/// <summary>
		/// Null means every view. An array restricts event routing here and drawing in
		/// HandleOperation to the listed views, and an empty array excludes all views.
		/// </summary>
		public IView[] TargetViews { get; set; }

		public event EventHandler<HandleMouseEventArgs> MouseMovePreview;
		public event EventHandler<HandleMouseEventArgs> MouseDownPreview;
		public event EventHandler<HandleMouseEventArgs> MouseUpPreview;
		public event EventHandler<HandleMouseEventArgs> MouseClickPreview;
		public event EventHandler<HandleMouseEventArgs> MouseDoubleClickPreview;
		public event EventHandler<HandleMouseEventArgs> MouseMove;
		public event EventHandler<HandleMouseEventArgs> MouseDown;
		public event EventHandler<HandleMouseEventArgs> MouseUp;
		public event EventHandler<HandleMouseEventArgs> MouseClick;
		public event EventHandler<HandleMouseEventArgs> MouseDoubleClick;

		internal void OnMouseMove(IView sender, HandleMouseEventArgs e) {
			// Take a root with children A and B. An unhandled move reaches the root's
			// MouseMovePreview, then A's stages, then B's stages, and finally the root's
			// MouseMove. Parents thus see a preview before their children and the plain event
			// after them.
			if (this.TargetViews == null || this.TargetViews.Contains(sender)) {
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseMovePreview, sender, e);
				}
				if (!e.Handled) {
					this.Handles.ForEach(handle => handle.OnMouseMove(sender, e));
				}
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseMove, sender, e);
				}
			}
		}
		internal void OnMouseDown(IView sender, HandleMouseEventArgs e) {
			if (this.TargetViews == null || this.TargetViews.Contains(sender)) {
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseDownPreview, sender, e);
				}
				if (!e.Handled) {
					this.Handles.ForEach(handle => handle.OnMouseDown(sender, e));
				}
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseDown, sender, e);
				}
			}
		}
		internal void OnMouseUp(IView sender, HandleMouseEventArgs e) {
			if (this.TargetViews == null || this.TargetViews.Contains(sender)) {
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseUpPreview, sender, e);
				}
				if (!e.Handled) {
					this.Handles.ForEach(handle => handle.OnMouseUp(sender, e));
				}
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseUp, sender, e);
				}
			}
		}
		protected internal void OnMouseClick(IView sender, HandleMouseEventArgs e) {
			if (this.TargetViews == null || this.TargetViews.Contains(sender)) {
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseClickPreview, sender, e);
				}
				if (!e.Handled) {
					this.Handles.ForEach(handle => handle.OnMouseClick(sender, e));
				}
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseClick, sender, e);
				}
			}
		}
		internal void OnMouseDoubleClick(IView sender, HandleMouseEventArgs e) {
			if (this.TargetViews == null || this.TargetViews.Contains(sender)) {
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseDoubleClickPreview, sender, e);
				}
				if (!e.Handled) {
					this.Handles.ForEach(handle => handle.OnMouseDoubleClick(sender, e));
				}
				if (!e.Handled) {
					CtrlUT.Fire(this.MouseDoubleClick, sender, e);
				}
			}
		}

		/// <summary>
		/// These four properties only forward to the SceneHolder, one layer each.
		/// </summary>
		public BoundarySceneCollection WorldScenes {
			get {
				return this._scenes.WorldScenes;
			}
		}
		public SceneCollection ForegroundScenes {
			get {
				return this._scenes.ForegroundScenes;
			}
		}
		public SceneCollection BackgroundScenes {
			get {
				return this._scenes.BackgroundScenes;
			}
		}
		public SceneCollection CameraScenes {
			get {
				return this._scenes.CameraScenes;
			}
		}
		private readonly ISceneHolder _scenes = new SceneHolder();
	}
}
