using System.Windows.Forms;
using Microsoft.FSharp.Core;
using MoNo.Graphics;

namespace MoNo.Ctrl
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class CommandContextExtension
    {
        /// <summary>
        /// A continuation that waits, on the context's operation driver, for a mouse event of the
        /// given kinds and button in its view, and continues with that event. setup, when given,
        /// configures the operation before it runs.
        /// </summary>
        public static Cont<ISession, ViewMouseEventArgs> nf(ICommandContext @this, MouseOperations filter, MouseButtons button, FSharpOption<FSharpFunc<MouseOperation, Unit>> setup)
        {
            MouseOperation operation = new MouseOperation(@this.ViewContext, filter, button);
            if (setup != null)
            {
                setup.Value.Invoke(operation);
            }
            return Cont.ofMouseOperation<MouseOperation>(@this.OperationDriver, operation);
        }
    }
}
