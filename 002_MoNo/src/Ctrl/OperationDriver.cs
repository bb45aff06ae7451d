/*
 * Runs one operation at a time and lets another interrupt it. The driver holds the active session,
 * a stack of waiting sessions, and an ExclusiveZone that drops Run, Interrupt and Abort calls made
 * while another of them is executing. Run aborts the active operation and starts fresh. Interrupt
 * suspends and pushes the active session, then resumes it when the interrupting operation ends.
 * Every ending notifies the context, commits the active history and raises Terminated.
 */
namespace MoNo.Ctrl
{
using System;
using System.Collections.Generic;

using MoNo.Core;


public class OperationDriver : BreathObject, IDependent
{
    // static members
    static OperationDriver _default = null;
    public static OperationDriver Default
    {
        get
        {
            // Created lazily on first use and added once to Builder.Tasks.
            if (_default == null)
                {
                    _default = new OperationDriver();
                    Builder.Tasks.Add(_default);
                }
            return _default;
        }
    }

    public event EventHandler<OperationEventArgs>  Started;
    public event EventHandler<OperationEventArgs>  Terminated;

    // members
    readonly Stack<OperationSession>  _stack = new Stack<OperationSession>();
    readonly ExclusiveZone            _exclusion = new ExclusiveZone();
    OperationSession                  _session = null;

    // constructor
    public OperationDriver()
    {

    }

    // properties
    public bool IsActive
    {
        get { return _session != null; }
    }

    public IOperation ActiveOperation
    {
        get { return IsActive ? _session.Operation : null; }
    }

    public IOperationContext ActiveOperationContext
    {
        get { return IsActive ? _session.Context : null; }
    }

    // methods
    public void Run(IEnumerator<IOperation> operations)
    {
        Run(operations, null);
    }

    public bool Run(IEnumerator<IOperation> operations, IOperationContext con)
    {
        Abort();
        // MoveNext is called here, so CompositeOperation receives an enumerator already on its
        // first operation. A null or empty sequence starts nothing and returns false, after the
        // active operation was already aborted.
        if (operations != null && operations.MoveNext())
        {
            Run(new CompositeOperation(operations), con);
            return true;
        }
        return false;
    }

    public void Run(IOperation operation)
    {
        Run(operation, null);
    }

    public void Run(IOperation operation, IOperationContext con)
    {
        Abort();
        // True while another Run, Interrupt or Abort is still executing, for example when a
        // Started handler calls Run; such a nested call is ignored.
        if (_exclusion.IsCalling) return;
        using (_exclusion.Enter())
        {
            // Stops a session waiting on the stack from receiving input while this one runs;
            // OnTermination resumes it.
            if (_stack.Count > 0)
                _stack.Peek().Suspend();
            var session = new OperationSession(operation, con);
            // The session is active before Run, so an operation that ends inside Run leaves the
            // driver idle; the callback reports the operation it was created for.
            _session = session;
            operation.Run(() => { OnTermination(session); });
            CtrlUT.Fire(Started, this, new OperationEventArgs(operation, con));
        }
    }

    public bool Interrupt(IEnumerator<IOperation> operations)
    {
        return Interrupt(operations, null);
    }

    public bool Interrupt(IEnumerator<IOperation> operations, IOperationContext con)
    {
        if (operations != null && operations.MoveNext())
        {
            Interrupt(new CompositeOperation(operations), con);
            return true;
        }
        return false;
    }

    public void Interrupt(IOperation operation)
    {
        Interrupt(operation, null);
    }

    public void Interrupt(IOperation operation, IOperationContext con)
    {
        // With nothing active, an interrupt is a plain Run, and its end does not pop the stack.
        if (_session == null)
        {
            Run(operation, con);
            return;
        }
        if (_exclusion.IsCalling) return;
        using (_exclusion.Enter())
        {
            _session.Suspend();
            _stack.Push(_session);
            var session = new OperationSession(operation, con);
            // Ending an interrupt pops the stack and resumes the interrupted session instead of
            // clearing it, also when it ends inside Run.
            _session = session;
            operation.Run(() => { OnInterruptTermination(session); });
            CtrlUT.Fire(Started, this, new OperationEventArgs(operation, con));
        }
    }

    public void Push()
    {
        // Parks the active session without suspending it and leaves the driver idle; a later Run
        // suspends it, and that run's end resumes it.
        if (_session != null)
        {
            _stack.Push(_session);
            _session = null;
        }
    }

    public void Pop()
    {
        // Ends the active session first, then reactivates the stack top. Stack.Pop throws
        // InvalidOperationException on an empty stack.
        Abort();
        _session = _stack.Pop();
    }

    public void Abort()
    {
        if (_exclusion.IsCalling) return;
        using (_exclusion.Enter())
        {
            if (_session != null) _session.Abort();
        }
    }

    void OnTermination(OperationSession session)
    {
        // Built from the session the callback captured, before _session is cleared.
        var e = new OperationEventArgs(session.Operation, session.Context);
        Terminate(session.Context);
        _session = null;
        if (_stack.Count > 0) _stack.Peek().Resume();
        CtrlUT.Fire(Terminated, this, e);
    }

    void OnInterruptTermination(OperationSession session)
    {
        var e = new OperationEventArgs(session.Operation, session.Context);
        Terminate(session.Context);
        // Restores the session Interrupt pushed and resumes it, undoing one suspend count.
        _session = _stack.Pop();
        _session.Resume();
        CtrlUT.Fire(Terminated, this, e);
    }

    static void Terminate(IOperationContext con)
    {
        if (con != null)
        {
            con.OnTerminated();
            con.ViewInvalidate();
        }
        // Committed on every ending, with or without a context, aborts included.
        History.CommitActiveHistory();
    }

    public IEnumerable<IBreath> Sources
    {
        get
        {
            yield return _session;
        }
    }
}

class ExclusiveZone
{
    public bool IsCalling { get; private set; }

    public IDisposable Enter()
    {
        // A nested Enter returns a disposer with no owner, so only the outermost using clears
        // IsCalling. For example, Enter, Enter, then disposing the inner one leaves it true, and
        // disposing the outer one sets it false.
        if (IsCalling) return new Exit();
        IsCalling = true;
        return new Exit() { Owner = this };
    }

    class Exit : IDisposable
    {
        public ExclusiveZone Owner { get; set; }

        public void Dispose()
        {
            if (Owner != null) Owner.IsCalling = false;
        }
    }
}
}
