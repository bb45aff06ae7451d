/*
 * Chains continuation steps that carry an ISession result and adapts .NET delegates, events and
 * pinned memory to F# function values. Each chaining step pairs two classes. A continuation class
 * holds an upstream Cont and a delegate; when started with a successor it starts that upstream
 * with a new observer. The observer changes the value in OnContinue and passes OnCancel and
 * OnError to the downstream successor unchanged. The FSharpOption<ISession> returned by the
 * innermost successor is handed back out through each layer as the result of Invoke. The
 * DebugTrace types keep a shared observable list of trace objects, change it through actions
 * posted to the UI thread, and empty it when the enable switch turns off.
 */
namespace Adapters {
  internal static partial class ContinuationExtensions {
    /// <summary>
    /// Builds the inner step of a SelectMany for one source value. The binder's continuation
    /// produces the middle value, and SelectContinuation then combines it with the original source
    /// value through selector. For example, with value 3, a binder yielding a Cont of 10 and
    /// selector (s, m) =&gt; s + m, the started result delivers 13 to its successor.
    /// </summary>
    internal static global::MoNo.Cont<global::MoNo.ISession, TResult> BindSelect<TSource, TMiddle, TResult>(global::System.Func<TSource, global::MoNo.Cont<global::MoNo.ISession, TMiddle>> binder, global::System.Func<TSource, TMiddle, TResult> selector, TSource value) {
      // The binder runs right away, when BindSelect is called, not later when the returned
      // continuation is started. An exception from the binder therefore reaches the caller of
      // BindSelect directly.
      global::MoNo.Cont<global::MoNo.ISession, TMiddle> _src = binder.Invoke(value);
      return global::MoNo.Cont<global::MoNo.ISession, TResult>.NewCont(new global::Adapters.ContinuationExtensions.SelectContinuation<TResult, TSource, TMiddle>(selector, value, _src));
    }
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed partial class BindObserver<TSource, TResult> : global::MoNo.ISuccessor<global::MoNo.ISession, TSource> {
      /// <summary>
      /// Observer for a bind step; binder is called with each value the upstream continues with.
      /// The observer lives for one start of BindContinuation and sends every signal on to
      /// callback.
      /// </summary>
      public global::System.Func<TSource, global::MoNo.Cont<global::MoNo.ISession, TResult>> binder;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback;
      /// <summary>
      /// Cancellation is not changed by this step; it goes straight to the downstream successor.
      /// </summary>
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnContinue(TSource value) {
        // Runs the binder on the value and starts the continuation it returns with the same
        // downstream callback. That continuation's FSharpOption<ISession> becomes this observer's
        // return value, so the upstream sees whatever the bound step produced.
        return this.binder.Invoke(value).Item.Invoke(this.callback);
      }
      /// <summary>
      /// Errors from upstream skip the binder entirely and go to the downstream successor.
      /// </summary>
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnError(global::System.Exception error) {
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class BindContinuation<TResult, TSource> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, TResult>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      /// <summary>
      /// First continuation of the bind. It runs before binder and supplies the value that binder
      /// receives.
      /// </summary>
      public global::MoNo.Cont<global::MoNo.ISession, TSource> self;
      public global::System.Func<TSource, global::MoNo.Cont<global::MoNo.ISession, TResult>> binder;
      internal BindContinuation(global::MoNo.Cont<global::MoNo.ISession, TSource> self, global::System.Func<TSource, global::MoNo.Cont<global::MoNo.ISession, TResult>> binder) : base() {
        this.self = self;
        this.binder = binder;
        return;
      }
      /// <summary>
      /// Each call builds its own observer around the given callback, so one BindContinuation can
      /// be started many times with different successors without sharing state.
      /// </summary>
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback) {
        return this.self.Item.Invoke(new global::Adapters.ContinuationExtensions.BindObserver<TSource, TResult> { binder = this.binder, callback = callback });
      }
    }
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed partial class LazyContObserver<TResult> : global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> {
      /// <summary>
      /// Called with no arguments once the upstream unit continuation succeeds; the Cont it returns
      /// is created only at that moment.
      /// </summary>
      public global::System.Func<global::MoNo.Cont<global::MoNo.ISession, TResult>> thunk;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback;
      void global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnContinue(global::Microsoft.FSharp.Core.Unit unit) {
        // The unit value is ignored. The thunk's continuation is built and started with the
        // downstream callback, and its result is returned upward.
        return this.thunk.Invoke().Item.Invoke(this.callback);
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnError(global::System.Exception error) {
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class LazyContContinuation<TResult> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, TResult>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      /// <summary>
      /// Unit-valued continuation that must continue before thunk is called, so thunk's effects
      /// come after self's.
      /// </summary>
      public global::MoNo.Cont<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> self;
      public global::System.Func<global::MoNo.Cont<global::MoNo.ISession, TResult>> thunk;
      internal LazyContContinuation(global::MoNo.Cont<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> self, global::System.Func<global::MoNo.Cont<global::MoNo.ISession, TResult>> thunk) : base() {
        this.self = self;
        this.thunk = thunk;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback) {
        // Starts self with a new observer for this callback. If self cancels or fails, the thunk
        // is never called.
        return this.self.Item.Invoke(new global::Adapters.ContinuationExtensions.LazyContObserver<TResult> { thunk = this.thunk, callback = callback });
      }
    }
    /// <summary>
    /// Observer for a map step. It applies mapper to each continued value and sends the mapped
    /// value to callback; cancellation and errors pass through unchanged.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class MapObserver<TSource, TResult> : global::MoNo.ISuccessor<global::MoNo.ISession, TSource> {
      public global::System.Func<TSource, TResult> mapper;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback;
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnContinue(TSource value) {
        // If mapper throws, the exception leaves OnContinue to whoever called it; nothing here
        // passes it to OnError.
        return this.callback.OnContinue(this.mapper.Invoke(value));
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnError(global::System.Exception error) {
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class MapContinuation<TResult, TSource> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, TResult>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      public global::MoNo.Cont<global::MoNo.ISession, TSource> self;
      /// <summary>
      /// Applied once per OnContinue of self, on the thread that signals self's successor.
      /// </summary>
      public global::System.Func<TSource, TResult> mapper;
      internal MapContinuation(global::MoNo.Cont<global::MoNo.ISession, TSource> self, global::System.Func<TSource, TResult> mapper) : base() {
        this.self = self;
        this.mapper = mapper;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback) {
        // Starting the mapped continuation starts self with a MapObserver that wraps the given
        // callback. The result is whatever self's Invoke returns.
        return this.self.Item.Invoke(new global::Adapters.ContinuationExtensions.MapObserver<TSource, TResult> { mapper = this.mapper, callback = callback });
      }
    }
    /// <summary>
    /// Observer that, after a unit continuation succeeds, computes a value with thunk and passes it
    /// on to callback.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ThunkObserver<TResult> : global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> {
      public global::System.Func<TResult> thunk;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback;
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnContinue(global::Microsoft.FSharp.Core.Unit unit) {
        // The thunk runs only when the upstream continues; its return value is what the downstream
        // successor receives.
        return this.callback.OnContinue(this.thunk.Invoke());
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnError(global::System.Exception error) {
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class ThunkContinuation<TResult> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, TResult>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      public global::MoNo.Cont<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> self;
      /// <summary>
      /// Producer of the final value, called after self continues with unit.
      /// </summary>
      public global::System.Func<TResult> thunk;
      internal ThunkContinuation(global::MoNo.Cont<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> self, global::System.Func<TResult> thunk) : base() {
        this.self = self;
        this.thunk = thunk;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback) {
        // Starts self; the thunk runs only if self continues, and not at all on cancel or error.
        return this.self.Item.Invoke(new global::Adapters.ContinuationExtensions.ThunkObserver<TResult> { thunk = this.thunk, callback = callback });
      }
    }
    /// <summary>
    /// Observer for an action step. It runs action with the continued value for its side effect,
    /// then continues downstream with unit.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ActionObserver<TSource> : global::MoNo.ISuccessor<global::MoNo.ISession, TSource> {
      public global::System.Action<TSource> action;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> callback;
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnContinue(TSource value) {
        // Reads callback into a local before running action, so the successor that is continued is
        // the one held when the value arrived.
        global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> callback = this.callback;
        this.action.Invoke(value);
        // The null argument is the F# unit value; the action's own result, if any, is not passed
        // on.
        return callback.OnContinue(null);
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnError(global::System.Exception error) {
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class ActionContinuation<TSource> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      public global::MoNo.Cont<global::MoNo.ISession, TSource> self;
      /// <summary>
      /// Side effect applied to the value self continues with; the downstream receives unit
      /// afterwards.
      /// </summary>
      public global::System.Action<TSource> action;
      internal ActionContinuation(global::MoNo.Cont<global::MoNo.ISession, TSource> self, global::System.Action<TSource> action) : base() {
        this.self = self;
        this.action = action;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> callback) {
        // Each start wraps the given unit successor in its own ActionObserver before starting
        // self.
        return this.self.Item.Invoke(new global::Adapters.ContinuationExtensions.ActionObserver<TSource> { action = this.action, callback = callback });
      }
    }
    /// <summary>
    /// Unit-to-unit observer. It runs a parameterless action after the upstream continues, then
    /// continues downstream with unit.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class VoidActionObserver : global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> {
      public global::System.Action action;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> callback;
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnContinue(global::Microsoft.FSharp.Core.Unit unit) {
        // The callback is read before the action runs, as in ActionObserver.
        global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> callback = this.callback;
        this.action.Invoke();
        // Passing null continues the successor with unit.
        return callback.OnContinue(null);
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnError(global::System.Exception error) {
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class VoidActionContinuation : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      public global::MoNo.Cont<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> self;
      /// <summary>
      /// Parameterless side effect that runs after self continues.
      /// </summary>
      public global::System.Action action;
      internal VoidActionContinuation(global::MoNo.Cont<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> self, global::System.Action action) : base() {
        this.self = self;
        this.action = action;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> callback) {
        // Starts self with a VoidActionObserver wrapping callback; action does not run if self
        // cancels or errors.
        return this.self.Item.Invoke(new global::Adapters.ContinuationExtensions.VoidActionObserver { action = this.action, callback = callback });
      }
    }
    /// <summary>
    /// Continuation with no upstream. Starting it runs action at once on the calling thread and
    /// then continues the successor with unit.
    /// </summary>
    [global::System.Serializable()]
    internal class VoidActionFunction : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      public global::System.Action action;
      internal VoidActionFunction(global::System.Action action) : base() {
        this.action = action;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> callback) {
        // Holds the successor in a local before the action runs, so the same successor is
        // continued after the side effect.
        global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> successor = callback;
        this.action.Invoke();
        // Returns the successor's result directly, so the caller of Invoke gets that successor's
        // FSharpOption<ISession>.
        return successor.OnContinue(null);
      }
    }
    /// <summary>
    /// Continuation with no upstream that computes its value with thunk each time it is started.
    /// For example, starting it twice runs thunk twice and continues each successor with its own
    /// result.
    /// </summary>
    [global::System.Serializable()]
    internal class ThunkFunction<TResult> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, TResult>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      public global::System.Func<TResult> thunk;
      internal ThunkFunction(global::System.Func<TResult> thunk) : base() {
        this.thunk = thunk;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback) {
        // An exception from thunk comes out of Invoke; it is not passed to callback.OnError.
        return callback.OnContinue(this.thunk.Invoke());
      }
    }
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed partial class DeferredBindObserver<TResult> : global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit> {
      /// <summary>
      /// Observer that, when continued, builds a continuation with thunk and starts it with
      /// callback. DeferredBindContinuation continues it directly instead of waiting on an
      /// upstream.
      /// </summary>
      public global::System.Func<global::MoNo.Cont<global::MoNo.ISession, TResult>> thunk;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback;
      void global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnContinue(global::Microsoft.FSharp.Core.Unit unit) {
        // Creating the continuation at this point means thunk runs once for each start, not once
        // overall.
        return this.thunk.Invoke().Item.Invoke(this.callback);
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>.OnError(global::System.Exception error) {
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class DeferredBindContinuation<TResult> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, TResult>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      /// <summary>
      /// Producer of the continuation to run. It is called once for each Invoke, so each start gets
      /// a freshly built continuation.
      /// </summary>
      public global::System.Func<global::MoNo.Cont<global::MoNo.ISession, TResult>> thunk;
      internal DeferredBindContinuation(global::System.Func<global::MoNo.Cont<global::MoNo.ISession, TResult>> thunk) : base() {
        this.thunk = thunk;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback) {
        // Continues a new DeferredBindObserver with unit at once, without an upstream
        // continuation. The thunk therefore runs during Invoke, and the started continuation's
        // result is returned.
        return ((global::MoNo.ISuccessor<global::MoNo.ISession, global::Microsoft.FSharp.Core.Unit>) new global::Adapters.ContinuationExtensions.DeferredBindObserver<TResult> { thunk = this.thunk, callback = callback }).OnContinue((global::Microsoft.FSharp.Core.Unit) null);
      }
    }
    /// <summary>
    /// Adapts an IObserver to the (sender, value) shape of an event handler so it can back a
    /// delegate of the event's own type.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ObserverInvoker<T> {
      /// <summary>
      /// Receives every raised event value through OnNext. OnCompleted and OnError are never called
      /// from here.
      /// </summary>
      public global::System.IObserver<T> observer;
      public ObserverInvoker(global::System.IObserver<T> observer) : base() {
        this.observer = observer;
        return;
      }
      internal void Invoke(object sender, T value) {
        // The sender argument is dropped; only the event value reaches the observer.
        this.observer.OnNext(value);
        return;
      }
    }
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed partial class EventSubscription : global::System.IDisposable {
      /// <summary>
      /// Disposable subscription that remembers the exact delegate added to the event, because
      /// RemoveEventHandler must get that same delegate to detach it.
      /// </summary>
      public object sender;
      public global::System.Reflection.EventInfo ev;
      public System.Delegate handler;
      public EventSubscription(object sender, global::System.Reflection.EventInfo ev, System.Delegate handler) : base() {
        this.sender = sender;
        this.ev = ev;
        this.handler = handler;
        return;
      }
      void global::System.IDisposable.Dispose() {
        // Detaches the handler from the event on sender. After this the wrapped observer gets no
        // more values.
        this.ev.RemoveEventHandler(this.sender, this.handler);
        return;
      }
    }
    /// <summary>
    /// Exposes a reflected event on sender as an IObservable; each Subscribe adds its own handler
    /// and returns a disposable that removes it.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class EventObservable<T> : global::System.IObservable<T> {
      /// <summary>
      /// Target object whose event is used, passed to AddEventHandler and RemoveEventHandler.
      /// </summary>
      public object sender;
      public global::System.Reflection.EventInfo ev;
      public EventObservable(object sender, global::System.Reflection.EventInfo ev) : base() {
        this.sender = sender;
        this.ev = ev;
        return;
      }
      global::System.IDisposable global::System.IObservable<T>.Subscribe(global::System.IObserver<T> observer) {
        // Builds an Action<object, T> bound to a new ObserverInvoker, only to get the target and
        // method to rebind below.
        global::System.Action<object, T> dele = new global::System.Action<object, T>((new global::Adapters.ContinuationExtensions.ObserverInvoker<T>(observer)).Invoke);
        // Rebinds the same target and method to the event's declared delegate type. The event's
        // handler must have a compatible (object, T) signature, such as EventHandler<T>; otherwise
        // CreateDelegate throws and nothing is subscribed.
        System.Delegate handler = global::System.Delegate.CreateDelegate(this.ev.EventHandlerType, ((global::System.Delegate) dele).Target, ((global::System.Delegate) dele).Method);
        // The handler is attached before the subscription object exists, so an event raised at
        // once is already delivered to the observer.
        this.ev.AddEventHandler(this.sender, handler);
        // Returns a subscription that keeps the same handler instance so Dispose can remove it.
        return (global::System.IDisposable) (new global::Adapters.ContinuationExtensions.EventSubscription(this.sender, this.ev, handler));
      }
    }
    /// <summary>
    /// Observer for a projection step. It calls mapper on each continued value and continues
    /// callback with the result; cancel and error are forwarded unchanged.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ProjectObserver<TSource, TResult> : global::MoNo.ISuccessor<global::MoNo.ISession, TSource> {
      public global::System.Func<TSource, TResult> mapper;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback;
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnContinue(TSource value) {
        // An exception from mapper comes out of OnContinue and is not turned into OnError.
        return this.callback.OnContinue(this.mapper.Invoke(value));
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnError(global::System.Exception error) {
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class ProjectContinuation<TResult, TSource> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, TResult>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      public global::MoNo.Cont<global::MoNo.ISession, TSource> self;
      /// <summary>
      /// Projection applied to each value self continues with, before the downstream successor sees
      /// it.
      /// </summary>
      public global::System.Func<TSource, TResult> mapper;
      internal ProjectContinuation(global::MoNo.Cont<global::MoNo.ISession, TSource> self, global::System.Func<TSource, TResult> mapper) : base() {
        this.self = self;
        this.mapper = mapper;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback) {
        // Each start wraps callback in a new ProjectObserver and starts self with it.
        return this.self.Item.Invoke(new global::Adapters.ContinuationExtensions.ProjectObserver<TSource, TResult> { mapper = this.mapper, callback = callback });
      }
    }
    /// <summary>
    /// Observer that combines a stored argument with each continued value through selector.
    /// BindSelect uses it, with the original source value as argument.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class SelectObserver<TSource, TArgument, TResult> : global::MoNo.ISuccessor<global::MoNo.ISession, TSource> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Func<TArgument, TSource, TResult> selector;
      /// <summary>
      /// Fixed first input to selector, captured when the continuation was built; the continued
      /// value is the second input.
      /// </summary>
      public TArgument argument;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback;
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnContinue(TSource value) {
        // Order matters: selector gets (argument, value). For example, with argument 2, value 5
        // and selector (a, b) => a * 10 + b, the successor receives 25.
        return this.callback.OnContinue(this.selector.Invoke(this.argument, value));
      }
      /// <summary>
      /// Cancel skips selector and goes downstream unchanged.
      /// </summary>
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnError(global::System.Exception error) {
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class SelectContinuation<TResult, TArgument, TSource> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, TResult>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      /// <summary>
      /// Continuation that starts source and pairs its value with argument through selector before
      /// continuing the successor.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Func<TArgument, TSource, TResult> selector;
      public TArgument argument;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.Cont<global::MoNo.ISession, TSource> source;
      /// <summary>
      /// Stores the selector, its fixed first input and the continuation that supplies the second
      /// input. Nothing runs until Invoke.
      /// </summary>
      internal SelectContinuation(global::System.Func<TArgument, TSource, TResult> selector, TArgument argument, global::MoNo.Cont<global::MoNo.ISession, TSource> source) : base() {
        this.selector = selector;
        this.argument = argument;
        this.source = source;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback) {
        // Each start creates a SelectObserver carrying selector, argument and the given callback,
        // then starts source with it.
        return this.source.Item.Invoke(new global::Adapters.ContinuationExtensions.SelectObserver<TSource, TArgument, TResult> { selector = this.selector, argument = this.argument, callback = callback });
      }
    }
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed partial class SelectManyObserver<TSource, TMiddle, TResult> : global::MoNo.ISuccessor<global::MoNo.ISession, TSource> {
      /// <summary>
      /// Observer for SelectMany. For each source value it calls binder to get a middle
      /// continuation, and once that continues it calls selector with both the source and middle
      /// values.
      /// </summary>
      public global::System.Func<TSource, global::MoNo.Cont<global::MoNo.ISession, TMiddle>> binder;
      public global::System.Func<TSource, TMiddle, TResult> selector;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback;
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnCancel() {
        this.callback.OnCancel();
        return;
      }
      global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnContinue(TSource value) {
        // BindSelect calls binder now and wraps the result with selector; starting it with
        // callback runs the middle continuation. With source value "a", a binder yielding "b" and
        // selector (s, m) => s + m, callback receives "ab".
        return global::Adapters.ContinuationExtensions.BindSelect<TSource, TMiddle, TResult>(this.binder, this.selector, value).Item.Invoke(this.callback);
      }
      void global::MoNo.ISuccessor<global::MoNo.ISession, TSource>.OnError(global::System.Exception error) {
        // Errors from the source continuation skip both binder and selector.
        this.callback.OnError(error);
        return;
      }
    }
    [global::System.Serializable()]
    internal partial class SelectManyContinuation<TResult, TSource, TMiddle> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.ISuccessor<global::MoNo.ISession, TResult>, global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession>> {
      /// <summary>
      /// Outer continuation whose value is passed to binder and then to selector.
      /// </summary>
      public global::MoNo.Cont<global::MoNo.ISession, TSource> source;
      /// <summary>
      /// Maps each source value to the continuation that supplies the middle value.
      /// </summary>
      public global::System.Func<TSource, global::MoNo.Cont<global::MoNo.ISession, TMiddle>> binder;
      /// <summary>
      /// Combines the source value and middle value into the final result delivered to the
      /// successor.
      /// </summary>
      public global::System.Func<TSource, TMiddle, TResult> selector;
      internal SelectManyContinuation(global::MoNo.Cont<global::MoNo.ISession, TSource> source, global::System.Func<TSource, global::MoNo.Cont<global::MoNo.ISession, TMiddle>> binder, global::System.Func<TSource, TMiddle, TResult> selector) : base() {
        this.source = source;
        this.binder = binder;
        this.selector = selector;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::MoNo.ISession> Invoke(global::MoNo.ISuccessor<global::MoNo.ISession, TResult> callback) {
        // Starting the combined step starts source with a SelectManyObserver; binder and selector
        // run only when source continues.
        return this.source.Item.Invoke(new global::Adapters.ContinuationExtensions.SelectManyObserver<TSource, TMiddle, TResult> { binder = this.binder, selector = this.selector, callback = callback });
      }
    }
  }
  /// <summary>
  /// Wrappers that present .NET delegates as F# function values, converting nullable results to F#
  /// options where needed.
  /// </summary>
  internal static class FuncWrappers {
    /// <summary>
    /// Forwards Invoke straight to the wrapped Func with no conversion.
    /// </summary>
    [global::System.Serializable()]
    internal class FuncWrapper<TArg, TResult> : global::Microsoft.FSharp.Core.FSharpFunc<TArg, TResult> {
      public global::System.Func<TArg, TResult> func;
      internal FuncWrapper(global::System.Func<TArg, TResult> func) : base() {
        this.func = func;
        return;
      }
      public override TResult Invoke(TArg arg) {
        return this.func.Invoke(arg);
      }
    }
    /// <summary>
    /// Wraps a Func that already returns an F# option; the option is returned as is.
    /// </summary>
    [global::System.Serializable()]
    internal class OptionFuncWrapper<TArg, TResult> : global::Microsoft.FSharp.Core.FSharpFunc<TArg, global::Microsoft.FSharp.Core.FSharpOption<TResult>> {
      public global::System.Func<TArg, global::Microsoft.FSharp.Core.FSharpOption<TResult>> func;
      internal OptionFuncWrapper(global::System.Func<TArg, global::Microsoft.FSharp.Core.FSharpOption<TResult>> func) : base() {
        this.func = func;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<TResult> Invoke(TArg arg) {
        return this.func.Invoke(arg);
      }
    }
    /// <summary>
    /// Wraps a Func returning a reference type and turns its result into an option.
    /// </summary>
    [global::System.Serializable()]
    internal class ClassOptionFuncWrapper<TArg, TResult> : global::Microsoft.FSharp.Core.FSharpFunc<TArg, global::Microsoft.FSharp.Core.FSharpOption<TResult>>
      where TResult: class {
      public global::System.Func<TArg, TResult> func;
      internal ClassOptionFuncWrapper(global::System.Func<TArg, TResult> func) : base() {
        this.func = func;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<TResult> Invoke(TArg arg) {
        // OfObj gives None when the function returns null and Some of the object otherwise.
        return global::Microsoft.FSharp.Core.OptionModule.OfObj<TResult>(this.func.Invoke(arg));
      }
    }
    /// <summary>
    /// Wraps a Func returning Nullable&lt;TResult&gt; and turns its result into an option.
    /// </summary>
    [global::System.Serializable()]
    internal class StructOptionFuncWrapper<TArg, TResult> : global::Microsoft.FSharp.Core.FSharpFunc<TArg, global::Microsoft.FSharp.Core.FSharpOption<TResult>>
      where TResult: struct {
      public global::System.Func<TArg, System.Nullable<TResult>> func;
      internal StructOptionFuncWrapper(global::System.Func<TArg, System.Nullable<TResult>> func) : base() {
        this.func = func;
        return;
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<TResult> Invoke(TArg arg) {
        // OfNullable gives None for a Nullable without a value and Some of the value when HasValue
        // is true. For example, 5 becomes Some 5 and an empty Nullable becomes None.
        return global::Microsoft.FSharp.Core.OptionModule.OfNullable<TResult>(this.func.Invoke(arg));
      }
    }
    /// <summary>
    /// Presents an Action as an F# function that returns unit.
    /// </summary>
    [global::System.Serializable()]
    internal class ActionFuncWrapper<TArg> : global::Microsoft.FSharp.Core.FSharpFunc<TArg, global::Microsoft.FSharp.Core.Unit> {
      public global::System.Action<TArg> action;
      internal ActionFuncWrapper(global::System.Action<TArg> action) : base() {
        this.action = action;
        return;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(TArg arg) {
        this.action.Invoke(arg);
        // Null is the F# unit value, returned after the action finishes.
        return (global::Microsoft.FSharp.Core.Unit) null;
      }
    }
  }
}
namespace MoNo {
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static partial class NativePtr {
    /// <summary>
    /// Pins an array and passes its address to f, returning f's result once the pin is released.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1})]
    public static TResult pinned<TElement, TResult>(TElement[] array, global::Microsoft.FSharp.Core.FSharpFunc<nint, TResult> f) {
      // Wraps f in PinnedFuncWrapper, which forwards to it unchanged, and hands the array to
      // NativeInt.pinned as an object.
      return global::MoNo.NativeInt.pinned<TResult>(array, new global::MoNo.NativePtr.PinnedFuncWrapper<TResult, TElement>(f));
    }
    [global::System.Serializable()]
    internal partial class PinnedFuncWrapper<TResult, TElement> : global::Microsoft.FSharp.Core.FSharpFunc<nint, TResult> {
      /// <summary>
      /// Caller's function, called with the pinned address.
      /// </summary>
      public global::Microsoft.FSharp.Core.FSharpFunc<nint, TResult> func;
      internal PinnedFuncWrapper(global::Microsoft.FSharp.Core.FSharpFunc<nint, TResult> func) : base() {
        this.func = func;
        return;
      }
      public override TResult Invoke(nint ptr) {
        return this.func.Invoke(ptr);
      }
    }
  }
  /// <summary>
  /// Pins any object for the duration of one call.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static class NativeInt {
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1})]
    public static TResult pinned<TResult>(object value, global::Microsoft.FSharp.Core.FSharpFunc<nint, TResult> f) {
      // GCHandle.Alloc with Pinned throws ArgumentException when the object cannot be pinned, such
      // as one holding references; f is not called then.
      global::System.Runtime.InteropServices.GCHandle pinnedArray = global::System.Runtime.InteropServices.GCHandle.Alloc(value, global::System.Runtime.InteropServices.GCHandleType.Pinned);
      TResult result;
      try {
        // For an array, AddrOfPinnedObject gives the address of element 0. For example, with an
        // int[] of length 4, f sees a pointer to 16 contiguous bytes.
        result = f.Invoke(pinnedArray.AddrOfPinnedObject());
      } finally {
        // The handle is freed in finally, so the object is unpinned even when f throws, and the
        // exception still reaches the caller.
        pinnedArray.Free();
      }
      return result;
    }
  }
  /// <summary>
  /// Collects trace objects into a shared observable list, with add and clear posted to the UI
  /// thread, and an enable switch that clears the list when turned off.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static class DebugTrace {
    /// <summary>
    /// Writable list held in the Startup type; changed only through ClearTraceAction and
    /// AddTraceAction, which run on the UI thread.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::System.Collections.ObjectModel.ObservableCollection<object> objects {
      get {
        return global::MoNo.Startup.DebugTrace.Objects;
      }
    }
    /// <summary>
    /// Read-only view of the same list for consumers such as UI bindings; it shows the same items
    /// as objects.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::System.Collections.ObjectModel.ReadOnlyObservableCollection<object> logObjects {
      get {
        return global::MoNo.Startup.DebugTrace.ReadOnlyObjects;
      }
    }
    /// <summary>
    /// Switch checked by put; starts as false, so nothing is traced until it is set to true.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::MoNo.Reactive<bool> isEnabled {
      get {
        return global::MoNo.Startup.DebugTrace.IsEnabledSwitch;
      }
    }
    /// <summary>
    /// Posts the clear to the UI thread and returns without waiting, so the list may still hold
    /// items just after the call.
    /// </summary>
    public static void clear() {
      global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> actionOnUI = new global::MoNo.DebugTrace.ClearTraceAction();
      global::MoNo.AsyncRunner.Default.PostToUIThread(actionOnUI);
    }
    /// <summary>
    /// Adds obj to the trace list if tracing is enabled when called.
    /// </summary>
    public static void put<T>(T obj) {
      // The switch is read on the calling thread. A put that passes this check is still posted,
      // even if the switch turns off before the UI thread runs the add.
      if (global::MoNo.DebugTrace.isEnabled.currentValue) {
        global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> actionOnUI = new global::MoNo.DebugTrace.AddTraceAction<T>(obj);
        // The add happens later on the UI thread, so the order of items follows the order in which
        // actions are posted.
        global::MoNo.AsyncRunner.Default.PostToUIThread(actionOnUI);
        return;
      }
    }
    /// <summary>
    /// Same reactive value as isEnabled, as stored in Startup when that type was initialized; the
    /// change handler subscribes to it.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::MoNo.Reactive<bool> isEnabledValue {
      get {
        return global::MoNo.Startup.DebugTrace.IsEnabledValue;
      }
    }
    /// <summary>
    /// UI-thread action that empties the shared trace list.
    /// </summary>
    [global::System.Serializable()]
    internal class ClearTraceAction : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> {
      internal ClearTraceAction() : base() {
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        global::MoNo.DebugTrace.objects.Clear();
        return (global::Microsoft.FSharp.Core.Unit) null;
      }
    }
    /// <summary>
    /// UI-thread action that appends one captured object to the shared trace list; value types are
    /// boxed when added.
    /// </summary>
    [global::System.Serializable()]
    internal class AddTraceAction<T> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> {
      /// <summary>
      /// Object captured at the time put was called, not when the action runs.
      /// </summary>
      public T obj;
      internal AddTraceAction(T obj) : base() {
        this.obj = obj;
        return;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
        global::MoNo.DebugTrace.objects.Add((object) this.obj);
        return (global::Microsoft.FSharp.Core.Unit) null;
      }
    }
    /// <summary>
    /// Reacts to each new value of the enable switch and clears the trace list when it becomes
    /// false.
    /// </summary>
    [global::System.Serializable()]
    internal class EnabledChangedHandler : global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Core.Unit> {
      internal EnabledChangedHandler() : base() {
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(bool enabled) {
        // Turning on leaves the list as it is; only a false value goes on to clear it.
        if (enabled) {
          return (global::Microsoft.FSharp.Core.Unit) null;
        }
        global::MoNo.DebugTrace.clear();
        return (global::Microsoft.FSharp.Core.Unit) null;
      }
    }
  }
}
namespace MoNo.Startup {
  /// <summary>
  /// Holds the shared DebugTrace state and wires the enable switch to the clear handler when the
  /// type is first used.
  /// </summary>
  internal static class DebugTrace {
    /// <summary>
    /// Backing list for all trace objects, created by a field initializer before the static
    /// constructor body runs.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::System.Collections.ObjectModel.ObservableCollection<object> Objects = new global::System.Collections.ObjectModel.ObservableCollection<object>();
    /// <summary>
    /// Read-only wrapper over Objects, created in the static constructor.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::System.Collections.ObjectModel.ReadOnlyObservableCollection<object> ReadOnlyObjects;
    /// <summary>
    /// Reactive enable switch, false at start.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::MoNo.Reactive<bool> IsEnabledSwitch;
    /// <summary>
    /// Second reference to the switch, subscribed to by the change handler.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::MoNo.Reactive<bool> IsEnabledValue;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int revision;
    /// <summary>
    /// The steps depend on order. Objects exists from its initializer before this body,
    /// IsEnabledSwitch must be assigned before isEnabled is read for IsEnabledValue, and
    /// IsEnabledValue must be set before the subscription reads isEnabledValue.
    /// </summary>
    static DebugTrace() {
      // Reads Objects back through MoNo.DebugTrace.objects, which is already set by the field
      // initializer.
      global::MoNo.Startup.DebugTrace.ReadOnlyObjects = new global::System.Collections.ObjectModel.ReadOnlyObservableCollection<object>(global::MoNo.DebugTrace.objects);
      // Tracing starts disabled; put does nothing until this value becomes true.
      global::MoNo.Startup.DebugTrace.IsEnabledSwitch = new global::MoNo.Reactive<bool>(false);
      // isEnabled returns IsEnabledSwitch, so both fields refer to the same reactive object.
      global::MoNo.Startup.DebugTrace.IsEnabledValue = global::MoNo.DebugTrace.isEnabled;
      // Subscribes EnabledChangedHandler to the switch's changes so a switch to false posts a
      // clear of the trace list.
      global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable<bool>((global::System.IObservable<bool>) (object) global::MoNo.DebugTrace.isEnabledValue, (global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Core.Unit>) (new global::MoNo.DebugTrace.EnabledChangedHandler()));
    }
  }
}
