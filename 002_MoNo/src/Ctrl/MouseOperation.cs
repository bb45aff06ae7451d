/*
 * Turns a view operation into a one-shot wait for a mouse event. MouseOperation stores each click,
 * move, down, up or wheel event in a Status snapshot, lets the base Operation raise its public
 * event, and then calls Exit once three checks pass: the event type is in the filter, the button
 * matches, and IsAccepted agrees. The snapshot is replaced on each of those events, so
 * EventSender, EventArgs, EventType and ModifierKeys describe the latest one. The subclasses only
 * fix the filter and button; for example, LButtonClick waits for a left click.
 */
namespace MoNo.Ctrl
{
using System;

using MoNo.Graphics;

using WForms = System.Windows.Forms;


/// <summary>
/// These are flags, so one filter can combine several event types, such as MouseDown | MouseUp.
/// None matches nothing in OnMouseEvent.
/// </summary>
[Flags]
public enum MouseOperations
{
    None = 0x00,
    MouseClick = 0x01,
    MouseDoubleClick = 0x02,
    MouseDown = 0x04,
    MouseUp = 0x08,
    MouseMove = 0x10,
    MouseWheel = 0x20
}

public class MouseOperation : Operation
{
    // Members
    readonly WForms.MouseButtons _button;
    /// <summary>
    /// Sets which event types end the operation. With None the operation never exits by itself and
    /// only records events. _button is matched the same way, and MouseButtons.None accepts any
    /// button.
    /// </summary>
    readonly MouseOperations _filter;

    /// <summary>
    /// Holds the latest mouse event. A new struct is assigned for each event, and the default value
    /// (null args, EventType None) stands for no event yet.
    /// </summary>
    Status _status = new Status();

    // Constructors
    public MouseOperation(IViewContext con, MouseOperations filter, WForms.MouseButtons button)
    : base(con)
    {
        _filter = filter;
        _button = button;
    }

    /// <summary>
    /// Leaving out the button passes MouseButtons.None, which skips the button check entirely.
    /// </summary>
    public MouseOperation(IViewContext con, MouseOperations filter) : this(con, filter, WForms.MouseButtons.None) { }
    public MouseOperation(IViewContext con) : this(con, MouseOperations.None, WForms.MouseButtons.None) { }

    public MouseOperation(IViewEvents events, MouseOperations filter, WForms.MouseButtons button)
    : base(events)
    {
        _filter = filter;
        _button = button;
    }

    public MouseOperation(IViewEvents events, MouseOperations filter) : this(events, filter, WForms.MouseButtons.None) { }
    public MouseOperation(IViewEvents events) : this(events, MouseOperations.None, WForms.MouseButtons.None) { }

    public MouseOperation(WForms.Control ctrl, MouseOperations filter, WForms.MouseButtons button)
    : base(ctrl)
    {
        _filter = filter;
        _button = button;
    }

    public MouseOperation(WForms.Control ctrl, MouseOperations filter) : this(ctrl, filter, WForms.MouseButtons.None) { }
    public MouseOperation(WForms.Control ctrl) : this(ctrl, MouseOperations.None, WForms.MouseButtons.None) { }

    // Properties
    public MouseOperations Filter
    {
        get { return _filter; }
    }

    public object EventSender
    {
        get { return _status.EventSender; }
    }

    public ViewMouseEventArgs EventArgs
    {
        get { return _status.EventArgs; }
    }

    public MouseOperations EventType
    {
        get { return _status.EventType; }
    }

    public WForms.Keys ModifierKeys
    {
        get { return _status.ModifierKeys; }
    }

    // Methods
    public void Clear()
    {
        // Resets the snapshot to its default, so the properties read null args and EventType None
        // until the next event arrives.
        _status = new Status();
    }

    protected override void OnMouseClick(object sender, ViewMouseEventArgs e)
    {
        // The snapshot is stored before the base raises MouseClick, so subscribers can already
        // read EventType and ModifierKeys. The exit check runs after them, so they see the event
        // before the operation ends. If a subscriber throws, the base aborts the operation, and
        // the later Exit returns at once because the terminate callback is already cleared.
        _status = new Status(MouseOperations.MouseClick, sender, e);
        base.OnMouseClick(sender, e);
        OnMouseEvent();
    }

    protected override void OnMouseMove(object sender, ViewMouseEventArgs e)
    {
        _status = new Status(MouseOperations.MouseMove, sender, e);
        base.OnMouseMove(sender, e);
        OnMouseEvent();
    }

    protected override void OnMouseDown(object sender, ViewMouseEventArgs e)
    {
        _status = new Status(MouseOperations.MouseDown, sender, e);
        base.OnMouseDown(sender, e);
        OnMouseEvent();
    }

    protected override void OnMouseUp(object sender, ViewMouseEventArgs e)
    {
        _status = new Status(MouseOperations.MouseUp, sender, e);
        base.OnMouseUp(sender, e);
        OnMouseEvent();
    }

    protected override void OnMouseWheel(object sender, ViewMouseEventArgs e)
    {
        _status = new Status(MouseOperations.MouseWheel, sender, e);
        base.OnMouseWheel(sender, e);
        OnMouseEvent();
    }

    // Internals
    protected virtual bool IsAccepted()
    {
        // Hook for a final condition on the recorded event. Returning false keeps the operation
        // running and waiting for the next matching event.
        return true;
    }

    struct Status
    {
        public object EventSender;
        public ViewMouseEventArgs EventArgs;
        public MouseOperations EventType;
        public WForms.Keys ModifierKeys;

        public Status(MouseOperations type, object sender, ViewMouseEventArgs e)
        {
            EventType = type;
            EventSender = sender;
            EventArgs = e;
            // Control.ModifierKeys reads the keyboard state when the event is handled, so Shift,
            // Ctrl and Alt held during the event are kept with it.
            ModifierKeys = WForms.Control.ModifierKeys;
        }
    }

    void OnMouseEvent()
    {
        // Example for LButtonClick (filter MouseClick, button Left): a move fails here, since
        // MouseClick & MouseMove is 0. A right click passes here but fails the button check, since
        // Right & Left is 0. A left click reaches IsAccepted and then Exit.
        if ((_filter & _status.EventType) == 0) return;
        if (_button != WForms.MouseButtons.None && (_status.EventArgs.Button & _button) == 0) return;
        if (IsAccepted()) Exit();
    }
}

// concreate operations
// mouse event operations, invokes once
public class MouseClick : MouseOperation
{
    public MouseClick(IViewEvents ctrl, WForms.MouseButtons button)
    : base(ctrl, MouseOperations.MouseClick, button)
    { }

    public MouseClick(IViewContext con, WForms.MouseButtons button)
    : base(con, MouseOperations.MouseClick, button)
    { }
}

public class MouseDown : MouseOperation
{
    public MouseDown(IViewEvents ctrl, WForms.MouseButtons button)
    : base(ctrl, MouseOperations.MouseDown, button)
    { }

    public MouseDown(IViewContext con, WForms.MouseButtons button)
    : base(con, MouseOperations.MouseDown, button)
    { }
}

public class MouseUp : MouseOperation
{
    public MouseUp(IViewEvents ctrl, WForms.MouseButtons button)
    : base(ctrl, MouseOperations.MouseUp, button)
    { }

    public MouseUp(IViewContext con, WForms.MouseButtons button)
    : base(con, MouseOperations.MouseUp, button)
    { }
}

public class MouseMove : MouseOperation
{
    public MouseMove(IViewEvents ctrl) : this(ctrl, WForms.MouseButtons.None) { }

    public MouseMove(IViewEvents ctrl, WForms.MouseButtons button)
    : base(ctrl, MouseOperations.MouseMove, button)
    { }

    public MouseMove(IViewContext con) : this(con, WForms.MouseButtons.None) { }
    public MouseMove(IViewContext con, WForms.MouseButtons button)
    : base(con, MouseOperations.MouseMove, button)
    { }
}

/// <summary>
/// Built without a button, so every wheel event passes the button check.
/// </summary>
public class MouseWheel : MouseOperation
{
    public MouseWheel(IViewEvents ctrl)
    : base(ctrl, MouseOperations.MouseWheel)
    { }

    public MouseWheel(IViewContext con)
    : base(con, MouseOperations.MouseWheel)
    { }
}

// left click, right click or middle click only
public class LButtonClick : MouseClick
{
    public LButtonClick(IViewEvents ctrl) : base(ctrl, WForms.MouseButtons.Left) { }
    public LButtonClick(IViewContext con) : base(con, WForms.MouseButtons.Left) { }
}

public class RButtonClick : MouseClick
{
    public RButtonClick(IViewEvents ctrl) : base(ctrl, WForms.MouseButtons.Right) { }
    public RButtonClick(IViewContext con) : base(con, WForms.MouseButtons.Right) { }
}

public class MButtonClick : MouseClick
{
    public MButtonClick(IViewEvents ctrl) : base(ctrl, WForms.MouseButtons.Middle) { }
    public MButtonClick(IViewContext con) : base(con, WForms.MouseButtons.Middle) { }
}

public class LButtonDown : MouseDown
{
    public LButtonDown(IViewEvents ctrl) : base(ctrl, WForms.MouseButtons.Left) { }
    public LButtonDown(IViewContext con) : base(con, WForms.MouseButtons.Left) { }
}

public class RButtonDown : MouseDown
{
    public RButtonDown(IViewEvents ctrl) : base(ctrl, WForms.MouseButtons.Right) { }
    public RButtonDown(IViewContext con) : base(con, WForms.MouseButtons.Right) { }
}

public class MButtonDown : MouseDown
{
    public MButtonDown(IViewEvents ctrl) : base(ctrl, WForms.MouseButtons.Middle) { }
    public MButtonDown(IViewContext con) : base(con, WForms.MouseButtons.Middle) { }
}

public class LButtonUp : MouseUp
{
    public LButtonUp(IViewEvents ctrl) : base(ctrl, WForms.MouseButtons.Left) { }
    public LButtonUp(IViewContext con) : base(con, WForms.MouseButtons.Left) { }
}

public class RButtonUp : MouseUp
{
    public RButtonUp(IViewEvents ctrl) : base(ctrl, WForms.MouseButtons.Right) { }
    public RButtonUp(IViewContext con) : base(con, WForms.MouseButtons.Right) { }
}

public class MButtonUp : MouseUp
{
    public MButtonUp(IViewEvents ctrl) : base(ctrl, WForms.MouseButtons.Middle) { }
    public MButtonUp(IViewContext con) : base(con, WForms.MouseButtons.Middle) { }
}
}
