/*
 * Base for interactive operations on a view. An Operation binds to a view context and, while
 * attached, forwards that view's mouse, key, size, paint, touch and gesture events to its own
 * events. It owns four scene collections that it links into the view while entered. Run attaches
 * it and stores a terminate callback; Suspend and Resume detach and reattach without leaving. Exit
 * or Abort detach, remove the scenes, raise Succeeded only on Exit, raise Exited and then invoke
 * the callback. A subscriber exception goes to CtrlUT.ErrorHandler and aborts the operation.
 */
namespace MoNo.Ctrl
{
using System;
using System.Diagnostics.Contracts;

using MoNo.Core;
using MoNo.Graphics;
using MoNo.OpenGL;

using WForms = System.Windows.Forms;


public class Operation : BreathObject, IOperation, IViewEvents, ISceneHolder
{
    // Represents a type of interactive operation.
    // Members
    readonly IViewContext _parent = null;
    /// <summary>
    /// Scenes owned by this operation. AddScenes and RemoveScenes link them into the parent's
    /// collections from Run until Exit, including while suspended.
    /// </summary>
    readonly ISceneHolder _scenes = new SceneHolder();
    /// <summary>
    /// Set by Run and cleared by Exit just before the callback runs. Exit, Suspend and Resume
    /// return at once while it is null, and Run returns at once while it is not.
    /// </summary>
    Action _terminate = null;
    /// <summary>
    /// True while the handlers are subscribed to the parent's events. Each forwarding handler
    /// checks it, and Attach and Detach use it to make a repeated call return false.
    /// </summary>
    bool _attached = false;

    WForms.Cursor _cursor = WForms.Cursors.Default;

    public Operation(IViewContext parent)
    {
        _parent = parent;
        // _attached is still false here, so the setter only stores the cursor; Attach applies it
        // to the parent later.
        Cursor = WForms.Cursors.Default;
    }

    /// <summary>
    /// These constructors wrap their argument with ViewProxy.NewInstance and chain to the context
    /// constructor.
    /// </summary>
    public Operation(IViewEvents events) : this(ViewProxy.NewInstance(events)) { }
    public Operation(WForms.Control control) : this(ViewProxy.NewInstance(control)) { }
    public Operation(IView view) : this(ViewProxy.NewInstance(view)) { }

    // Properties
    public WForms.Cursor Cursor
    {
        get { return _cursor; }
        set
        {
            _cursor = value;
            // Applied to the view only while attached. A cursor set before Run or while suspended
            // is stored and shown by the next Attach.
            if (_attached) _parent.Cursor = value;
        }
    }

    // Methods
    protected void Invalidate()
    {
        _parent.Invalidate();
    }

    protected void Refresh()
    {
        _parent.Refresh();
    }

    bool Attach()
    {
        // A repeated attach returns false, so Run and Resume can skip their events when nothing
        // changed.
        if (_attached) return false;
        _attached = true;

        // A context without Events gets no handlers, so the operation receives no input and can
        // end only through an explicit Exit or Abort.
        if (_parent.Events != null)
            {
                _parent.Events.MouseClick += OnMouseClick;
                _parent.Events.MouseDoubleClick += OnMouseDoubleClick;
                _parent.Events.MouseDown += OnMouseDown;
                _parent.Events.MouseUp += OnMouseUp;
                _parent.Events.MouseMove += OnMouseMove;
                _parent.Events.MouseWheel += OnMouseWheel;
                _parent.Events.KeyDown += OnKeyDown;
                _parent.Events.KeyUp += OnKeyUp;
                _parent.Events.KeyPress += OnKeyPress;
                _parent.Events.PreviewKeyDown += OnPreviewKeyDown;
                _parent.Events.SizeChanged += OnSizeChanged;
                _parent.Events.Paint += OnPaint;
                _parent.Events.Touched += OnTouched;
                _parent.Events.Gestured += OnGestured;
            }

        if (this is IDependent)
        {
            Builder.Build((IDependent)(object)this);
            Breath.Increment();
        }

        // Shows this operation's cursor in the view for as long as it is attached.
        _parent.Cursor = Cursor;

        CtrlUT.Fire(Attached, this, EventArgs.Empty);

        return true;
    }

    bool Detach()
    {
        // Returns false when already detached. Exit relies on this to tell a suspended or already
        // exiting operation from an attached one.
        if (!_attached) return false;
        _attached = false;

        if (_parent.Events != null)
            {
                _parent.Events.MouseClick -= OnMouseClick;
                _parent.Events.MouseDoubleClick -= OnMouseDoubleClick;
                _parent.Events.MouseDown -= OnMouseDown;
                _parent.Events.MouseUp -= OnMouseUp;
                _parent.Events.MouseMove -= OnMouseMove;
                _parent.Events.MouseWheel -= OnMouseWheel;
                _parent.Events.KeyDown -= OnKeyDown;
                _parent.Events.KeyUp -= OnKeyUp;
                _parent.Events.KeyPress -= OnKeyPress;
                _parent.Events.PreviewKeyDown -= OnPreviewKeyDown;
                _parent.Events.SizeChanged -= OnSizeChanged;
                _parent.Events.Paint -= OnPaint;
                _parent.Events.Touched -= OnTouched;
                _parent.Events.Gestured -= OnGestured;
            }
        // Resets the view to the default cursor, not to whatever cursor it had before Attach.
        _parent.Cursor = WForms.Cursors.Default;

        CtrlUT.Fire(Detached, this, EventArgs.Empty);
        return true;
    }

    void AddScenes()
    {
        // Each of the operation's four collections is passed to Add on the parent's matching
        // collection. A context without Scenes skips this, and RemoveScenes skips in the same way.
        if (_parent.Scenes != null)
            {
                _parent.Scenes.WorldScenes.Add(_scenes.WorldScenes);
                _parent.Scenes.CameraScenes.Add(_scenes.CameraScenes);
                _parent.Scenes.ForegroundScenes.Add(_scenes.ForegroundScenes);
                _parent.Scenes.BackgroundScenes.Add(_scenes.BackgroundScenes);
            }
    }

    void RemoveScenes()
    {
        if (_parent.Scenes != null)
            {
                _parent.Scenes.WorldScenes.Remove(_scenes.WorldScenes);
                _parent.Scenes.CameraScenes.Remove(_scenes.CameraScenes);
                _parent.Scenes.ForegroundScenes.Remove(_scenes.ForegroundScenes);
                _parent.Scenes.BackgroundScenes.Remove(_scenes.BackgroundScenes);
            }
    }

    protected virtual void OnMouseClick(object sender, ViewMouseEventArgs e)
    {
        // Raised only while attached. An exception from any subscriber goes to OnError instead of
        // propagating to the view, and the forwarding handlers below follow the same pattern.
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(MouseClick, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnMouseDoubleClick(object sender, ViewMouseEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(MouseDoubleClick, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnMouseMove(object sender, ViewMouseEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(MouseMove, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnMouseDown(object sender, ViewMouseEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(MouseDown, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnMouseUp(object sender, ViewMouseEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(MouseUp, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnMouseWheel(object sender, ViewMouseEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(MouseWheel, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnKeyDown(object sender, WForms.KeyEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(KeyDown, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnKeyUp(object sender, WForms.KeyEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(KeyUp, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnKeyPress(object sender, WForms.KeyPressEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(KeyPress, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnPreviewKeyDown(object sender, WForms.PreviewKeyDownEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(PreviewKeyDown, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnSizeChanged(object sender, EventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(SizeChanged, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnPaint(object sender, WForms.PaintEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(Paint, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnTouched(object sender, TouchEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(Touched, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    protected virtual void OnGestured(object sender, GestureEventArgs e)
    {
        if (_attached)
        {
            try
            {
                CtrlUT.Fire(Gestured, sender, e);
            }
            catch (Exception ex)
            {OnError(ex);}
        }
    }

    /// <summary>
    /// Reports the error, then aborts, so the operation ends without Succeeded but its terminate
    /// callback still runs.
    /// </summary>
    void OnError(Exception err)
    {
        CtrlUT.ErrorHandler(err);
        Abort();
    }

    // Internal state
    public bool IsAttached
    {
        get { return _attached; }
    }

    public bool IsEntered { get; private set; }

    public bool IsSuspended
    {
        // This is the state only Suspend produces: entered but detached. Exit sets IsEntered false
        // before it detaches.
        get { return IsEntered && !IsAttached; }
    }

    public void Run(Action terminate)
    {
        // A running operation ignores a second Run, and the callback is stored only after Attach
        // succeeds.
        if (_terminate != null) return;
        if (!Attach()) return;
        _terminate = terminate;
        IsEntered = true;
        // Scenes are added once per Run, not on Resume, so they stay in the view while suspended.
        AddScenes();
        CtrlUT.Fire(Entered, this, EventArgs.Empty);
    }

    public void Abort()
    {
        Exit(true);
    }

    public void Exit()
    {
        Exit(false);
    }


    void Exit(bool aborted)
    {
        if (_terminate == null) return;
        // A suspended operation is already detached, so Exit or Abort on it skips only the detach
        // and still removes scenes and calls back.
        bool suspended = IsSuspended;
        // Cleared before Detach, so a nested Exit reached from a Detached handler finds neither an
        // attached nor a suspended operation and returns at the next check.
        IsEntered = false;
        if (!Detach() && !suspended) return;
        RemoveScenes();
        if (!aborted) CtrlUT.Fire(Succeeded, this);
        CtrlUT.Fire(Exited, this);
        // The callback is taken and _terminate cleared before the call. The callback may therefore
        // call Run on this operation again, and a later Exit or Abort on the finished run does
        // nothing.
        Action a = _terminate;
        _terminate = null;
        a();
    }

    public void Suspend()
    {
        // Only a running operation can be suspended; a second Suspend finds it detached and raises
        // nothing. Scenes and the callback are kept.
        if (_terminate == null) return;
        if (!Detach()) return;
        CtrlUT.Fire(Suspended, this, EventArgs.Empty);
    }

    public void Resume()
    {
        // Resume on an operation that is not suspended fails in Attach and raises nothing.
        if (_terminate == null) return;
        if (!Attach()) return;
        CtrlUT.Fire(Resumed, this, EventArgs.Empty);
    }

    public event EventHandler         Attached;
    public event EventHandler         Detached;
    public event EventHandler         Entered;
    public event EventHandler         Exited;
    public event EventHandler         Suspended;
    public event EventHandler         Resumed;
    public event EventHandler         Succeeded;

    public event EventHandler<ViewMouseEventArgs> MouseDown;
    public event EventHandler<ViewMouseEventArgs> MouseUp;
    public event EventHandler<ViewMouseEventArgs> MouseClick;
    public event EventHandler<ViewMouseEventArgs> MouseDoubleClick;
    public event EventHandler<ViewMouseEventArgs> MouseMove;
    public event EventHandler<ViewMouseEventArgs> MouseWheel;

    public event WForms.KeyEventHandler         KeyDown;
    public event WForms.KeyEventHandler         KeyUp;
    public event WForms.KeyPressEventHandler    KeyPress;
    public event WForms.PreviewKeyDownEventHandler PreviewKeyDown;
    public event EventHandler                   SizeChanged;

    public event WForms.PaintEventHandler       Paint;

    public event EventHandler<TouchEventArgs>    Touched;
    public event EventHandler<GestureEventArgs>  Gestured;

    // implement ISceneHolder
    public BoundarySceneCollection WorldScenes
    {
        // Exposes the operation's own collections, so scenes added to them reach the view's
        // collections from Run until Exit.
        get {return _scenes.WorldScenes; }
    }
    public SceneCollection         CameraScenes
    {
        get {return _scenes.CameraScenes;}
    }
    public SceneCollection         BackgroundScenes
    {
        get { return _scenes.BackgroundScenes; }
    }
    public SceneCollection         ForegroundScenes
    {
        get { return _scenes.ForegroundScenes;}
    }
}


}
