using System;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MoNo;
using MoNo.Ctrl;
using MoNo.Geometries;
using MoNo.Graphics;
using MoNo.Studio;
using MoNo.Wpf;
using SessionCont = MoNo.Cont<MoNo.ISession, Microsoft.FSharp.Core.Unit>;

namespace SceneActions
{
    /// <summary>
    /// Workflows of the triangle soup's context menu (Tris3dMenu).
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TriangleTranslator
    {
        /// <summary>
        /// Draws scene seen by camera into an off-screen framebuffer of the current GL context and
        /// turns its depth image into a mesh of the points the scene covers, one a pixel.
        /// </summary>
        public static Mesh<Point3d> captureDepth(ICamera camera, IScene scene)
        {
            FramebufferImage<float> depthmap = FramebufferImage.ofDepth(FbArgs.New(camera), new DrawScene(scene));
            return MoNo.Geometries.Scenes.DepthImageModule.toMesh3d(1, 1, depthmap);
        }

        [Serializable]
        internal class DrawScene : FSharpFunc<ISceneContext, Unit>
        {
            private readonly IScene scene;

            internal DrawScene(IScene scene)
            {
                this.scene = scene;
            }

            public override Unit Invoke(ISceneContext sc)
            {
                scene.Draw(sc);
                return null;
            }
        }

        /// <summary>
        /// "create DepthImage": the soup's depth image as the first view shows it, added to the
        /// document as a new entry; the soup's own entry is left as it was.
        /// </summary>
        [Serializable]
        internal class CaptureDepthWorkflow : FSharpFunc<Unit, SessionCont>
        {
            private readonly Entry entry;
            private readonly QuickAppContext con;

            internal CaptureDepthWorkflow(Entry entry, QuickAppContext con)
            {
                this.entry = entry;
                this.con = con;
            }

            public override SessionCont Invoke(Unit unit)
            {
                // The view's GL context is made current, so the framebuffer is made in it and the
                // soup's scene draws with what that context prepared for it.
                IView view = SeqModule.Head<IView>(con.AssociatedViews.Val);
                if (!view.SceneContext.Context.MakeCurrent())
                    throw new Exception("wglMakeCurrent() failed");
                con.PutObject(captureDepth(view.Camera, entry.Scene));
                return MoNo.Computations.cont.Zero();
            }
        }

        /// <summary>
        /// Waits for one event of filter with the left button in any view.
        /// </summary>
        internal static MoNo.Cont<ISession, ViewMouseEventArgs> leftButton(MouseOperations filter)
        {
            return MoNo.Ctrl.Cont.ofMouseOperation<MouseOperation>(OperationDriver.Default,
                new MouseOperation(ViewManager.Events, filter, MouseButtons.Left));
        }

        /// <summary>
        /// "move": the offset is given by a drag in a view, from where the left button goes down
        /// to where it comes up; the soup moves by it at the depth of its centre.
        /// </summary>
        [Serializable]
        internal class TranslateSoupWorkflow : FSharpFunc<Unit, SessionCont>
        {
            private readonly Soup<Triangle<Point3d>> target;
            private readonly Entry entry;

            internal TranslateSoupWorkflow(Soup<Triangle<Point3d>> target, Entry entry)
            {
                this.target = target;
                this.entry = entry;
            }

            public override SessionCont Invoke(Unit unit)
            {
                return MoNo.Computations.cont.Bind<ViewMouseEventArgs, Unit>(
                    leftButton(MouseOperations.MouseDown), new DragStarted(target, entry));
            }
        }

        [Serializable]
        internal class DragStarted : FSharpFunc<ViewMouseEventArgs, SessionCont>
        {
            private readonly Soup<Triangle<Point3d>> target;
            private readonly Entry entry;

            internal DragStarted(Soup<Triangle<Point3d>> target, Entry entry)
            {
                this.target = target;
                this.entry = entry;
            }

            public override SessionCont Invoke(ViewMouseEventArgs down)
            {
                return MoNo.Computations.cont.Bind<ViewMouseEventArgs, Unit>(
                    leftButton(MouseOperations.MouseUp), new DragEnded(target, entry, down));
            }
        }

        [Serializable]
        internal class DragEnded : FSharpFunc<ViewMouseEventArgs, SessionCont>
        {
            private readonly Soup<Triangle<Point3d>> target;
            private readonly Entry entry;
            private readonly ViewMouseEventArgs down;

            internal DragEnded(Soup<Triangle<Point3d>> target, Entry entry, ViewMouseEventArgs down)
            {
                this.target = target;
                this.entry = entry;
                this.down = down;
            }

            public override SessionCont Invoke(ViewMouseEventArgs up)
            {
                ICamera camera = up.View.Camera;
                Vector3d offset = camera.ScreenToWorld(new Vector2i(up.X - down.X, up.Y - down.Y),
                                                       camera.WorldToDepth(target.BoundingBox.Center));
                entry.Object = new Soup<Triangle<Point3d>>(Array.ConvertAll<Triangle<Point3d>, Triangle<Point3d>>(target.Items.__RAW_ARRAY__,
                    tri => new Triangle<Point3d>(tri.Point1 + offset, tri.Point2 + offset, tri.Point3 + offset)));
                return MoNo.Computations.cont.Zero();
            }
        }
    }
}
