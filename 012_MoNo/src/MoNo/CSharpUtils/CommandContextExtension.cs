/*
 * Adapts C# delegates to the F# continuation and WPF command API. The ByOperation overloads pair
 * an IOperation with an optional success callback and turn it into a Cont<ISession, _> that runs
 * through the context's OperationDriver. The CreateCommand overloads turn a delegate into an
 * ICommand through an IContRunner with toWpfCommand, and the CreateRepeatCommand overloads do the
 * same with toRepeatWpfCommand. Each delegate is first wrapped in a SuccessorAdapters type. The
 * type is chosen by the kind of delegate and by whether a canExecute source is given.
 */
using MoNo;
using MoNo.Ctrl;
using MoNo.Wpf;
using MoNo.Graphics;

using System;
using System.Windows.Input;

using Microsoft.FSharp.Core;

using App.Interop;

namespace MoNo.CSharpUtils
{
  public static class CommandContextExtension
  {
    /// <summary>
    /// The continuation's result type b is set by what onSucceeded returns for the operation value.
    /// The callback is wrapped in a FuncAdapter before Cont.ofOperation gets it.
    /// </summary>
    public static Cont<ISession, b> ByOperation<a,b>(this ICommandContext @this, a operation, Func<a, b> onSucceeded) where a : IOperation
    {
      var _onSucceeded = new SuccessorAdapters.FuncAdapter<a, b>(onSucceeded);
      return MoNo.Ctrl.Cont.ofOperation<a,b>(@this.OperationDriver, _onSucceeded, operation);
    }

    /// <summary>
    /// In the Action form the callback runs only for its side effect, so the continuation yields
    /// Unit.
    /// </summary>
    public static Cont<ISession, Unit> ByOperation<a>(this ICommandContext @this, a operation, Action<a> onSucceeded) where a : IOperation
    {
      var _onSucceeded = new SuccessorAdapters.ActionAdapter<a>(onSucceeded);
      return MoNo.Ctrl.Cont.ofOperation<a, Unit>(@this.OperationDriver, _onSucceeded, operation);
    }
    
    /// <summary>
    /// A NullUnitAdapter is passed, so no callback is supplied and the result is Unit. The type
    /// argument is fixed to IOperation whatever the operation's concrete type.
    /// </summary>
    public static Cont<ISession, Unit> ByOperation(this ICommandContext @this, IOperation operation)
    {
      var _onSucceeded = new SuccessorAdapters.NullUnitAdapter();
      return MoNo.Ctrl.Cont.ofOperation<IOperation, Unit>(@this.OperationDriver, _onSucceeded, operation);
    }    
    
    /// <summary>
    /// canExecute is wrapped in Some, so the command gets an enabled-state source. f returns the
    /// continuation to run and is wrapped in a FuncContinuation.
    /// </summary>
    public static ICommand CreateCommand(this IContRunner @this, 
                                          IReactive<bool> canExecute,
                                          Func<Cont<ISession, Unit>> f)
    {
      return MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(@this, 
                               FSharpOption<IReactive<bool>>.Some(canExecute),
                               Cont<ISession, Unit>.NewCont(new SuccessorAdapters.FuncContinuation(f)));
    }
    public static ICommand CreateCommand(this IContRunner @this,
                                         Func<Cont<ISession, Unit>> f)
    {
      // Passing null gives F#'s None for the option, so no canExecute source is attached. This
      // overload wraps f in a FuncStarter rather than a FuncContinuation.
      return MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(@this,
                               null,
                               Cont<ISession, Unit>.NewCont(new SuccessorAdapters.FuncStarter(f)));
    }
    public static ICommand CreateCommand(this IContRunner @this, 
                                          IReactive<bool> canExecute,
                                         Action f)
    {
      // A plain Action takes the place of a continuation-returning function here. It is wrapped in
      // an ActionContinuation when canExecute is given, and in an ActionStarter in the overload
      // below when it is not.
      return MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(@this, 
                               FSharpOption<IReactive<bool>>.Some(canExecute),
                               Cont<ISession, Unit>.NewCont(new SuccessorAdapters.ActionContinuation(f)));
    }
    public static ICommand CreateCommand(this IContRunner @this,
                                         Action f)
    {
      return MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(@this,
                               null,
                               Cont<ISession, Unit>.NewCont(new SuccessorAdapters.ActionStarter(f)));
    }
    
    /// <summary>
    /// The repeat variants go through toRepeatWpfCommand instead of toWpfCommand. With canExecute,
    /// f is wrapped in a FuncSuccessorBinder.
    /// </summary>
    public static ICommand CreateRepeatCommand(this IContRunner @this,
                                          IReactive<bool> canExecute,
                                          Func<Cont<ISession, Unit>> f)
    {
      return MoNo.Wpf.Cont.toRepeatWpfCommand<IReactive<bool>>(@this,
                               FSharpOption<IReactive<bool>>.Some(canExecute),
                               Cont<ISession, Unit>.NewCont(new SuccessorAdapters.FuncSuccessorBinder(f)));
    }

    public static ICommand CreateRepeatCommand(this IContRunner @this,
                                         Func<Cont<ISession, Unit>> f)
    {
      // Without canExecute the option is null (None), and f goes into a FuncChainBinder instead.
      return MoNo.Wpf.Cont.toRepeatWpfCommand<IReactive<bool>>(@this,
                               null,
                               Cont<ISession, Unit>.NewCont(new SuccessorAdapters.FuncChainBinder(f)));
    }

    public static ICommand CreateRepeatCommand(this IContRunner @this,
                                          IReactive<bool> canExecute,
                                         Action f)
    {
      // The Action repeat overloads use an ActionChainRunner when canExecute is given.
      return MoNo.Wpf.Cont.toRepeatWpfCommand<IReactive<bool>>(@this, 
                               FSharpOption<IReactive<bool>>.Some(canExecute),
                               Cont<ISession, Unit>.NewCont(new SuccessorAdapters.ActionChainRunner(f)));
    }

    public static ICommand CreateRepeatCommand(this IContRunner @this,
                                         Action f)
    {
      // With no canExecute source, an ActionChainStarter wraps the action.
      return MoNo.Wpf.Cont.toRepeatWpfCommand<IReactive<bool>>(@this,
                               null,
                               Cont<ISession, Unit>.NewCont(new SuccessorAdapters.ActionChainStarter(f)));
    }

  }
}
