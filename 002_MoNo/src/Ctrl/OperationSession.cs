/*
 * Pairs an operation with its optional context and counts nested suspends, so only the first
 * Suspend suspends the operation and only the matching last Resume resumes it. Abort notifies the
 * context before aborting the operation.
 */
namespace MoNo.Ctrl
{
using System.Collections.Generic;

using MoNo.Core;
using MoNo.Graphics;


class OperationSession : BreathObject, IDependent
{
    int _suspendCounter = 0;

    public readonly IOperation Operation;
    public readonly IOperationContext Context;

    public OperationSession(IOperation op, IOperationContext con)
    {
        Operation = op;
        Context = con;
    }

    public void Abort()
    {
        if (Context != null) Context.OnAborted();
        if (Operation != null) Operation.Abort();
    }

    public void Suspend()
    {
        if (_suspendCounter++ == 0) Operation.Suspend();
    }

    public void Resume()
    {
        if (--_suspendCounter == 0) Operation.Resume();
    }

    public IEnumerable<IBreath> Sources
    {
        get
        {
            yield return Operation;
        }
    }
}
}
