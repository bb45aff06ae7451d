/*
 * Adapts .NET delegates into the F# function and successor shapes used by the MoNo continuation
 * code. Three small classes turn a Func, an Action or nothing at all into FSharpFunc handlers over
 * IOperation. The rest fall into groups that behave the same. Each binder takes a factory of Cont
 * values and, when invoked with a callback, wraps both in a forwarder and calls its OnContinue at
 * once, so the factory runs on every invocation and its continuation then reports to that
 * callback. Each action runner runs its action and then continues the callback, while the
 * forwarders pass cancel and error signals to the callback unchanged.
 */
namespace App.Interop {
  using Microsoft.FSharp.Core;
  using System;
  using System.Diagnostics;
  internal static class SuccessorAdapters {
    /// <summary>
    /// Passes each operation straight to the wrapped Func and returns its result; the type
    /// parameter must implement IOperation.
    /// </summary>
    [Serializable]
    internal class FuncAdapter<a, b> : FSharpFunc<a, b> where a :
      MoNo.Ctrl.IOperation {
      public System.Func<a, b> onSucceeded;
      internal FuncAdapter(System.Func<a, b> onSucceeded) {
        this.onSucceeded = onSucceeded;
      }
      public override b Invoke(a arg00) {
        return this.onSucceeded.Invoke(arg00);
      }
    }
    /// <summary>
    /// Works like FuncAdapter but wraps an Action, and after the action runs it returns null, the
    /// compiled form of F# unit.
    /// </summary>
    [Serializable]
    internal class ActionAdapter<a> : FSharpFunc<a, Unit> where a :
      MoNo.Ctrl.IOperation {
      public System.Action<a> onSucceeded;
      internal ActionAdapter(System.Action<a> onSucceeded) {
        this.onSucceeded = onSucceeded;
      }
      public override Unit Invoke(a arg00) {
        this.onSucceeded.Invoke(arg00);
        return null;
      }
    }
    /// <summary>
    /// Ignores the operation it receives and returns unit, which gives a handler that does nothing.
    /// </summary>
    [Serializable]
    internal class NullUnitAdapter : FSharpFunc<MoNo.Ctrl.IOperation, Unit> {
      internal NullUnitAdapter() {
      }
      public override Unit Invoke(MoNo.Ctrl.IOperation _arg1) {
        return null;
      }
    }
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    internal sealed class
      ContinuationForwarder : MoNo.ISuccessor<MoNo.ISession, Unit> {
      /// <summary>
      /// There is no constructor, so this field and callback are set by an object initializer, and
      /// both must be assigned before OnContinue or the call throws a NullReferenceException.
      /// </summary>
      public System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MoNo.ISuccessor<MoNo.ISession, Unit> callback;
      /// <summary>
      /// The factory is called only when the continuation runs, and its continuation goes on to
      /// the callback.
      /// </summary>
      FSharpOption<MoNo.ISession> MoNo.ISuccessor<MoNo.ISession, Unit>.OnContinue(Unit x) {
        return this.continuationFactory.Invoke().Item.Invoke(this.callback);
      }
      /// <summary>
      /// Cancellation and errors never touch the factory; they go to the callback as they arrive.
      /// </summary>
      void MoNo.ISuccessor<MoNo.ISession, Unit>.OnCancel() {
        this.callback.OnCancel();
      }
      void MoNo.ISuccessor<MoNo.ISession, Unit>.OnError(System.Exception error) {
        this.callback.OnError(error);
      }
    }
    [Serializable]
    internal class
      FuncContinuation : FSharpFunc<MoNo.ISuccessor<MoNo.ISession, Unit>, FSharpOption<MoNo.ISession>> {
      public System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory;
      internal FuncContinuation(System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory) {
        this.continuationFactory = continuationFactory;
      }
      /// <summary>
      /// Builds a fresh forwarder around the callback and continues it at once, passing null as
      /// unit. The factory is therefore invoked once per call of this function, not when
      /// FuncContinuation is created, and the result is whatever option the produced continuation
      /// returns.
      /// </summary>
      public override FSharpOption<MoNo.ISession> Invoke(
        MoNo.ISuccessor<MoNo.ISession, Unit> callback) {
        MoNo.ISuccessor<MoNo.ISession, Unit> delayed = new ContinuationForwarder { continuationFactory = this.continuationFactory, callback = callback };
        return delayed.OnContinue(null);
      }
    }
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    internal sealed class
      CallbackForwarder : MoNo.ISuccessor<MoNo.ISession, Unit> {
      public System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MoNo.ISuccessor<MoNo.ISession, Unit> callback;
      /// <summary>
      /// The factory is called only when the continuation runs, and its continuation goes on to
      /// the callback.
      /// </summary>
      FSharpOption<MoNo.ISession> MoNo.ISuccessor<MoNo.ISession, Unit>.OnContinue(Unit x) {
        return this.continuationFactory.Invoke().Item.Invoke(this.callback);
      }
      void MoNo.ISuccessor<MoNo.ISession, Unit>.OnCancel() {
        this.callback.OnCancel();
      }
      void MoNo.ISuccessor<MoNo.ISession, Unit>.OnError(System.Exception error) {
        this.callback.OnError(error);
      }
    }
    /// <summary>
    /// Behaves the same as FuncContinuation, with CallbackForwarder taking the place of
    /// ContinuationForwarder.
    /// </summary>
    [Serializable]
    internal class
      FuncStarter : FSharpFunc<MoNo.ISuccessor<MoNo.ISession, Unit>, FSharpOption<MoNo.ISession>> {
      public System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory;
      internal FuncStarter(System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory) {
        this.continuationFactory = continuationFactory;
      }
      public override FSharpOption<MoNo.ISession> Invoke(
        MoNo.ISuccessor<MoNo.ISession, Unit> callback) {
        MoNo.ISuccessor<MoNo.ISession, Unit> delayed = new CallbackForwarder { continuationFactory = this.continuationFactory, callback = callback };
        return delayed.OnContinue(null);
      }
    }
    /// <summary>
    /// Runs the action first, then continues the callback with unit and returns its result. If the
    /// action throws, the exception leaves Invoke and the callback receives neither OnContinue nor
    /// OnError.
    /// </summary>
    [Serializable]
    internal class
      ActionContinuation : FSharpFunc<MoNo.ISuccessor<MoNo.ISession, Unit>, FSharpOption<MoNo.ISession>> {
      public System.Action action;
      internal ActionContinuation(System.Action action) {
        this.action = action;
      }
      public override FSharpOption<MoNo.ISession> Invoke(
        MoNo.ISuccessor<MoNo.ISession, Unit> callback) {
        MoNo.ISuccessor<MoNo.ISession, Unit> callback1 = callback;
        this.action.Invoke();
        return callback1.OnContinue(null);
      }
    }
    /// <summary>
    /// Behaves identically to ActionContinuation.
    /// </summary>
    [Serializable]
    internal class
      ActionStarter : FSharpFunc<MoNo.ISuccessor<MoNo.ISession, Unit>, FSharpOption<MoNo.ISession>> {
      public System.Action action;
      internal ActionStarter(System.Action action) {
        this.action = action;
      }
      public override FSharpOption<MoNo.ISession> Invoke(
        MoNo.ISuccessor<MoNo.ISession, Unit> callback) {
        MoNo.ISuccessor<MoNo.ISession, Unit> callback1 = callback;
        this.action.Invoke();
        return callback1.OnContinue(null);
      }
    }
    /// <summary>
    /// Forwards the same way as ContinuationForwarder: the factory's continuation runs with the
    /// stored callback, and cancel and error go straight to that callback.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    internal sealed class
      SuccessorForwarder : MoNo.ISuccessor<MoNo.ISession, Unit> {
      public System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MoNo.ISuccessor<MoNo.ISession, Unit> callback;
      /// <summary>
      /// The factory is called only when the continuation runs, and its continuation goes on to
      /// the callback.
      /// </summary>
      FSharpOption<MoNo.ISession> MoNo.ISuccessor<MoNo.ISession, Unit>.OnContinue(Unit x) {
        return this.continuationFactory.Invoke().Item.Invoke(this.callback);
      }
      void MoNo.ISuccessor<MoNo.ISession, Unit>.OnCancel() {
        this.callback.OnCancel();
      }
      void MoNo.ISuccessor<MoNo.ISession, Unit>.OnError(System.Exception error) {
        this.callback.OnError(error);
      }
    }
    /// <summary>
    /// Same as FuncContinuation, except that it wraps the callback in a SuccessorForwarder.
    /// </summary>
    [Serializable]
    internal class
      FuncSuccessorBinder : FSharpFunc<MoNo.ISuccessor<MoNo.ISession, Unit>, FSharpOption<MoNo.ISession>> {
      public System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory;
      internal FuncSuccessorBinder(System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory) {
        this.continuationFactory = continuationFactory;
      }
      public override FSharpOption<MoNo.ISession> Invoke(
        MoNo.ISuccessor<MoNo.ISession, Unit> callback) {
        MoNo.ISuccessor<MoNo.ISession, Unit> delayed = new SuccessorForwarder { continuationFactory = this.continuationFactory, callback = callback };
        return delayed.OnContinue(null);
      }
    }
    /// <summary>
    /// Another forwarder with the same three behaviours; within this file, only FuncChainBinder
    /// creates it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    internal sealed class
      ChainForwarder : MoNo.ISuccessor<MoNo.ISession, Unit> {
      public System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MoNo.ISuccessor<MoNo.ISession, Unit> callback;
      /// <summary>
      /// The factory is called only when the continuation runs, and its continuation goes on to
      /// the callback.
      /// </summary>
      FSharpOption<MoNo.ISession> MoNo.ISuccessor<MoNo.ISession, Unit>.OnContinue(Unit x) {
        return this.continuationFactory.Invoke().Item.Invoke(this.callback);
      }
      void MoNo.ISuccessor<MoNo.ISession, Unit>.OnCancel() {
        this.callback.OnCancel();
      }
      void MoNo.ISuccessor<MoNo.ISession, Unit>.OnError(System.Exception error) {
        this.callback.OnError(error);
      }
    }
    /// <summary>
    /// Same as FuncContinuation, except that it wraps the callback in a ChainForwarder.
    /// </summary>
    [Serializable]
    internal class
      FuncChainBinder : FSharpFunc<MoNo.ISuccessor<MoNo.ISession, Unit>, FSharpOption<MoNo.ISession>> {
      public System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory;
      internal FuncChainBinder(System.Func<MoNo.Cont<MoNo.ISession, Unit>> continuationFactory) {
        this.continuationFactory = continuationFactory;
      }
      public override FSharpOption<MoNo.ISession> Invoke(
        MoNo.ISuccessor<MoNo.ISession, Unit> callback) {
        MoNo.ISuccessor<MoNo.ISession, Unit> delayed = new ChainForwarder { continuationFactory = this.continuationFactory, callback = callback };
        return delayed.OnContinue(null);
      }
    }
    /// <summary>
    /// Runs the action and then continues the callback, just as ActionContinuation does.
    /// </summary>
    [Serializable]
    internal class
      ActionChainRunner : FSharpFunc<MoNo.ISuccessor<MoNo.ISession, Unit>, FSharpOption<MoNo.ISession>> {
      public System.Action action;
      internal ActionChainRunner(System.Action action) {
        this.action = action;
      }
      public override FSharpOption<MoNo.ISession> Invoke(
        MoNo.ISuccessor<MoNo.ISession, Unit> callback) {
        MoNo.ISuccessor<MoNo.ISession, Unit> callback1 = callback;
        this.action.Invoke();
        return callback1.OnContinue(null);
      }
    }
    /// <summary>
    /// Behaves the same as ActionChainRunner; the two differ only in name.
    /// </summary>
    [Serializable]
    internal class
      ActionChainStarter : FSharpFunc<MoNo.ISuccessor<MoNo.ISession, Unit>, FSharpOption<MoNo.ISession>> {
      public System.Action action;
      internal ActionChainStarter(System.Action action) {
        this.action = action;
      }
      public override FSharpOption<MoNo.ISession> Invoke(
        MoNo.ISuccessor<MoNo.ISession, Unit> callback) {
        MoNo.ISuccessor<MoNo.ISession, Unit> callback1 = callback;
        this.action.Invoke();
        return callback1.OnContinue(null);
      }
    }
  }
}
