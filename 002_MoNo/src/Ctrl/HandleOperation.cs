/*
 * An operation that hosts a tree of handles under a private root. Each of its four scene layers
 * draws the tree for the view being painted. Each mouse event is wrapped in a fresh
 * HandleMouseEventArgs and routed from the root, so Handled never carries over between events. The
 * other constructors first wrap an event source, control or view in a ViewProxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoNo.Core;
using MoNo.Graphics;

namespace MoNo.Ctrl {
	public class HandleOperation : Operation {
		private readonly Handle _rootHandle = new Handle();

		public HandleOperation(IViewContext parent, params Handle[] handles) 
			: base(parent) {
			this._rootHandle.Handles.AddRange(handles);
			this.WorldScenes.Add(sc => DrawScenes(
				this._rootHandle,
				handle => handle.WorldScenes,
				sc
			));
			this.ForegroundScenes.Add(sc => DrawScenes(
				this._rootHandle,
				handle => handle.ForegroundScenes,
				sc
			));
			this.BackgroundScenes.Add(sc => DrawScenes(
				this._rootHandle,
				handle => handle.BackgroundScenes,
				sc
			));
			this.CameraScenes.Add(sc => DrawScenes(
				this._rootHandle,
				handle => handle.CameraScenes,
				sc
			));

			this.MouseMove += (sender, e) => {
				this._rootHandle.OnMouseMove((IView)sender, new HandleMouseEventArgs((IView)sender, e));
			};
			this.MouseDown += (sender, e) => {
				this._rootHandle.OnMouseDown((IView)sender, new HandleMouseEventArgs((IView)sender, e));
			};
			this.MouseUp += (sender, e) => {
				this._rootHandle.OnMouseUp((IView)sender, new HandleMouseEventArgs((IView)sender, e));
			};
			this.MouseClick += (sender, e) => {
				this._rootHandle.OnMouseClick((IView)sender, new HandleMouseEventArgs((IView)sender, e));
			};
			this.MouseDoubleClick += (sender, e) => {
				this._rootHandle.OnMouseDoubleClick((IView)sender, new HandleMouseEventArgs((IView)sender, e));
			};
		}
		/// <summary>
		/// Draws each child's scene and then that child's subtree, depth first, so a parent is
		/// drawn before its children. The handle passed in is only filtered; its own scenes are not
		/// drawn. A handle whose TargetViews exclude the view, matched by reference on
		/// SceneContext, skips its entire subtree.
		/// </summary>
		private static void DrawScenes(
			Handle self, Func<Handle, IScene> getScene, ISceneContext sc) {
			if (self.TargetViews == null
				|| self.TargetViews.Any(view => (object)view.SceneContext == (object)sc)) {
				foreach (Handle handle in self.Handles) {
					if (handle.TargetViews != null
						&& !handle.TargetViews.Any(view => (object)view.SceneContext == (object)sc)) {
						continue;
					}
					getScene(handle).Draw(sc);
					DrawScenes(handle, getScene, sc);
				}
			}
		}
		public HandleOperation(IViewEvents events, params Handle[] handles)
			: this(ViewProxy.NewInstance(events), handles) {
		}
		public HandleOperation(System.Windows.Forms.Control control, params Handle[] handles)
			: this(ViewProxy.NewInstance(control), handles) {
		}
		public HandleOperation(IView view, params Handle[] handles)
			: this(ViewProxy.NewInstance(view), handles) {
		}
		public Handle Root {
			get {
				return this._rootHandle;
			}
		}

		/// <summary>
		/// Lists every handle in post-order, children before their parent. A root holding A (which
		/// holds A1) and B gives A1, A, B, root.
		/// </summary>
		public virtual IEnumerable<IBreath> Sources {
			get {
				return GetHandles(this._rootHandle).OfType<IBreath>();
			}
		}
		private static IEnumerable<Handle> GetHandles(Handle handle) {
			return handle.Handles.SelectMany(item => GetHandles(item))
				.Concat(new Handle[] { handle });
		}
	}
}
