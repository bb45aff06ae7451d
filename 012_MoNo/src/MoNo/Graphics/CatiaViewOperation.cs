/*
 * Drives the camera from mouse events, using the button table of a CatiaV5ViewBindSettings. Press,
 * move and release events are logged into the settings' held-button list, and the operation is
 * looked up on each move. Rotation is handled here; everything else goes to the base class. During
 * rotation a helper scene, drawn by a callback tied to this operation, is put at the front of the
 * view's world scenes and is taken out again on release. lastPos carries the previous pointer
 * position between events, so each move rotates by the step since the last one.
 */
namespace MoNo.Graphics
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Windows.Media.Imaging;
	using Microsoft.FSharp.Core;
	using MoNo;
	using MoNo.OpenGL;
	using static MoNo.OpenGL.MGL;
	using Microsoft.FSharp.Collections;

	[Serializable]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public partial class CatiaViewOperation : StandardViewOperationBase
	{
        internal CatiaV5ViewBindSettings settings;
        /// <summary>
        /// True from a press of exactly Middle until the next move or release, which tells a click
        /// without a drag apart from a drag.
        /// </summary>
        internal bool onlyMiddleDown;
        internal Point2i lastPos;
        /// <summary>
        /// Set during rotation to the radius that chooses between rotation and spin. None when not
        /// rotating.
        /// </summary>
        internal FSharpOption<double> radius;
        internal IScene scene;
        /// <summary>
        /// Guards AddScene, so that repeated rotation moves insert the scene only once.
        /// </summary>
        internal bool insertedScene;

        public CatiaViewOperation(CatiaV5ViewBindSettings settings) : base(settings) {
            this.settings = settings;
            // The scene is created once here and reused for every insert and removal.
            this.scene = MoNo.GraphicsUT.CreateScene(new Action<ISceneContext>(new App.Interop.CircleDrawing.RotationCircle(this).Invoke));
        }

        public CatiaViewOperation() : this(new CatiaV5ViewBindSettings()) {
        }
        
        public void AddScene() {
            if (!this.insertedScene) {
                IView v = this.View;
                IViewContext context = (IViewContext)v;
                var scenes = context.Scenes;
                ((List<IScene>)scenes.WorldScenes).Insert(0, this.scene);
                this.insertedScene = true;
            } else {
            }
        }
        
        public void RemoveScene() {
            IScene scene = this.scene;
            IView v = this.View;
            IViewContext context = (IViewContext)v;
            var scenes = context.Scenes;
            // List.Remove returns false when the scene isn't present, so calling this without a
            // prior AddScene is allowed. The flag is reset either way.
            bool removed = ((List<IScene>)scenes.WorldScenes).Remove(scene);
            this.insertedScene = false;
        }
        
        public double RotationSign {
          get {
             CatiaV5ViewBindSettings settings = this.settings;
             return (double)settings.RotationSign;
          }
          set {
             double x = value;
             CatiaV5ViewBindSettings settings = this.settings;
             // The cast truncates toward zero: 0.9 becomes 0 and -1.5 becomes -1.
             settings.RotationSign = (int)x;
          }
        }
        
        protected override void OnMouseUp(MouseButtons buttons, Keys keys, Point2i pos) {
            CatiaViewOperation thiz = this;
            // A middle click with no move logs its release before the base handler runs, so the
            // held list is already updated there. The second log further down then runs Up again
            // on that updated list.
            if (thiz.onlyMiddleDown) {
                thiz.settings.ButtonLogger(buttons, thiz.onlyMiddleDown);
                thiz.onlyMiddleDown = false;
            } else {
            }
            
            base.OnMouseUp(buttons, keys, pos);
            CatiaV5ViewBindSettings settings = thiz.settings;
            settings.ButtonLogger(buttons, true);
            thiz.lastPos = pos;
            // Clearing the radius and removing the scene ends the rotation feedback. Invalidate
            // then asks the view to redraw without it.
            thiz.radius = (FSharpOption<double>)null;
            thiz.RemoveScene();
            IView v = thiz.View;
            IViewContext context = (IViewContext)v;
            context.Invalidate();
        }
        
        protected override void OnMouseDown(MouseButtons buttons, Keys keys, Point2i pos) {
            switch (buttons) {
              case MouseButtons.Middle:
                // Only an event value of exactly Middle sets the flag; any other button clears it.
                this.onlyMiddleDown = true;
                break;
              default:
                this.onlyMiddleDown = false;
                break;
            }
            
            // The press is logged after the base handler runs, so it is in the held list for the
            // moves that follow.
            base.OnMouseDown(buttons, keys, pos);
            CatiaV5ViewBindSettings settings = this.settings;
            settings.ButtonLogger(buttons, false);
            this.lastPos = pos;
        }
        
        protected override void OnMouseMove(MouseButtons buttons, Keys keys, Point2i pos) {
            CatiaViewOperation thiz = this;
            if (thiz.onlyMiddleDown) {
                thiz.onlyMiddleDown = false;
            }
            CatiaV5ViewBindSettings settings = thiz.settings;
            // The lookup doesn't use the event's button argument, only the held list and the keys.
            ViewOperations operation = settings.QueryOperation(buttons, keys);
            switch (operation) {
              case ViewOperations.Rotation:
                thiz.Rotation(thiz.lastPos, pos);
                thiz.AddScene();
                IView v = thiz.View;
                IViewContext context = (IViewContext)v;
                context.Invalidate();
                break;
              default:
                thiz.radius = (FSharpOption<double>)null;
                base.OnMouseMove(buttons, keys, pos);
                break;
            }
            
            // Stored after either branch, so the next move's delta starts from here.
            thiz.lastPos = pos;
        }
        
        public void Rotation(Point2i before, Point2i next) {
            Vector2i delta = next - before;
            ICamera camera = ((ViewOperation)this).Camera;
            Point3d pt = camera.ScreenToCamera(before);
            // Example: ViewingScale 10 gives a radius of 8. A press point at camera (3, 4, 0) has
            // length 5 < 8 and rotates by the pixel delta. A press point at (6, 8, 0) has length
            // 10 and spins instead. Z counts in the length.
            double x = 0.8 * camera.ViewingScale;
            this.radius = FSharpOption<double>.Some(x);
            Vector3d fromCenter = new Vector3d(pt.X, pt.Y, pt.Z);
            if (fromCenter.Length < x) {
                base.Rotation(delta);
            } else {
                this.Spin(before, next);
            }
        }
	}
}
