/*
 * Small F# function objects and a helper that connect the application layer to scene graphs, views
 * and cursors. CursorSelector maps a busy flag to a WPF cursor. It also posts a BusyCursorUpdater
 * toward the UI thread, which sets the matching Windows Forms cursor on the scene graph's view
 * context when both exist. ViewOperationApplier replaces a view's operation after carrying the
 * zoom scale bounds of the old standard operation into the new one, using TryGetStandardOperation
 * and StandardOperationApplier. The remaining types convert or select values for option-based F#
 * pipelines.
 */
using System;
using System.Collections.Generic;

using MoNo.Core;
using MoNo.Wpf;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MoNo.Graphics;

namespace App.Interop
{
  internal static partial class ViewHelpers
  {
    /// <summary>
    /// Returns Some only when the operation is a StandardViewOperationBase; any other subtype, or
    /// null, falls through to None.
    /// </summary>
    internal static FSharpOption<StandardViewOperationBase> TryGetStandardOperation(ViewOperation o) {
      StandardViewOperationBase standardViewOperationBase = o as StandardViewOperationBase;
      if (standardViewOperationBase != null) {
        StandardViewOperationBase x = standardViewOperationBase;
        return FSharpOption<StandardViewOperationBase>.Some(x);
      }
      // A null FSharpOption is how F# represents None.
      return null;
    }

    /// <summary>
    /// Wraps a possibly null SceneGraph as an option: null becomes None, anything else becomes
    /// Some.
    /// </summary>
    [global::System.Serializable]
    internal class SceneGraphOptionMapper : FSharpFunc<SceneGraph, FSharpOption<SceneGraph>> {
      internal SceneGraphOptionMapper() {
      }
      public override FSharpOption<SceneGraph> Invoke(SceneGraph value) {
        return OptionModule.OfObj<SceneGraph>(value);
      }
    }

    [global::System.Serializable]
    internal partial class BusyCursorUpdater : FSharpFunc<Unit, Unit> {
      /// <summary>
      /// Application context whose sceneGraph holder is read on each call, so the graph current at
      /// run time is used rather than the one at construction.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public ApplicationContext @this;

      
      /// <summary>
      /// True selects the wait cursor, false the default one.
      /// </summary>
      public bool busy;

      internal BusyCursorUpdater(ApplicationContext @this, bool busy) {
        this.@this = @this;
        this.busy = busy;
      }

      public override Unit Invoke(Unit unitVar0) {
        SceneGraph graph = this.@this.sceneGraph.Val;

        bool condition_equals;

        // Both the graph and its view context must be non-null; otherwise the call changes
        // nothing.
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<SceneGraph>(graph, null)) {
          IViewContext value = this.@this.sceneGraph.Val.ViewContext;

          condition_equals = !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<IViewContext>(value, null);
        }
        else {
          condition_equals = false;
        }

        if (condition_equals) {
          IViewContext value = this.@this.sceneGraph.Val.ViewContext;

          // This is the Windows Forms cursor of the view context, separate from the WPF cursor
          // that CursorSelector returns.
          value.Cursor = (busy ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default);
          // Returning null yields the F# unit value on both paths.
          return null;
        }

        return null;
      }
    }

    [global::System.Serializable]
    internal class CursorSelector : FSharpFunc<bool, Cursor> {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public ApplicationContext @this;

      internal CursorSelector(ApplicationContext @this) {
        this.@this = @this;
      }

      /// <summary>
      /// Hands the view context update to AsyncRunner for the UI thread, then separately returns
      /// the WPF cursor for the same state: true gives Cursors.Wait, false gives Cursors.Arrow.
      /// </summary>
      public override Cursor Invoke(bool busy) {
        this.@this.AsyncRunner.PostToUIThread(new BusyCursorUpdater(this.@this, busy));

        if (busy) {
          return Cursors.Wait;
        }

        return Cursors.Arrow;
      }
    }

    /// <summary>
    /// Extracts an Entry's Object as a T when it passes a type test against T, else None; for
    /// example, with T = string an entry holding 42 yields None.
    /// </summary>
    [global::System.Serializable]
    internal class EntryValueCast<T> : FSharpFunc<Entry, FSharpOption<T>> {
      internal EntryValueCast() {
      }
      public override FSharpOption<T> Invoke(Entry entry) {
        object obj = entry.Object;

        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<T>(obj)) {
          return null;
        }

        return FSharpOption<T>.Some((T)obj);
      }
    }

    [global::System.Serializable]
    internal class FirstViewControl : FSharpFunc<SceneGraph, System.Windows.Forms.Control> {
      internal FirstViewControl() {
      }
      public override System.Windows.Forms.Control Invoke(SceneGraph sg) {
        // Takes the first associated view and casts it to a Windows Forms Control; an empty
        // AssociatedViews makes Head throw, and a view that is not a Control fails the cast.
        return (System.Windows.Forms.Control)SeqModule.Head<IView>(sg.AssociatedViews);
      }
    }

    /// <summary>
    /// Holds the new operation; Invoke receives the view's old standard operation.
    /// </summary>
    [global::System.Serializable]
    internal class StandardOperationApplier : FSharpFunc<StandardViewOperationBase, Unit> {
      public ViewOperation viewOperation;

      internal StandardOperationApplier(ViewOperation viewOperation) {
        this.viewOperation = viewOperation;

      }
      /// <summary>
      /// Copies both zoom scale bounds from the old operation oo onto the new one when the new one
      /// is also standard; otherwise nothing changes. For example, old bounds 0.5 and 8 become the
      /// new operation's bounds.
      /// </summary>
      public override Unit Invoke(StandardViewOperationBase oo) {
        StandardViewOperationBase standardViewOperationBase = this.viewOperation as StandardViewOperationBase;

        if (standardViewOperationBase != null) {
          StandardViewOperationBase x = standardViewOperationBase;

          x.LowerZoomScale = oo.LowerZoomScale;
          x.UpperZoomScale = oo.UpperZoomScale;
          return null;
        }

        return null;
      }
    }

    [global::System.Serializable]
    internal class ViewOperationApplier : FSharpFunc<IView, Unit> {
      public ViewOperation viewOperation;

      internal ViewOperationApplier(ViewOperation viewOperation) {
        this.viewOperation = viewOperation;

      }
      public override Unit Invoke(IView view) {
        // Runs before the assignment below so the old operation's zoom bounds are still readable;
        // if the view's current operation is not standard the option is None and nothing is
        // copied.
        OptionModule.Iterate<StandardViewOperationBase>(new StandardOperationApplier(this.viewOperation), ViewHelpers.TryGetStandardOperation(view.Operation));

        // The same operation instance is assigned to every view this applier is invoked for.
        view.Operation = this.viewOperation;
        return null;
      }
    }

    /// <summary>
    /// Selects a scene graph's AssociatedViews as a sequence for use with F# collection functions.
    /// </summary>
    [global::System.Serializable]
    internal class AssociatedViewsSelector : FSharpFunc<SceneGraph, IEnumerable<IView>> {
      internal AssociatedViewsSelector() {
      }
      public override IEnumerable<IView> Invoke(SceneGraph sg) {
        return sg.AssociatedViews;
      }
    }
  }
}
