/*
 * Builds mouse-driven continuations for a command context. getMouseOp only stores its arguments in
 * a MouseOperationStarter. When that continuation is invoked with a callback, the starter creates
 * a MouseOperationSuccessor and continues it at once. That step calls CreateMouseCommand, which
 * builds the F# mouse command through nf and invokes it with the same callback. An absent setup
 * action becomes a no-op F# function, so nf always receives Some function. Errors and cancellation
 * that reach the successor are passed on unchanged to the callback.
 */
using MoNo.Ctrl;

using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.FSharp.Core;
using MoNo.Graphics;

using MouseOp    = MoNo.Ctrl.MouseOperation;
using MouseOps   = MoNo.Ctrl.MouseOperations;

namespace MoNo.CSharpUtils
{
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static partial class CommandContextExtensionInternal
  {
    internal static Cont<ISession, ViewMouseEventArgs> 
        CreateMouseCommand(FSharpOption<Action<MouseOp>> setup, MouseOps filter, MouseButtons button,
           ICommandContext @this, Unit unit)
    {
      FSharpFunc<MouseOp, Unit> tmp;
      // setup is an F# option, and null is its None. When no setup action is given, the
      // NoOpMouseOperation branch supplies a function that does nothing.
      if (setup != null)
      {
        FSharpOption<Action<MouseOp>> x = setup;
        Action<MouseOp> setup_ = x.Value;
        tmp = new SetupMouseOperation(setup_);
      }
      else
      {
        tmp = new NoOpMouseOperation();
      }

      var setup_0 = tmp;

      // The setup function is always wrapped in Some, so nf never sees None from this path. Its
      // returned continuation is the one OnContinue invokes.
      return MoNo.Ctrl.CommandContextExtension.nf(@this, filter, button, FSharpOption<FSharpFunc<MouseOp, Unit>>.Some(setup_0));
    }


    /// <summary>
    /// The F# CompilationArgumentCounts attribute records the curried shape: a group of three
    /// arguments followed by the context.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 3, 1 })]
    internal static Cont<ISession, ViewMouseEventArgs> getMouseOp(MouseOps filter, MouseButtons button, FSharpOption<Action<MouseOp>> setup, ICommandContext @this)
    {
      return Cont<ISession, ViewMouseEventArgs>.NewCont(new MouseOperationStarter(filter, button, setup, @this));
    }

    #region Closures
    [Serializable]
    internal class SetupMouseOperation : FSharpFunc<MouseOp, Unit>
    {
      public Action<MouseOp> setup;

      internal SetupMouseOperation(Action<MouseOp> setup)
      {
        this.setup = setup;
      }

      /// <summary>
      /// Runs the caller's setup action on the mouse operation. Returning null is the F# unit
      /// value.
      /// </summary>
      public override Unit Invoke(MouseOp operation)
      {
        setup(operation);
        return null;
      }
    }

    [Serializable]
    internal class NoOpMouseOperation :  FSharpFunc<MouseOp, Unit>
    {
      internal NoOpMouseOperation()
      {
      }

      /// <summary>
      /// Leaves the operation untouched and returns unit, which is null.
      /// </summary>
      public override Unit Invoke(MouseOp operation)
      {
        return null;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class MouseOperationSuccessor : ISuccessor<ISession,Unit>
    {
      public MouseOps filter;

      public MouseButtons button;

      public FSharpOption<Action<MouseOp>> setup;

      public ICommandContext @this;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ISuccessor<ISession, ViewMouseEventArgs> callback;

      /// <summary>
      /// The mouse operation is made only when the continuation runs.
      /// </summary>
      FSharpOption<ISession> ISuccessor<ISession, Unit>.OnContinue(Unit unit)
      {
        // Item unwraps the function held by the Cont case, and invoking it with callback starts
        // the mouse command. Its optional session is returned as is.
        return CreateMouseCommand(setup, filter, button, @this, null).Item.Invoke(callback);
      }

      /// <summary>
      /// Errors are forwarded to the outer callback without any handling here.
      /// </summary>
      void ISuccessor<ISession, Unit>.OnError(Exception exception)
      {
        callback.OnError(exception);
      }

      void ISuccessor<ISession, Unit>.OnCancel()
      {
        callback.OnCancel();
      }
    }

    [Serializable]
    internal partial class MouseOperationStarter : FSharpFunc<ISuccessor<ISession, ViewMouseEventArgs>, FSharpOption<ISession>>
    {
      public MouseOps filter;

      public MouseButtons button;

      public FSharpOption<Action<MouseOp>> setup;

      public ICommandContext @this;

      internal MouseOperationStarter(MouseOps filter, MouseButtons button, FSharpOption<Action<MouseOp>> setup, ICommandContext @this)
      {
        this.filter = filter;
        this.button = button;
        this.setup = setup;
        this.@this = @this;
      }

      public override FSharpOption<ISession> Invoke(ISuccessor<ISession, ViewMouseEventArgs> callback)
      {
        ISuccessor<ISession, Unit> delayed = new MouseOperationSuccessor { filter = filter, button = button, setup = setup, @this = @this, callback = callback };
        // OnContinue is called immediately with unit (null). Building the mouse command therefore
        // waits until this function is invoked with a callback, not until getMouseOp is called.
        return delayed.OnContinue(null);
      }
    }
    #endregion
  }
}
