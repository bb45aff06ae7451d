/*
 * Carries view input to the code that moves the camera, and keeps a record of camera positions.
 * Events from a view reach ViewEventsNaive instances or the static ViewManager channel. A
 * ViewOperation subscribes to one view's events and turns WinForms mouse and touch arguments into
 * abstract calls. While a drag runs, it sets the view's SceneContext.ViewOperation flag and raises
 * OperationEnter and OperationExit. ViewOperationHistory listens for OperationExit and saves a
 * camera snapshot after each finished operation. ViewOperationBindingCollection maps a wheel flag,
 * mouse button and modifier keys to a ViewOperations value. WorldSceneCollection sets up the world
 * matrix and lights before it draws a scene.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MoNo.OpenGL;

namespace MoNo.Graphics
{
    #region ViewEvents
    /// <summary>
    /// Holds the per-view event set. Each Fire method invokes its event only when a handler is
    /// attached, so raising an event with no subscriber does nothing.
    /// </summary>
    internal class ViewEventsNaive : IViewEvents
    {
        #region Events
        public event EventHandler<ViewMouseEventArgs> MouseDown;
        public event EventHandler<ViewMouseEventArgs> MouseUp;
        public event EventHandler<ViewMouseEventArgs> MouseClick;
        public event EventHandler<ViewMouseEventArgs> MouseDoubleClick;
        public event EventHandler<ViewMouseEventArgs> MouseMove;
        public event EventHandler<ViewMouseEventArgs> MouseWheel;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event PreviewKeyDownEventHandler PreviewKeyDown;
        public event EventHandler SizeChanged;
        public event PaintEventHandler Paint;
        public event EventHandler<TouchEventArgs> Touched;
        public event EventHandler<GestureEventArgs> Gestured;
        #endregion

        #region Clone
        /// <summary>
        /// Adds each current invocation list to a new instance, so the copy starts with the same
        /// subscribers. Handlers added to either object later are not shared with the other, and
        /// adding a null list is a no-op.
        /// </summary>
        internal ViewEventsNaive Clone()
        {
            var obj = new ViewEventsNaive();
            obj.MouseDown += MouseDown;
            obj.MouseUp += MouseUp;
            obj.MouseClick += MouseClick;
            obj.MouseDoubleClick += MouseDoubleClick;
            obj.MouseMove += MouseMove;
            obj.MouseWheel += MouseWheel;
            obj.KeyDown += KeyDown;
            obj.KeyUp += KeyUp;
            obj.KeyPress += KeyPress;
            obj.PreviewKeyDown += PreviewKeyDown;
            obj.SizeChanged += SizeChanged;
            obj.Paint += Paint;
            obj.Touched += Touched;
            obj.Gestured += Gestured;
            return obj;
        }
        #endregion
        
        #region FireEvent
        internal void FireMouseDown(object sender, ViewMouseEventArgs e) { if (MouseDown != null) MouseDown(sender, e); }
        internal void FireMouseUp(object sender, ViewMouseEventArgs e) { if (MouseUp != null) MouseUp(sender, e); }
        internal void FireMouseClick(object sender, ViewMouseEventArgs e) { if (MouseClick != null) MouseClick(sender, e); }
        internal void FireMouseDoubleClick(object sender, ViewMouseEventArgs e) { if (MouseDoubleClick != null) MouseDoubleClick(sender, e); }
        internal void FireMouseMove(object sender, ViewMouseEventArgs e) { if (MouseMove != null) MouseMove(sender, e); }
        internal void FireMouseWheel(object sender, ViewMouseEventArgs e) { if (MouseWheel != null) MouseWheel(sender, e); }
        internal void FireKeyDown(object sender, KeyEventArgs e) { if (KeyDown != null) KeyDown(sender, e); }
        internal void FireKeyUp(object sender, KeyEventArgs e) { if (KeyUp != null) KeyUp(sender, e); }
        internal void FireKeyPress(object sender, KeyPressEventArgs e) { if (KeyPress != null) KeyPress(sender, e); }
        internal void FirePreviewKeyDown(object sender, PreviewKeyDownEventArgs e) { if (PreviewKeyDown != null) PreviewKeyDown(sender, e); }
        internal void FireSizeChanged(object sender, EventArgs e) { if (SizeChanged != null) SizeChanged(sender, e); }
        internal void FirePaint(object sender, PaintEventArgs e) { if (Paint != null) Paint(sender, e); }
        internal void FireTouched(object sender, TouchEventArgs e) { if (Touched != null) Touched(sender, e); }
        internal void FireGestured(object sender, GestureEventArgs e) { if (Gestured != null) Gestured(sender, e); }
        #endregion
    }

    /// <summary>
    /// A process-wide channel. Events exposes the shared instance only as IViewEvents, so outside
    /// code can subscribe while only code in this assembly raises events through the internal Fire
    /// methods. It forwards the mouse, key, size and paint events.
    /// </summary>
    public static class ViewManager
    {
        static ViewEvents _events = new ViewEvents();
        public static IViewEvents Events { get { return _events; } }

        #region FireEvent
        internal static void FireMouseDown(object sender, ViewMouseEventArgs e) { _events.FireMouseDown(sender, e); }
        internal static void FireMouseUp(object sender, ViewMouseEventArgs e) { _events.FireMouseUp(sender, e); }
        internal static void FireMouseClick(object sender, ViewMouseEventArgs e) { _events.FireMouseClick(sender, e); }
        internal static void FireMouseDoubleClick(object sender, ViewMouseEventArgs e) { _events.FireMouseDoubleClick(sender, e); }
        internal static void FireMouseMove(object sender, ViewMouseEventArgs e) { _events.FireMouseMove(sender, e); }
        internal static void FireMouseWheel(object sender, ViewMouseEventArgs e) { _events.FireMouseWheel(sender, e); }
        internal static void FireKeyDown(object sender, KeyEventArgs e) { _events.FireKeyDown(sender, e); }
        internal static void FireKeyUp(object sender, KeyEventArgs e) { _events.FireKeyUp(sender, e); }
        internal static void FireKeyPress(object sender, KeyPressEventArgs e) { _events.FireKeyPress(sender, e); }
        internal static void FirePreviewKeyDown(object sender, PreviewKeyDownEventArgs e) { _events.FirePreviewKeyDown(sender, e); }
        internal static void FireSizeChanged(object sender, EventArgs e) { _events.FireSizeChanged(sender, e); }
        internal static void FirePaint(object sender, PaintEventArgs e) { _events.FirePaint(sender, e); }
        #endregion
    }

    /// <summary>
    /// Copies Button, Clicks, X, Y and Delta from the original arguments and adds the view that
    /// produced them. Subscribers to the shared channel can then tell which view the input came
    /// from.
    /// </summary>
    public class ViewMouseEventArgs : MouseEventArgs
    {
        public IView View { get; private set; }
        public ViewMouseEventArgs(IView view, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            View = view;
        }
    }
    #endregion

    #region ViewOperations
    /// <summary>
    /// Base class for camera-manipulating input modes. _view is null while detached. Attaching
    /// twice throws, and detaching resets the field so the same instance can be attached to another
    /// view.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class ViewOperation
    {
        #region Construct & Destruct
        IView _view;
        protected abstract void OnMouseWheel(Keys modifier, int delta);
        protected abstract void OnMouseMove(MouseButtons button, Keys modifier, Point2i pos);
        protected abstract void OnMouseDown(MouseButtons button, Keys modifier, Point2i pos);
        protected abstract void OnMouseUp(MouseButtons button, Keys modifier, Point2i pos);
        /// <summary>
        /// The private (object, MouseEventArgs) adapters are chosen by delegate signature. They can
        /// subscribe to EventHandler&lt;ViewMouseEventArgs&gt; because a method group may take a
        /// less derived parameter type.
        /// </summary>
        internal virtual void AttachEventHandlers(IView view)
        {
            if (_view != null) throw new Exception("This ViewOperation is already attached.");
            _view = view;
            _view.Events.MouseMove += OnMouseMove;
            _view.Events.MouseDown += OnMouseDown;
            _view.Events.MouseUp += OnMouseUp;
            _view.Events.MouseWheel += OnMouseWheel;
            _view.Events.Paint += OnPaint;
            _view.Events.Touched += OnTouched;
            _view.Events.Gestured += OnGestured;
        }
        /// <summary>
        /// Must follow AttachEventHandlers: it dereferences _view and removes exactly the handlers
        /// added there.
        /// </summary>
        internal virtual void DetachEventHandlers()
        {
            _view.Events.MouseMove -= OnMouseMove;
            _view.Events.MouseDown -= OnMouseDown;
            _view.Events.MouseUp -= OnMouseUp;
            _view.Events.MouseWheel -= OnMouseWheel;
            _view.Events.Paint -= OnPaint;
            _view.Events.Touched -= OnTouched;
            _view.Events.Gestured -= OnGestured;
            _view = null;
        }
        #endregion

        #region Event Handlers
        public event EventHandler OperationEnter;
        public event EventHandler OperationExit;

        /// <summary>
        /// Modifier keys are read from Control.ModifierKeys when the handler runs, not from the
        /// event arguments. Positions are converted to Point2i before the abstract overload is
        /// called.
        /// </summary>
        void OnMouseWheel(object sender, MouseEventArgs e)
        {
            OnMouseWheel(Control.ModifierKeys, e.Delta);
        }
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e.Button, Control.ModifierKeys, e.Location.ToPoint2i());
        }
        void OnMouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e.Button, Control.ModifierKeys, e.Location.ToPoint2i());
        }
        void OnMouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e.Button, Control.ModifierKeys, e.Location.ToPoint2i());
        }
        void OnPaint(object sender, PaintEventArgs e)
        {
            OnPaint();
        }
        /// <summary>
        /// Only events with one, two or three contacts are handled; any other count is ignored and
        /// Handled is left as it was.
        /// </summary>
        void OnTouched(object sender, TouchEventArgs e)
        {
            if (e.Items.Length == 1 || e.Items.Length == 2 || e.Items.Length == 3)
            {
                // A value outside the enum serves as a start value. Every branch below either
                // assigns a real operation or returns, so the switch never sees it.
                var op = (TouchOperation)(-1);
                // Priority is Move, then Down, then Up. All contacts must be moving for Move.
                // Otherwise any contact going down wins, so two contacts flagged MOVE and DOWN
                // give Down. If no contact has any of the three flags, the event is dropped.
                if (e.Items.All(item => item.Flags.HasFlag(Win32.TOUCHEVENTF.MOVE)))
                {
                    op = TouchOperation.Move;
                }
                else if (e.Items.Any(item => item.Flags.HasFlag(Win32.TOUCHEVENTF.DOWN)))
                {
                    op = TouchOperation.Down;
                }
                else if (e.Items.Any(item => item.Flags.HasFlag(Win32.TOUCHEVENTF.UP)))
                {
                    op = TouchOperation.Up;
                }
                else
                {
                    return;
                }
                // Positions keep the order of e.Items, so pos[0] is always the first reported
                // contact.
                var pos = Array.ConvertAll(e.Items, item => item.Location.ToPoint2i());
                switch (e.Items.Length)
                {
                    // The subclass result becomes e.Handled. With the default overloads this is
                    // false, so the touch stays unhandled.
                    case 1: e.Handled = OnTouched(op, pos[0]); break;
                    case 2: e.Handled = OnTouched(op, pos[0], pos[1]); break;
                    case 3: e.Handled = OnTouched(op, pos[0], pos[1], pos[2]); break;
                }
            }
        }
        /// <summary>
        /// Gestures are only logged here. This handler is private and has no overridable
        /// counterpart.
        /// </summary>
        void OnGestured(object sender, GestureEventArgs e)
        {
            Console.WriteLine("ViewOperation: Gestured event occurred.");
        }
        #endregion

        #region Virtual Event Handlers
        protected virtual void OnPaint() { }
        protected virtual bool OnTouched(TouchOperation op, Point2i p) { return false; }
        protected virtual bool OnTouched(TouchOperation op, Point2i p1, Point2i p2) { return false; }
        protected virtual bool OnTouched(TouchOperation op, Point2i p1, Point2i p2, Point2i p3) { return false; }
        #endregion

        #region Operation Entry/Exit
        /// <summary>
        /// Both properties go through _view, so they are usable only while the operation is
        /// attached.
        /// </summary>
        public ICamera Camera { get { return _view.Camera; } }
        protected IView View { get { return _view; } }

        protected enum TouchOperation { Move, Up, Down }

        /// <summary>
        /// The flag lives on the view's SceneContext, not on this object. If it is already set,
        /// entering again neither raises OperationEnter nor changes anything. OperationEnter is
        /// raised before the flag is set.
        /// </summary>
        protected virtual void EnterOperation()
        {
            if (!_view.SceneContext.ViewOperation)
            {
                if (OperationEnter != null)
                    OperationEnter.Invoke(this, EventArgs.Empty);
                _view.SceneContext.ViewOperation = true;
            }
        }
        /// <summary>
        /// The flag is cleared before OperationExit is raised, so exit handlers such as
        /// ViewOperationHistory see IsOperating as false. Calling this when no operation is active
        /// does nothing.
        /// </summary>
        protected virtual void ExitOperation()
        {
            if (_view.SceneContext.ViewOperation)
            {
                _view.SceneContext.ViewOperation = false;
                if (OperationExit != null)
                    OperationExit.Invoke(this, EventArgs.Empty);
            }
        }
        public bool IsOperating { get { return _view.SceneContext.ViewOperation; } }
        /// <summary>
        /// Enters immediately. The returned IDisposable wraps a call to ExitOperation, so a using
        /// block brackets one operation.
        /// </summary>
        public IDisposable EnterViewOperation()
        {
            EnterOperation();
            return CoreUT.MakeDisposable(() => ExitOperation());
        }
        #endregion
    }

    #region ViewOperationBinding
    /// <summary>
    /// An immutable binding record. A wheel binding always carries MouseButtons.None, so its button
    /// field never takes part in a match.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ViewOperationBinding
    {
        public readonly ViewOperations Operation;
        public readonly MouseButtons MouseButton;
        public readonly Keys KeyModifier;
        public readonly bool IsWheel;
        public ViewOperationBinding(ViewOperations op, bool wheel, MouseButtons button, Keys modifier)
        {
            Operation = op;
            IsWheel = wheel;
            MouseButton = button;
            KeyModifier = modifier;
        }
        public ViewOperationBinding(ViewOperations op, MouseButtons button, Keys modifier) : this(op, false, button, modifier) { }
        public static ViewOperationBinding MakeWheelBinding(ViewOperations op, Keys modifier) { return new ViewOperationBinding(op, true, MouseButtons.None, modifier); }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ViewOperationBindingCollection : IEnumerable<ViewOperationBinding>
    {
        /// <summary>
        /// Builds a new collection on every get, so changing the returned object never changes
        /// later defaults. The right button is told apart by modifiers alone: none gives Rotation,
        /// Shift gives Pan, Alt gives Perspective, Control gives Zoom, and Control|Alt gives Spin.
        /// The plain wheel zooms and Alt+wheel changes perspective.
        /// </summary>
        public static ViewOperationBindingCollection Default
        {
            get
            {
                // The collection initializer works through IEnumerable plus the three-argument Add
                // overload. A repeated key here would throw from Dictionary.Add.
                var bindings = new ViewOperationBindingCollection
                {
                    { ViewOperations.Focus, MouseButtons.Middle, Keys.None },
                    { ViewOperations.Pan, MouseButtons.Right, Keys.Shift },
                    { ViewOperations.Perspective, MouseButtons.Right, Keys.Alt },
                };
                bindings.AddWheelBinding(ViewOperations.Perspective, Keys.Alt);
                bindings.Add(ViewOperations.Rotation, MouseButtons.Right, Keys.None);
                bindings.Add(ViewOperations.Zoom, MouseButtons.Right, Keys.Control);
                bindings.AddWheelBinding(ViewOperations.Zoom, Keys.None);
                bindings.Add(ViewOperations.Spin, MouseButtons.Right, Keys.Control | Keys.Alt);
                return bindings;
            }
        }

        /// <summary>
        /// Keyed by wheel flag, button and modifiers, so each input combination maps to at most one
        /// binding.
        /// </summary>
        private readonly Dictionary<BindingKey, ViewOperationBinding> _bindings = new Dictionary<BindingKey, ViewOperationBinding>();

        #region BindingKey
        /// <summary>
        /// A lookup key with value equality. Keys is a flags enum, so Control|Alt is a different
        /// key from Control, and matching needs the whole modifier set.
        /// </summary>
        private class BindingKey
        {
            public readonly bool IsWheel;
            public readonly MouseButtons MouseButton;
            public readonly Keys KeyModifier;
            public BindingKey(bool wheel, MouseButtons button, Keys modifier)
            {
                IsWheel = wheel;
                MouseButton = button;
                KeyModifier = modifier;
            }
            public BindingKey(MouseButtons button, Keys modifier) : this(false, button, modifier) { }
            public BindingKey(Keys modifier) : this(true, MouseButtons.None, modifier) { }
            public BindingKey(ViewOperationBinding binding) : this(binding.IsWheel, binding.MouseButton, binding.KeyModifier) { }
            /// <summary>
            /// Sums the three component hashes. Equal keys always produce equal sums, which is all
            /// the dictionary needs.
            /// </summary>
            public override int GetHashCode() { return IsWheel.GetHashCode() + MouseButton.GetHashCode() + KeyModifier.GetHashCode(); }
            /// <summary>
            /// The type test comes first, so Equals(null) returns false instead of reaching the
            /// operator, which dereferences both sides.
            /// </summary>
            public override bool Equals(object obj) { return obj is BindingKey && (BindingKey)obj == this; }
            public override string ToString() { return string.Format("{0} + {1}", KeyModifier, IsWheel ? "Wheel" : MouseButton.ToString()); }

            #region operator
            public static bool operator ==(BindingKey key1, BindingKey key2) { return key1.IsWheel == key2.IsWheel && key1.MouseButton == key2.MouseButton && key1.KeyModifier == key2.KeyModifier; }
            public static bool operator !=(BindingKey key1, BindingKey key2) { return !(key1 == key2); }
            #endregion
        }
        #endregion

        #region Property
        public int Count { get { return _bindings.Count; } }
        #endregion

        #region Method
        /// <summary>
        /// Lookup is exact: Right with Shift|Control does not fall back to Right with Shift. The
        /// wheel query builds a wheel key, so it never matches a button binding.
        /// </summary>
        public ViewOperationBinding QueryOperation(MouseButtons button, Keys modifier) { return _bindings.GetOrNull(new BindingKey(button, modifier)); }
        public ViewOperationBinding QueryWheelOperation(Keys modifier) { return _bindings.GetOrNull(new BindingKey(modifier)); }
        /// <summary>
        /// Throws if the combination is already bound. Reset replaces the entry and returns what
        /// GetOrNull found for that key.
        /// </summary>
        public void Add(ViewOperationBinding binding) { _bindings.Add(new BindingKey(binding), binding); }
        public void Add(ViewOperations op, MouseButtons button, Keys modifier) { Add(new ViewOperationBinding(op, button, modifier)); }
        public void AddWheelBinding(ViewOperations op, Keys modifier) { Add(ViewOperationBinding.MakeWheelBinding(op, modifier)); }
        public ViewOperationBinding Reset(ViewOperationBinding binding) { var r = _bindings.GetOrNull(new BindingKey(binding)); _bindings[new BindingKey(binding)] = binding; return r; }
        public ViewOperationBinding Reset(ViewOperations op, MouseButtons button, Keys modifier) { return Reset(new ViewOperationBinding(op, button, modifier)); }
        public ViewOperationBinding ResetWheelBinding(ViewOperations op, Keys modifier) { return Reset(ViewOperationBinding.MakeWheelBinding(op, modifier)); }
        /// <summary>
        /// Builds a button key, so it can only remove button bindings and never a wheel binding.
        /// </summary>
        public bool Remove(MouseButtons button, Keys modifier) { return _bindings.Remove(new BindingKey(button, modifier)); }
        public void Clear() { _bindings.Clear(); }
        /// <summary>
        /// Empties dst before adding, so dst ends up with exactly this collection's bindings.
        /// </summary>
        public void CopyTo(ViewOperationBindingCollection dst) { dst.Clear(); foreach (var b in this) dst.Add(b); }
        #endregion

        #region Implement IEnumerable<ViewOperationBinding>
        /// <summary>
        /// Returns the dictionary's values, whose order is not guaranteed to match insertion order.
        /// </summary>
        public IEnumerator<ViewOperationBinding> GetEnumerator() { return _bindings.Values.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _bindings.Values.GetEnumerator(); }
        #endregion
    }
    #endregion
    #endregion

    #region ViewOperationHistory
    /// <summary>
    /// Camera undo stack. _history[0] is always the newest snapshot, and _current counts steps back
    /// from it. Prev moves to older entries and Next to newer ones. Example: with [C3, C2, C1] and
    /// _current 0, Prev applies C2 and sets _current to 1; a Mark then drops C3 and gives [N, C2,
    /// C1].
    /// </summary>
    public class ViewOperationHistory : IDisposable
    {
        readonly IView _view;
        int _current;
        const int LENGTH = 32;
        readonly List<CameraData> _history = new List<CameraData>();
        private bool _enabled = true;
        /// <summary>
        /// Seeds the history with the camera as it is now. It hooks OperationExit only when the
        /// view already has an operation, so a later operation does not update the history on its
        /// own.
        /// </summary>
        public ViewOperationHistory(IView view)
        {
            _view = view;
            _history.Add(new CameraData(view.Camera));
            if (_view.Operation != null)
            {
                _view.Operation.OperationExit += OnExitViewOperation;
                Mark();
            }
        }
        /// <summary>
        /// Unhooks from the operation and empties the history. With the list empty, Current has no
        /// element to return until Reset seeds it again.
        /// </summary>
        public void Dispose()
        {
            if (_view.Operation != null)
                _view.Operation.OperationExit -= OnExitViewOperation;
            _current = 0;
            _history.Clear();
            _enabled = false;
        }
        public IView TargetView { get { return _view; } }
        /// <summary>
        /// Only controls automatic marking on OperationExit; Mark, Prev and Next still work when it
        /// is off.
        /// </summary>
        public bool Enabled { get { return _enabled; } set { _enabled = value; } }
        bool _animation = true;
        public bool Animation { get { return _animation; } set { _animation = value; } }
        public bool HasPrev { get { return _current < _history.Count - 1; } }
        public bool HasNext { get { return _current > 0; } }
        public CameraData Current { get { return _history[_current]; } }

        /// <summary>
        /// Starts a fresh history from the camera's present state without moving the camera.
        /// </summary>
        public void Reset()
        {
            _current = 0;
            _history.Clear();
            _history.Add(new CameraData(_view.Camera));
            Notify();
        }
        /// <summary>
        /// Unlike Reset(), this also moves the camera to data.
        /// </summary>
        public void Reset(CameraData data)
        {
            _current = 0;
            _history.Clear();
            _history.Add(data);
            ApplyCamera(data);
            Notify();
        }

        public void ApplyCurrent()
        {
            ApplyCamera(_history[_current]);
            Notify();
        }
        public void Prev()
        {
            if (HasPrev)
            {
                ApplyCamera(_history[++_current]);
                Notify();
            }
        }
        public void Next()
        {
            if (HasNext)
            {
                ApplyCamera(_history[--_current]);
                Notify();
            }
        }
        /// <summary>
        /// Any newer entries above _current are discarded first, as in a redo stack. When an insert
        /// brings the count to LENGTH, the oldest entry is removed, so at most 31 snapshots are
        /// kept.
        /// </summary>
        public void Mark()
        {
            if (_current > 0)
            {
                _history.RemoveRange(0, _current);
            }
            _history.Insert(0, new CameraData(_view.Camera));
            if (_history.Count == LENGTH)
            {
                _history.RemoveAt(LENGTH - 1);
            }
            _current = 0;
            Notify();
        }
        public event EventHandler Changed;

        void OnExitViewOperation(object sender, EventArgs e)
        {
            if (_enabled) Mark();
        }
        void Notify()
        {
            if (Changed != null) Changed.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// With animation on, the move is handed to GraphicsUT.RunViewAnimation with the value 400.
        /// Otherwise the data is written straight into the camera and the view is invalidated.
        /// </summary>
        void ApplyCamera(CameraData camera)
        {
            if (_animation)
            {
                GraphicsUT.RunViewAnimation(_view, camera, 400);
            }
            else
            {
                camera.ApplyTo(_view.Camera);
                _view.Invalidate();
            }
        }
    }
    #endregion

    #region WorldSceneList
    class WorldSceneCollection : BoundarySceneCollection
    {
        /// <summary>
        /// Multiplies the transposed localize matrix of the camera's viewing position by the
        /// context's current matrix, then converts the product to HmMatrix3f.
        /// </summary>
        public static HmMatrix3f MakeMatrix(ISceneContext sc)
        {
            return (HmMatrix3f)(sc.Camera.ViewingPos.ToLocalizeMatrix().Transpose() * sc.Matrix);
        }
        /// <summary>
        /// Lets any scene be drawn in the world frame with a caller-supplied light set. The
        /// override below does the same for this collection's own Lights.
        /// </summary>
        public static void Draw(IScene scene, ISceneContext sc, Light[] lights)
        {
            using (var scope = new Scope(sc, lights))
                scene.Draw(sc);
        }
        public override void Draw(ISceneContext sc)
        {
            using (var scope = new Scope(sc, Lights))
                base.Draw(sc);
        }

        /// <summary>
        /// Owns one pushed scope for the length of a draw, and disposing it pops that scope. The
        /// order of steps matters. Lights that are not in world coordinates are drawn before the
        /// world matrix is applied, so they keep the frame that was active before the push. Lights
        /// in world coordinates are drawn after the matrix and lighting are set, so they move with
        /// the scene.
        /// </summary>
        private class Scope : IDisposable
        {
            readonly IScope _scope;
            public Scope(ISceneContext sc, Light[] lights)
            {
                _scope = sc.Push();

                sc.SetLocation(SceneLocation.World);

                lights.Where(light => !light.IsWorldCoordinate).ForEach(light => light.Draw(sc));
                _scope.Matrix = WorldSceneCollection.MakeMatrix(sc);

                _scope.Lighting = true;

                lights.Where(light => light.IsWorldCoordinate).ForEach(light => light.Draw(sc));
            }
            public void Dispose() { _scope.Dispose(); }
        }

        public Light[] Lights { get; set; }

        /// <summary>
        /// Starts with the array from Light.CreateLightArray. The public setter lets callers swap
        /// in another set, which each Scope reads at draw time.
        /// </summary>
        public WorldSceneCollection()
            : base()
        {
            Lights = Light.CreateLightArray();
        }
    }
    #endregion
}
