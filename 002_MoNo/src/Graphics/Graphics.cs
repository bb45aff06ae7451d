/*
 * Provides immediate-mode OpenGL drawing helpers, a scene that wraps a prebuilt render object, a
 * camera-animation argument and two IViewEvents implementations. The Util methods each open and
 * close their own primitives and restore any matrix they push, so callers invoke them outside a
 * glBegin/glEnd pair. VertexArrayScene computes its bounding box once at creation and rebuilds
 * point arrays on demand from the captured source data. ViewEvents routes subscriptions through a
 * holder, so a static Hold() can defer subscription changes on every live instance until the hold
 * is disposed. ViewEventsByControl forwards to a WinForms Control, wrapping mouse events into
 * ViewMouseEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using MGL = MoNo.OpenGL.MGL;
using GLKeyEventArgs = System.Windows.Forms.KeyEventArgs;
using GLKeyPressEventArgs = System.Windows.Forms.KeyPressEventArgs;
using GLPreviewKeyDownEventArgs = System.Windows.Forms.PreviewKeyDownEventArgs;
using GLPaintEventArgs = System.Windows.Forms.PaintEventArgs;
using GLKeyEventHandler = System.Windows.Forms.KeyEventHandler;
using GLKeyPressEventHandler = System.Windows.Forms.KeyPressEventHandler;
using GLPreviewKeyDownEventHandler = System.Windows.Forms.PreviewKeyDownEventHandler;
using GLPaintEventHandler = System.Windows.Forms.PaintEventHandler;
using GLGestureEventArgs = MoNo.OpenGL.GestureEventArgs;
using GLTouchEventArgs = MoNo.OpenGL.TouchEventArgs;
using System.Runtime.ExceptionServices;

namespace MoNo.Graphics
{
    static class Util
    {
        public static void DrawLine(Point3d p1, Point3d p2)
        {
            // Opens its own Lines primitive holding exactly one segment, so the call must not be
            // nested inside another glBegin/glEnd pair.
            OpenGL.GL.glBegin((uint)OpenGL.GLPrimType.Lines);
            OpenGL.GL.glVertex3d(p1.X, p1.Y, p1.Z);
            OpenGL.GL.glVertex3d(p2.X, p2.Y, p2.Z);
            OpenGL.GL.glEnd();
        }

        public static void DrawWireBox(Box3d box)
        {
            // P[0] is the lower corner and P[1] the upper one; each vertex below picks X, Y and Z
            // independently from one of the two, which addresses all eight corners.
            var P = new Point3d[] { box.Lower, box.Upper };
            // Bottom face at Lower.Z, traced as a closed loop of four corners.
            OpenGL.GL.glBegin((uint)OpenGL.GLPrimType.LineLoop);
            OpenGL.GL.glVertex3d(P[0].X, P[0].Y, P[0].Z);
            OpenGL.GL.glVertex3d(P[1].X, P[0].Y, P[0].Z);
            OpenGL.GL.glVertex3d(P[1].X, P[1].Y, P[0].Z);
            OpenGL.GL.glVertex3d(P[0].X, P[1].Y, P[0].Z);
            OpenGL.GL.glEnd();
            // Top face at Upper.Z, traced in the same corner order as the bottom face.
            OpenGL.GL.glBegin((uint)OpenGL.GLPrimType.LineLoop);
            OpenGL.GL.glVertex3d(P[0].X, P[0].Y, P[1].Z);
            OpenGL.GL.glVertex3d(P[1].X, P[0].Y, P[1].Z);
            OpenGL.GL.glVertex3d(P[1].X, P[1].Y, P[1].Z);
            OpenGL.GL.glVertex3d(P[0].X, P[1].Y, P[1].Z);
            OpenGL.GL.glEnd();
            // The four vertical edges, as vertex pairs joining each bottom corner to the top
            // corner above it; together with the two loops this draws all twelve box edges.
            OpenGL.GL.glBegin((uint)OpenGL.GLPrimType.Lines);
            OpenGL.GL.glVertex3d(P[0].X, P[0].Y, P[0].Z);
            OpenGL.GL.glVertex3d(P[0].X, P[0].Y, P[1].Z);
            OpenGL.GL.glVertex3d(P[1].X, P[0].Y, P[0].Z);
            OpenGL.GL.glVertex3d(P[1].X, P[0].Y, P[1].Z);
            OpenGL.GL.glVertex3d(P[1].X, P[1].Y, P[0].Z);
            OpenGL.GL.glVertex3d(P[1].X, P[1].Y, P[1].Z);
            OpenGL.GL.glVertex3d(P[0].X, P[1].Y, P[0].Z);
            OpenGL.GL.glVertex3d(P[0].X, P[1].Y, P[1].Z);
            OpenGL.GL.glEnd();
        }

        public static void DrawSolidSphere(Sphere3d sph)
        {
            // glutSolidSphere draws around the current origin, so the center is applied as a
            // translation; the push/pop keeps that translation from leaking into later drawing.
            OpenGL.GL.glPushMatrix();
            OpenGL.GL.glTranslated(sph.Center.X, sph.Center.Y, sph.Center.Z);
            // 16 slices and 16 stacks, fixed regardless of radius.
            OpenGL.GLUT.glutSolidSphere(sph.Radius, 16, 16);
            OpenGL.GL.glPopMatrix();
        }

        public static void DrawSolidCylinder(Line3d axis, double radius, double t1, double t2)
        {
            OpenGL.GL.glPushMatrix();
            // The local frame is placed at the axis point for parameter t1, so the strip starts at
            // local z = 0.
            OpenGL.MGL.MultMatrix(new CodSys3d(axis.Direction, axis.Position(t1)));
            const int NumK = 16;
            using (var obj = OpenGL.MGL.Begin(OpenGL.GLPrimType.TriangleStrip))
            {
                // The loop runs k = 0..NumK inclusive, 17 pairs in all, and the last pair (phi =
                // 2π) repeats the first, closing the seam of the strip.
                for (int k = 0; k <= NumK; ++k)
                {
                    double phi = 2 * Math.PI * k / NumK;
                    double cos = Math.Cos(phi);
                    double sin = Math.Sin(phi);
                    double x = radius * cos;
                    double y = radius * sin;

                    // The radial normal has no z component because the side is parallel to the
                    // axis; no end caps are drawn.
                    obj.Normal(cos, sin, 0);
                    // Height is |Direction|·(t2 − t1): with a direction of length 2, t1 = 1 and t2
                    // = 3, the strip spans local z from 0 to 4.
                    obj.Vertex(x, y, axis.Direction.Length * (t2 - t1));
                    obj.Vertex(x, y, 0);
                }
            }
            OpenGL.GL.glPopMatrix();
        }

        public static void DrawSolidCone(
            Line3d axis, double radius1, double radius2, double t1, double t2)
        {
            OpenGL.GL.glPushMatrix();
            // Unlike DrawSolidCylinder, the frame sits at axis.Origin, so both rings are placed at
            // absolute parameter heights t1·|Direction| and t2·|Direction|.
            OpenGL.MGL.MultMatrix(new CodSys3d(axis.Direction, axis.Origin));
            const int NumK = 16;
            OpenGL.GL.glBegin((uint)OpenGL.GLPrimType.TriangleStrip);
            for (int k = 0; k <= NumK; ++k)
            {
                double phi = 2 * Math.PI * k / NumK;
                double cos = Math.Cos(phi);
                double sin = Math.Sin(phi);
                // The z component tilts the side normal toward the narrow end: radius1 = 2,
                // radius2 = 1, t1 = 0, t2 = 1 gives (cos, sin, 1), normalized to about 0.707 per
                // component at phi = 0. When t1 equals t2 the division yields an infinite or NaN
                // component.
                var n = new Vector3d(cos, sin, (radius1 - radius2) / (t2 - t1));
                OpenGL.GL.glNormal3dv((double[])n.Normalize());
                OpenGL.GL.glVertex3d(radius2 * cos, radius2 * sin, t2 * axis.Direction.Length);
                OpenGL.GL.glVertex3d(radius1 * cos, radius1 * sin, t1 * axis.Direction.Length);
            }
            OpenGL.GL.glEnd();
            // The normal is set once before glBegin, so all cap vertices share it; this cap faces
            // −z.
            OpenGL.GL.glNormal3d(0, 0, -1);
            OpenGL.GL.glBegin((uint)OpenGL.GLPrimType.Polygon);
            // k runs from NumK down to 1, the reverse of the top cap, so the winding seen from
            // below is counter-clockwise and matches the −z normal; 16 vertices, without a
            // duplicated closing vertex.
            for (int k = NumK; k > 0; --k)
            {
                double phi = 2 * Math.PI * k / NumK;
                double cos = Math.Cos(phi);
                double sin = Math.Sin(phi);
                OpenGL.GL.glVertex3d(radius1 * cos, radius1 * sin, t1 * axis.Direction.Length);
            }
            OpenGL.GL.glEnd();
            OpenGL.GL.glNormal3d(0, 0, 1);
            // Top cap at t2, wound counter-clockwise as seen from +z to match its +z normal.
            OpenGL.GL.glBegin((uint)OpenGL.GLPrimType.Polygon);
            for (int k = 0; k < NumK; ++k)
            {
                double phi = 2 * Math.PI * k / NumK;
                double cos = Math.Cos(phi);
                double sin = Math.Sin(phi);
                OpenGL.GL.glVertex3d(radius2 * cos, radius2 * sin, t2 * axis.Direction.Length);
            }
            OpenGL.GL.glEnd();
            OpenGL.GL.glPopMatrix();
        }
    }
}


namespace MoNo.Graphics
{
    /// <summary>
    /// Owns a render object built by MGL and disposes it; bounds are computed once at creation,
    /// while point arrays are rebuilt by a captured function on every ToPointArrays call.
    /// </summary>
    class VertexArrayScene : IVertexArrayScene, IBoundedScene, IScene, IBoundary3d, System.IDisposable
    {
        readonly MGL.IRenderObject _obj;
        readonly bool _polygonstyle;
        readonly Box3d _boundary;
        /// <summary>
        /// Captures the source data and converter, so each call produces freshly converted arrays
        /// rather than a cached result.
        /// </summary>
        readonly Func<MGL.Array<Point3f>[]> _toPointArrays;

        public Box3d BoundingBox { get { return _boundary; } }
        public Sphere3d BoundingSphere { get { return _boundary.BoundingSphere; } }

        public MGL.Array<Point3f>[] ToPointArrays() { return _toPointArrays(); }

        /// <summary>
        /// Single-mode primitive types that are drawn with polygon style; the indexed Create
        /// overload uses its own, different set.
        /// </summary>
        static readonly HashSet<OpenGL.GLPrimType> _usePolygonStyleTypes = new HashSet<OpenGL.GLPrimType> {
            OpenGL.GLPrimType.Polygon, OpenGL.GLPrimType.Triangles, OpenGL.GLPrimType.TriangleStrip, OpenGL.GLPrimType.TriangleFan};

        /// <summary>
        /// The attribute lets this catch block also receive corrupted-state exceptions such as
        /// access violations raised inside native GL calls, which would otherwise bypass the catch.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void Draw(ISceneContext sc)
        {
            try
            {
                if (_polygonstyle)
                {
                    // Polygon-style drawing hands the render call to Sub.DrawWithPolygonStyle
                    // together with the scene context; otherwise the object renders directly.
                    Sub.DrawWithPolygonStyle.Run(_ => _obj.Render(), sc);
                }
                else
                {
                    _obj.Render();
                }
            }
            catch (Exception e)
            {
                // Any failure is passed to MGL.HandleGLException, tagged with this method's name,
                // instead of propagating out of Draw.
                MGL.HandleGLException("MoNo.Graphics.VertexArrayScene.Draw()", e);
            }
        }

        /// <summary>
        /// Releases the render object; the scene owns it, since every public Create builds a new
        /// one.
        /// </summary>
        public void Dispose() { _obj.Dispose(); }

        VertexArrayScene(MGL.IRenderObject obj, bool usePolygonStyle, Box3d boundary, Func<MGL.Array<Point3f>[]> toPointArrays)
        {
            _obj = obj;
            _polygonstyle = usePolygonStyle;
            _boundary = boundary;
            _toPointArrays = toPointArrays;
        }

        /// <summary>
        /// Bounds come from all converted points of data. The point-array function yields a single
        /// array of the given mode holding every converted point.
        /// </summary>
        static VertexArrayScene Create<T>(MGL.IRenderObject obj, OpenGL.GLPrimType mode, T[] data, Converter<T, Point3f> converter)
        {
            return new VertexArrayScene(obj,
                _usePolygonStyleTypes.Contains(mode),
                (Box3d)data.Select(item => converter(item)).GetBoundingBox(),
                () => new[] { new MGL.Array<Point3f>(mode, Array.ConvertAll(data, converter)) });
        }

        static VertexArrayScene Create<T>(MGL.IRenderObject obj, T[] data, MGL.Array<int>[] elements, Converter<T, Point3f> converter)
        {
            // Polygon style is used when any element array is Triangles, Quads or Polygon, so a
            // mix of lines and triangles still renders with polygon style.
            return new VertexArrayScene(obj,
                elements.Select(e => e.Type).Any(mode => {
                    switch (mode) {
                        case OpenGL.GLPrimType.Triangles:
                        case OpenGL.GLPrimType.Quads:
                        case OpenGL.GLPrimType.Polygon:
                            return true;
                    }
                    return false;
                }),
                (Box3d)data.Select(item => converter(item)).GetBoundingBox(),
                () => Array.ConvertAll(elements, e => new MGL.Array<Point3f>(e.Type, Array.ConvertAll(e.Data, item => converter(data[item])))));
        }

        /// <summary>
        /// The render object receives the original data, while bounds and point arrays use the
        /// converter's single-precision points.
        /// </summary>
        public static VertexArrayScene Create(OpenGL.GLPrimType mode, Point3f[] data)
        {
            return Create(MGL.CreateObject(mode, data), mode, data, item => item);
        }

        public static VertexArrayScene Create(OpenGL.GLPrimType mode, Point3d[] data)
        {
            // The explicit cast narrows double coordinates to float for bounds and point arrays;
            // the render object is built from the double data.
            return Create(MGL.CreateObject(mode, data), mode, data, item => (Point3f)item);
        }

        public static VertexArrayScene Create(OpenGL.GLPrimType mode, PointNormal3f[] data)
        {
            return Create(MGL.CreateObject(mode, data), mode, data, item => item.Point);
        }

        public static VertexArrayScene Create(OpenGL.GLPrimType mode, PointNormal3d[] data)
        {
            return Create(MGL.CreateObject(mode, data), mode, data, item => (Point3f)item.Point);
        }

        public static VertexArrayScene Create(OpenGL.GLPrimType mode, PointNormalUV3f[] data)
        {
            return Create(MGL.CreateObject(mode, data), mode, data, item => item.Point);
        }

        public static VertexArrayScene Create(OpenGL.GLPrimType mode, PointUV3f[] data)
        {
            return Create(MGL.CreateObject(mode, data), mode, data, item => item.Point);
        }

        public static VertexArrayScene Create(OpenGL.GLPrimType mode, ColoredPoint3f[] data)
        {
            return Create(MGL.CreateObject(mode, data), mode, data, item => item.Point);
        }

        public static VertexArrayScene Create(OpenGL.GLPrimType mode, ColoredPointNormal3f[] data)
        {
            return Create(MGL.CreateObject(mode, data), mode, data, item => item.Point);
        }


        /// <summary>
        /// Indexed overloads: data is the shared vertex pool and each MGL.Array&lt;int&gt; carries
        /// a primitive type and indices into it.
        /// </summary>
        public static VertexArrayScene Create(Point3f[] data, params MGL.Array<int>[] elements)
        {
            return Create(MGL.CreateObject(data, elements), data, elements, item => item);
        }

        public static VertexArrayScene Create(Point3d[] data, params MGL.Array<int>[] elements)
        {
            // Uses Extensions.To3f for the narrowing where the non-indexed overload uses a cast.
            return Create(MGL.CreateObject(data, elements), data, elements, item => Extensions.To3f(item));
        }

        public static VertexArrayScene Create(PointNormal3f[] data, params MGL.Array<int>[] elements)
        {
            return Create(MGL.CreateObject(data, elements), data, elements, item => item.Point);
        }

        public static VertexArrayScene Create(PointNormal3d[] data, params MGL.Array<int>[] elements)
        {
            return Create(MGL.CreateObject(data, elements), data, elements, item => (Point3f)item.Point);
        }

        public static VertexArrayScene Create(PointNormalUV3f[] data, params MGL.Array<int>[] elements)
        {
            return Create(MGL.CreateObject(data, elements), data, elements, item => item.Point);
        }

        public static VertexArrayScene Create(PointUV3f[] data, params MGL.Array<int>[] elements)
        {
            return Create(MGL.CreateObject(data, elements), data, elements, item => item.Point);
        }

        public static VertexArrayScene Create(ColoredPoint3f[] data, params MGL.Array<int>[] elements)
        {
            return Create(MGL.CreateObject(data, elements), data, elements, item => item.Point);
        }

        public static VertexArrayScene Create(ColoredPointNormal3f[] data, params MGL.Array<int>[] elements)
        {
            return Create(MGL.CreateObject(data, elements), data, elements, item => item.Point);
        }
    }
}


namespace MoNo.Graphics
{
    /// <summary>
    /// Pairs a view with the starting and ending camera states of an animation.
    /// </summary>
    public class ViewAnimationArg
    {
        public readonly IView View;
        public readonly CameraData Begin;
        public readonly CameraData End;

        public ViewAnimationArg(IView view, CameraData begin, CameraData end)
        {
            View = view;
            Begin = begin;
            End = end;
        }
        /// <summary>
        /// The start state is a snapshot of the view's camera taken at construction, not when the
        /// animation runs.
        /// </summary>
        public ViewAnimationArg(IView view, CameraData end)
            : this(view, new CameraData(view.Camera), end) { }
        /// <summary>
        /// The end state copies the current camera and overrides only viewing position and scale.
        /// </summary>
        public ViewAnimationArg(IView view, CodSys3d viewpos, double scale)
            : this(view, new CameraData(view.Camera) { ViewingPos = viewpos, ViewingScale = scale }) { }
        /// <summary>
        /// Looks at the sphere's center with the given rotation, using the radius as the viewing
        /// scale.
        /// </summary>
        public ViewAnimationArg(IView view, Sphere3d sphere, Rotation3d rot)
            : this(view, new CodSys3d(rot, sphere.Center), sphere.Radius) { }
    }
}


namespace MoNo.Graphics
{
    public class ViewEvents : IViewEvents, System.IDisposable
    {
        /// <summary>
        /// Keeps two handler sets: Root is what fires, Top is what add/remove modify. While held,
        /// changes go to a clone, and the clone replaces Root when the outermost hold ends.
        /// </summary>
        class EventsHolder
        {
            ViewEventsNaive _root = new ViewEventsNaive();
            ViewEventsNaive _hold;
            int _level;

            public void PushEvents()
            {
                // Only the outermost push clones; nested pushes just raise the level, so nested
                // holds share one pending set.
                if (_level++ == 0)
                {
                    _hold = _root.Clone();
                }
            }
            public void PopEvents()
            {
                // The level > 0 guard makes an unmatched pop a no-op; for example, an instance
                // created during a hold has level 0 and ignores that hold's pop.
                if (_level > 0 && --_level == 0)
                {
                    // Handlers added or removed during the hold take effect only now; handlers
                    // fired in between came from the pre-hold set.
                    _root = _hold;
                }
            }
            public ViewEventsNaive Root { get { return _root; } }
            public ViewEventsNaive Top { get { return _level == 0 ? _root : _hold; } }
        }

        readonly EventsHolder _holder = new EventsHolder();

        public ViewEvents()
        {
            // Every instance registers in the static list that Hold() walks; instances that are
            // never disposed stay referenced by it.
            _instances.Add(this);
        }
        public virtual void Dispose()
        {
            _instances.Remove(this);
        }

        /// <summary>
        /// Shared across all instances so one Hold() affects all live ViewEvents objects at once.
        /// </summary>
        static readonly List<ViewEvents> _instances = new List<ViewEvents>();

        class HoldObj : System.IDisposable
        {
            /// <summary>
            /// Pushes on every live instance at creation; instances created later are not pushed by
            /// this hold.
            /// </summary>
            public HoldObj()
            {
                foreach (var obj in _instances)
                {
                    obj._holder.PushEvents();
                }
            }
            /// <summary>
            /// Pops only instances still in the list, so one disposed during the hold is never
            /// popped.
            /// </summary>
            public void Dispose()
            {
                foreach (var obj in _instances)
                {
                    obj._holder.PopEvents();
                }
            }
        }

        /// <summary>
        /// Use with using: subscription changes made inside the block on any instance are deferred
        /// until disposal.
        /// </summary>
        public static IDisposable Hold()
        {
            return new HoldObj();
        }

        public event EventHandler<ViewMouseEventArgs> MouseDown
        {
            // Subscriptions go to Top, which is the pending clone during a hold and Root
            // otherwise.
            add { _holder.Top.MouseDown += value; }
            remove { _holder.Top.MouseDown -= value; }
        }
        public event EventHandler<ViewMouseEventArgs> MouseUp
        {
            add { _holder.Top.MouseUp += value; }
            remove { _holder.Top.MouseUp -= value; }
        }
        public event EventHandler<ViewMouseEventArgs> MouseClick
        {
            add { _holder.Top.MouseClick += value; }
            remove { _holder.Top.MouseClick -= value; }
        }
        public event EventHandler<ViewMouseEventArgs> MouseDoubleClick
        {
            add { _holder.Top.MouseDoubleClick += value; }
            remove { _holder.Top.MouseDoubleClick -= value; }
        }
        public event EventHandler<ViewMouseEventArgs> MouseMove
        {
            add { _holder.Top.MouseMove += value; }
            remove { _holder.Top.MouseMove -= value; }
        }
        public event EventHandler<ViewMouseEventArgs> MouseWheel
        {
            add { _holder.Top.MouseWheel += value; }
            remove { _holder.Top.MouseWheel -= value; }
        }
        public event GLKeyEventHandler KeyDown
        {
            add { _holder.Top.KeyDown += value; }
            remove { _holder.Top.KeyDown -= value; }
        }
        public event GLKeyEventHandler KeyUp
        {
            add { _holder.Top.KeyUp += value; }
            remove { _holder.Top.KeyUp -= value; }
        }
        public event GLKeyPressEventHandler KeyPress
        {
            add { _holder.Top.KeyPress += value; }
            remove { _holder.Top.KeyPress -= value; }
        }
        public event GLPreviewKeyDownEventHandler PreviewKeyDown
        {
            add { _holder.Top.PreviewKeyDown += value; }
            remove { _holder.Top.PreviewKeyDown -= value; }
        }
        public event EventHandler SizeChanged
        {
            add { _holder.Top.SizeChanged += value; }
            remove { _holder.Top.SizeChanged -= value; }
        }
        public event GLPaintEventHandler Paint
        {
            add { _holder.Top.Paint += value; }
            remove { _holder.Top.Paint -= value; }
        }
        public event EventHandler<GLTouchEventArgs> Touched
        {
            add { _holder.Top.Touched += value; }
            remove { _holder.Top.Touched -= value; }
        }
        public event EventHandler<GLGestureEventArgs> Gestured
        {
            add { _holder.Top.Gestured += value; }
            remove { _holder.Top.Gestured -= value; }
        }

        protected internal void FireMouseDown(object sender, ViewMouseEventArgs e)
        {
            // Firing always uses Root, so handlers subscribed during an active hold are not called
            // until it ends.
            _holder.Root.FireMouseDown(sender, e);
        }
        protected internal void FireMouseUp(object sender, ViewMouseEventArgs e)
        {
            _holder.Root.FireMouseUp(sender, e);
        }
        protected internal void FireMouseClick(object sender, ViewMouseEventArgs e)
        {
            _holder.Root.FireMouseClick(sender, e);
        }
        protected internal void FireMouseDoubleClick(object sender, ViewMouseEventArgs e)
        {
            _holder.Root.FireMouseDoubleClick(sender, e);
        }
        protected internal void FireMouseMove(object sender, ViewMouseEventArgs e)
        {
            _holder.Root.FireMouseMove(sender, e);
        }
        protected internal void FireMouseWheel(object sender, ViewMouseEventArgs e)
        {
            _holder.Root.FireMouseWheel(sender, e);
        }
        protected internal void FireKeyDown(object sender, GLKeyEventArgs e)
        {
            _holder.Root.FireKeyDown(sender, e);
        }
        protected internal void FireKeyUp(object sender, GLKeyEventArgs e)
        {
            _holder.Root.FireKeyUp(sender, e);
        }
        protected internal void FireKeyPress(object sender, GLKeyPressEventArgs e)
        {
            _holder.Root.FireKeyPress(sender, e);
        }
        protected internal void FirePreviewKeyDown(object sender, GLPreviewKeyDownEventArgs e)
        {
            _holder.Root.FirePreviewKeyDown(sender, e);
        }
        protected internal void FireSizeChanged(object sender, EventArgs e)
        {
            _holder.Root.FireSizeChanged(sender, e);
        }
        protected internal void FirePaint(object sender, GLPaintEventArgs e)
        {
            _holder.Root.FirePaint(sender, e);
        }
        protected internal void FireTouched(object sender, GLTouchEventArgs e)
        {
            _holder.Root.FireTouched(sender, e);
        }
        protected internal void FireGestured(object sender, GLGestureEventArgs e)
        {
            _holder.Root.FireGestured(sender, e);
        }
    }
}


namespace MoNo.Graphics
{
    /// <summary>
    /// Adapts a Control to IViewEvents: mouse events are re-raised with view-aware arguments, while
    /// other events attach directly to the control.
    /// </summary>
    public class ViewEventsByControl : IViewEvents
    {
        readonly Control _control;

        public ViewEventsByControl(Control ctrl)
        {
            _control = ctrl;
            // sender as IView yields null when the sender is not an IView, and that null is passed
            // into ViewMouseEventArgs.
            _control.MouseDown += (sender, e) => MouseDown.Fire(sender, new ViewMouseEventArgs(sender as IView, e));
            _control.MouseUp += (sender, e) => MouseUp.Fire(sender, new ViewMouseEventArgs(sender as IView, e));
            _control.MouseClick += (sender, e) => MouseClick.Fire(sender, new ViewMouseEventArgs(sender as IView, e));
            _control.MouseDoubleClick += (sender, e) => MouseDoubleClick.Fire(sender, new ViewMouseEventArgs(sender as IView, e));
            _control.MouseMove += (sender, e) => MouseMove.Fire(sender, new ViewMouseEventArgs(sender as IView, e));
            _control.MouseWheel += (sender, e) => MouseWheel.Fire(sender, new ViewMouseEventArgs(sender as IView, e));
        }
        public Control Control { get { return _control; } }

        public event EventHandler<ViewMouseEventArgs> MouseDown;
        public event EventHandler<ViewMouseEventArgs> MouseUp;
        public event EventHandler<ViewMouseEventArgs> MouseClick;
        public event EventHandler<ViewMouseEventArgs> MouseDoubleClick;
        public event EventHandler<ViewMouseEventArgs> MouseMove;
        public event EventHandler<ViewMouseEventArgs> MouseWheel;
        /// <summary>
        /// Keyboard, size and paint subscriptions attach straight to the control, so they fire with
        /// the control's own event arguments.
        /// </summary>
        public event GLKeyEventHandler KeyDown { add { _control.KeyDown += value; } remove { _control.KeyDown -= value; } }
        public event GLKeyEventHandler KeyUp { add { _control.KeyUp += value; } remove { _control.KeyUp -= value; } }
        public event GLKeyPressEventHandler KeyPress { add { _control.KeyPress += value; } remove { _control.KeyPress -= value; } }
        public event GLPreviewKeyDownEventHandler PreviewKeyDown { add { _control.PreviewKeyDown += value; } remove { _control.PreviewKeyDown -= value; } }
        public event EventHandler SizeChanged { add { _control.SizeChanged += value; } remove { _control.SizeChanged -= value; } }
        public event GLPaintEventHandler Paint { add { _control.Paint += value; } remove { _control.Paint -= value; } }

        public event EventHandler<GLTouchEventArgs> Touched
        {
            // The handler is routed through As<OpenGL.GLControl> to the GLControl's own Touched
            // event, since plain Control has none.
            add { _control.As<OpenGL.GLControl>(x => x.Touched += value); }
            remove { _control.As<OpenGL.GLControl>(x => x.Touched -= value); }
        }
        public event EventHandler<GLGestureEventArgs> Gestured
        {
            // Routed through As<OpenGL.GLControl> to GLControl's Gestured event, as Touched is.
            add { _control.As<OpenGL.GLControl>(x => x.Gestured += value); }
            remove { _control.As<OpenGL.GLControl>(x => x.Gestured -= value); }
        }
    }
}
