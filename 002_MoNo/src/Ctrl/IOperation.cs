using System;
using MoNo.Core;
using System.Windows.Forms;

namespace MoNo.Ctrl
{
    /// <summary>
    /// Lifecycle of an interactive operation driven by view events; Run receives a callback to call
    /// when the operation ends on its own.
    /// </summary>
    public interface IOperation : IBreath
    {
        void Run(Action terminate);
        void Abort();
        void Suspend();
        void Resume();

        bool IsAttached { get; }
        bool IsEntered { get; }
        bool IsSuspended { get; }

        event EventHandler Attached;
        event EventHandler Detached;
        event EventHandler Entered;
        event EventHandler Exited;
        event EventHandler Suspended;
        event EventHandler Resumed;
        event EventHandler Succeeded;
    }
    public interface IOperationContext
    {
        void ViewInvalidate();
        void OnAborted();
        void OnTerminated();
    }

#if MOUSEOPERATIONS_SECOND_COPY // left out of the build: MouseOperation.cs holds the MouseOperations built
    /// <summary>
    /// Bit flags, so they can be combined; All is the OR of the five single events, 0x1f.
    /// </summary>
    public enum MouseOperations
    {
        None = 0,
        MouseClick = 0x01,
        MouseMove = 0x02,
        MouseDown = 0x04,
        MouseUp = 0x08,
        MouseWheel = 0x10,
        All = 0x1f
    }
#endif
}
