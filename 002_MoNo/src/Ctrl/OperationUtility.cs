/*
 * Event argument types. OperationEventArgs carries an operation and its context for the driver's
 * Started and Terminated events, and ProgressEventArgs carries a numeric progress value with a
 * caption.
 */
namespace MoNo.Ctrl
{
using System;

using MoNo.Core;


public class OperationEventArgs : EventArgs
{
    public readonly IOperation Operation;
    public readonly IOperationContext Context;

    public OperationEventArgs(IOperation op, IOperationContext con)
    {
        Operation = op;
        Context = con;
    }
}



public class ProgressEventArgs : EventArgs
{
    readonly double _value;
    readonly string _caption;

    public ProgressEventArgs(double val, string caption)
    {
        _value = val; _caption = caption;
    }

    public double Value
    {
        get { return _value; }
    }

    public string Caption
    {
        get { return _caption; }
    }
}
}
