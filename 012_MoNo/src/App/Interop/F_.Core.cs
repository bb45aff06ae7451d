/*
 * Implements WPF undo and redo commands over the static active History, plus a unit function that
 * aborts a messenger session. Execute calls History's undo or redo, and CanExecute answers false
 * when there is no active history, otherwise that history's CanUndo or CanRedo. CanExecuteChanged
 * is routed to CommandManager.RequerySuggested through F# RuntimeHelpers.CreateEvent, which is
 * built from an add function, a remove function and a factory; the factory wraps a curried
 * sender-then-args F# function into an EventHandler. Each command's add accessor uses one such set
 * and its remove accessor another, and both sets subscribe to and unsubscribe from the same
 * RequerySuggested event.
 */
using System;

using MoNo.Core;
using MoNo.Wpf;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using Microsoft.FSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core.CompilerServices;

namespace App.Interop
{
  /// <summary>
  /// Groups the function objects and command classes; all state lives in History, CommandManager or
  /// the captured MessengerContext.
  /// </summary>
  internal static class RequerySupport
  {
    /// <summary>
    /// Unit-to-unit function bound to one MessengerContext, so the abort can be passed where F#
    /// code expects a deferred action.
    /// </summary>
    [global::System.Serializable]
    internal class AbortSessionInvoker : FSharpFunc<Unit, Unit> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public MessengerContext objectArg;

      internal AbortSessionInvoker(MessengerContext objectArg) {
        this.objectArg = objectArg;

      }
      /// <summary>
      /// Ignores its unit argument; each call aborts the captured context's session again.
      /// </summary>
      public override Unit Invoke(Unit unitVar) {
        objectArg.AbortSession();
        return null;
      }
    }

    /// <summary>
    /// Add function for the undo command's event: it subscribes the handler directly to the
    /// process-wide RequerySuggested, so the undo command keeps no handler list of its own.
    /// </summary>
    [global::System.Serializable]
    internal class UndoHandlerAdder : FSharpFunc<EventHandler, Unit> {
      internal UndoHandlerAdder() {
      }
      public override Unit Invoke(EventHandler eventDelegate) {
        CommandManager.RequerySuggested += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Remove counterpart of UndoHandlerAdder; removing a delegate that is not subscribed leaves
    /// RequerySuggested unchanged.
    /// </summary>
    [global::System.Serializable]
    internal class UndoHandlerRemover : FSharpFunc<EventHandler, Unit> {
      internal UndoHandlerRemover() {
      }
      public override Unit Invoke(EventHandler eventDelegate) {
        CommandManager.RequerySuggested -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Holds a curried F# handler so it can be exposed as a method with the EventHandler signature.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class UndoCallbackWrapper {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public UndoCallbackWrapper(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        this.callback = callback;

      }
      /// <summary>
      /// InvokeFast applies sender and then e in one step instead of building the intermediate
      /// partial application.
      /// </summary>
      internal void Invoke(object sender, EventArgs e) {
        FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
      }
    }

    /// <summary>
    /// Factory that CreateEvent uses to turn a curried F# callback into an EventHandler; each call
    /// makes a new wrapper, so two calls with the same callback give delegates that do not compare
    /// equal.
    /// </summary>
    [global::System.Serializable]
    internal class UndoHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> {
      internal UndoHandlerFactory() {
      }
      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        return new EventHandler(new UndoCallbackWrapper(callback).Invoke);
      }
    }

    /// <summary>
    /// Same subscription as UndoHandlerAdder; this set is the one that the remove accessor of
    /// UndoCommand builds its event from.
    /// </summary>
    [global::System.Serializable]
    internal class UndoCanExecuteAdder : FSharpFunc<EventHandler, Unit> {
      internal UndoCanExecuteAdder() {
      }
      public override Unit Invoke(EventHandler eventDelegate) {
        CommandManager.RequerySuggested += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Unsubscribes from RequerySuggested; reached through the remove accessor of UndoCommand.
    /// </summary>
    [global::System.Serializable]
    internal class UndoCanExecuteRemover : FSharpFunc<EventHandler, Unit> {
      internal UndoCanExecuteRemover() {
      }
      public override Unit Invoke(EventHandler eventDelegate) {
        CommandManager.RequerySuggested -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Same adapter shape as UndoCallbackWrapper, created by UndoCanExecuteHandlerFactory.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class UndoCanExecuteCallbackWrapper {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public UndoCanExecuteCallbackWrapper(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        this.callback = callback;

      }
      internal void Invoke(object sender, EventArgs e) {
        FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
      }
    }

    /// <summary>
    /// Wraps callbacks for the remove accessor's event object in the same way as
    /// UndoHandlerFactory.
    /// </summary>
    [global::System.Serializable]
    internal class UndoCanExecuteHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> {
      internal UndoCanExecuteHandlerFactory() {
      }
      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        return new EventHandler(new UndoCanExecuteCallbackWrapper(callback).Invoke);
      }
    }

    /// <summary>
    /// Stateless ICommand for binding an undo action in WPF; every instance reads and acts on
    /// History.ActiveHistory.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class UndoCommand : ICommand {
      
      /// <summary>
      /// Ignores the parameter; History decides which history is undone.
      /// </summary>
      void ICommand.Execute(object parameter) {
        History.UndoActiveHistory();
      }

      /// <summary>
      /// With no active history the command is disabled; otherwise the answer comes from that
      /// history's CanUndo at the moment WPF asks.
      /// </summary>
      bool ICommand.CanExecute(object parameter) {
        History activeHistory = History.ActiveHistory;

        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<History>(activeHistory, null)) {
          return History.ActiveHistory.CanUndo;
        }

        return false;
      }

      /// <summary>
      /// WPF subscribes here when the command is bound; handlers are then raised whenever
      /// CommandManager suggests a requery, which makes WPF call CanExecute again.
      /// </summary>
      event EventHandler ICommand.CanExecuteChanged
      {
        // A fresh, stateless event object is built on every subscription; its AddHandler passes
        // value straight to UndoHandlerAdder, so the factory is not involved here.
        add {
          ((IDelegateEvent<EventHandler>)RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new UndoHandlerAdder(), new UndoHandlerRemover(), new UndoHandlerFactory())).AddHandler(value);
        }
        // RemoveHandler passes value straight to UndoCanExecuteRemover, so the same delegate WPF
        // added is the one taken off RequerySuggested.
        remove {
          ((IDelegateEvent<EventHandler>)RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new UndoCanExecuteAdder(), new UndoCanExecuteRemover(), new UndoCanExecuteHandlerFactory())).RemoveHandler(value);
        }
      }
    }

    /// <summary>
    /// Redo counterpart of UndoHandlerAdder, used by the add accessor of RedoCommand.
    /// </summary>
    [global::System.Serializable]
    internal class RedoHandlerAdder : FSharpFunc<EventHandler, Unit> {
      internal RedoHandlerAdder() {
      }
      public override Unit Invoke(EventHandler eventDelegate) {
        CommandManager.RequerySuggested += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Used only if the add-side event object is asked to remove a handler, which RedoCommand never
    /// does; its remove accessor uses RedoCanExecuteRemover instead.
    /// </summary>
    [global::System.Serializable]
    internal class RedoHandlerRemover : FSharpFunc<EventHandler, Unit> {
      internal RedoHandlerRemover() {
      }
      public override Unit Invoke(EventHandler eventDelegate) {
        CommandManager.RequerySuggested -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapter for RedoHandlerFactory, identical in shape to UndoCallbackWrapper.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class RedoCallbackWrapper {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public RedoCallbackWrapper(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        this.callback = callback;

      }
      /// <summary>
      /// Passes sender and args to the curried callback in one call.
      /// </summary>
      internal void Invoke(object sender, EventArgs e) {
        FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
      }
    }

    /// <summary>
    /// Only consulted when the event object is used as an IObservable, since AddHandler and
    /// RemoveHandler take the delegate as given.
    /// </summary>
    [global::System.Serializable]
    internal class RedoHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> {
      internal RedoHandlerFactory() {
      }
      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        return new EventHandler(new RedoCallbackWrapper(callback).Invoke);
      }
    }

    /// <summary>
    /// Subscribes to RequerySuggested for the remove-side event object of RedoCommand; its add
    /// accessor does not reach it.
    /// </summary>
    [global::System.Serializable]
    internal class RedoCanExecuteAdder : FSharpFunc<EventHandler, Unit> {
      internal RedoCanExecuteAdder() {
      }
      public override Unit Invoke(EventHandler eventDelegate) {
        CommandManager.RequerySuggested += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Called by the remove accessor of RedoCommand to drop the handler WPF registered.
    /// </summary>
    [global::System.Serializable]
    internal class RedoCanExecuteRemover : FSharpFunc<EventHandler, Unit> {
      internal RedoCanExecuteRemover() {
      }
      public override Unit Invoke(EventHandler eventDelegate) {
        CommandManager.RequerySuggested -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapter created by RedoCanExecuteHandlerFactory, like the other wrappers.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class RedoCanExecuteCallbackWrapper {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public RedoCanExecuteCallbackWrapper(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        this.callback = callback;

      }
      internal void Invoke(object sender, EventArgs e) {
        FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
      }
    }

    /// <summary>
    /// Factory for the remove-side event object; plain RemoveHandler does not use it.
    /// </summary>
    [global::System.Serializable]
    internal class RedoCanExecuteHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> {
      internal RedoCanExecuteHandlerFactory() {
      }
      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        return new EventHandler(new RedoCanExecuteCallbackWrapper(callback).Invoke);
      }
    }

    /// <summary>
    /// Stateless ICommand that redoes on the active History, mirroring UndoCommand with CanRedo and
    /// RedoActiveHistory.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class RedoCommand : ICommand {
      
      /// <summary>
      /// Ignores the parameter.
      /// </summary>
      void ICommand.Execute(object parameter) {
        History.RedoActiveHistory();
      }

      /// <summary>
      /// Disabled with no active history; otherwise reports CanRedo as of this call.
      /// </summary>
      bool ICommand.CanExecute(object parameter) {
        History activeHistory = History.ActiveHistory;

        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<History>(activeHistory, null)) {
          return History.ActiveHistory.CanRedo;
        }

        return false;
      }

      /// <summary>
      /// Both accessors route to the shared RequerySuggested event, so redo and undo handlers are
      /// raised together.
      /// </summary>
      event EventHandler ICommand.CanExecuteChanged
      {
        // Forwards value unchanged to RequerySuggested via RedoHandlerAdder.
        add {
          ((IDelegateEvent<EventHandler>)RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new RedoHandlerAdder(), new RedoHandlerRemover(), new RedoHandlerFactory())).AddHandler(value);
        }
        // Forwards value unchanged to RedoCanExecuteRemover.
        remove {
          ((IDelegateEvent<EventHandler>)RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new RedoCanExecuteAdder(), new RedoCanExecuteRemover(), new RedoCanExecuteHandlerFactory())).RemoveHandler(value);
        }
      }
    }
  }
}
