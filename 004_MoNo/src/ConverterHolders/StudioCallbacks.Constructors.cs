/*
 * Most of the constructors here only store the contexts, commands, paths and arguments that each
 * closure of StudioCallbacks captures. The generic classes keep the app type argument of
 * StudioAppContext<app>. Two Invoke bodies link a dialog continuation to the caller's successor.
 * ContinuationCallbackWrapper wraps that successor in a ConfirmSuccessorAdapter, and
 * InputDialogContinuation wraps it in an InputDialogSuccessor together with the input view model.
 * In both cases the optional session that the continuation returns is passed straight back.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using MoNo;
using MoNo.Graphics;
using MoNo.Studio;
using MoNo.Wpf;

namespace ConverterHolders
{
    /// <summary>
    /// The rest of StudioCallbacks: the constructors of the closures that capture the contexts,
    /// and the bodies of the two continuations that hand a dialog's result on.
    /// </summary>
    internal static partial class StudioCallbacks
    {
        internal partial class ContinuationCallbackWrapper
        {
            /// <summary>
            /// Runs the dialog continuation and passes its outcome on as unit.
            /// </summary>
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, Unit> callback)
            {
                // The adapter holds only the caller's successor of unit. Whatever x.Item returns,
                // Some session or None, goes back unchanged.
                return x.Item.Invoke(new ConfirmSuccessorAdapter(callback));
            }
        }

        internal partial class InputDialogContinuation
        {
            /// <summary>
            /// Runs the dialog continuation and passes the text of the input on.
            /// </summary>
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, string> callback)
            {
                // The successor gets the input view model as well as the caller's successor, so it
                // can read the text from the input when it is called, not when it is built.
                return x.Item.Invoke(new InputDialogSuccessor(input, callback));
            }
        }

        internal partial class ViewOperationRefresher
        {
            /// <summary>
            /// Captures the F# reference cell itself, not its value, so later code sees whatever
            /// view operation the cell holds at that moment.
            /// </summary>
            internal ViewOperationRefresher(FSharpRef<VmViewOperation> @this) { this.@this = @this; }
        }

        internal partial class TemporaryBindingApplier
        {
            /// <summary>
            /// Keeps both the view operation and the ViewOperations value, so the binding is
            /// applied with the two that existed when it was built.
            /// </summary>
            internal TemporaryBindingApplier(VmViewOperation @this, ViewOperations x) { this.@this = @this; this.x = x; }
        }

        internal partial class PerspectiveSyncAction
        {
            internal PerspectiveSyncAction(StudioAppContext @this) { this.@this = @this; }
        }

        internal partial class ViewsRefreshTrigger
        {
            internal ViewsRefreshTrigger(StudioAppContext @this) { this.@this = @this; }
        }

        internal partial class ViewsRefreshOnSceneChange
        {
            internal ViewsRefreshOnSceneChange(StudioAppContext @this) { this.@this = @this; }
        }

        internal partial class SettingsSaveStep
        {
            internal SettingsSaveStep(StudioAppContext @this) { this.@this = @this; }
        }

        internal partial class ViewportDialogStep
        {
            internal ViewportDialogStep(StudioAppContext @this) { this.@this = @this; }
        }

        internal partial class SceneWriteStep
        {
            /// <summary>
            /// Stores the scene graph given here, so the write uses this graph even if the
            /// context's scene changes before the step runs.
            /// </summary>
            internal SceneWriteStep(StudioAppContext @this, SceneGraph sg) { this.@this = @this; this.sg = sg; }
        }

        internal partial class SceneExportStep
        {
            internal SceneExportStep(StudioAppContext @this) { this.@this = @this; }
        }

        internal partial class SceneGraphDialogModel
        {
            /// <summary>
            /// The dialog model and the dialog step below receive the same export command, so both
            /// refer to the one command instance passed in.
            /// </summary>
            internal SceneGraphDialogModel(StudioAppContext @this, ICommand exportSceneGraphCommand) { this.@this = @this; this.exportSceneGraphCommand = exportSceneGraphCommand; }
        }

        internal partial class SceneGraphDialogStep
        {
            internal SceneGraphDialogStep(StudioAppContext @this, ICommand exportSceneGraphCommand) { this.@this = @this; this.exportSceneGraphCommand = exportSceneGraphCommand; }
        }

        internal partial class ConfirmSuccessorAdapter
        {
            /// <summary>
            /// Captures only the successor; it needs nothing from any context.
            /// </summary>
            internal ConfirmSuccessorAdapter(ISuccessor<ISession, Unit> callback) { this.callback = callback; }
        }

        internal partial class OpenGlInfoDialogStep
        {
            internal OpenGlInfoDialogStep(StudioAppContext @this) { this.@this = @this; }
        }

        internal partial class StandardOperationsProvider
        {
            internal StandardOperationsProvider(StudioAppContext @this) { this.@this = @this; }
        }

        internal partial class InspectionMenuItemProvider
        {
            internal InspectionMenuItemProvider(StudioAppContext @this, Entry entry) { this.@this = @this; this.entry = entry; }
        }

        internal partial class ContextMenuBuilder
        {
            internal ContextMenuBuilder(StudioAppContext @this) { this.@this = @this; }
        }

        internal partial class InputDialogSuccessor
        {
            /// <summary>
            /// Both arguments are stored by reference, so the text read later is whatever the input
            /// holds at that time.
            /// </summary>
            internal InputDialogSuccessor(VmTextInput input, ISuccessor<ISession, string> callback) { this.input = input; this.callback = callback; }
        }

        internal partial class ViewsExecuteStep
        {
            /// <summary>
            /// Stores the function to run on a view together with the context; the function is not
            /// called here.
            /// </summary>
            internal ViewsExecuteStep(StudioAppContext @this, FSharpFunc<IView, Unit> execute) { this.@this = @this; this.execute = execute; }
        }

        internal partial class SaveDocumentStep<app>
        {
            /// <summary>
            /// From here on the classes are generic in app, so each one keeps the exact
            /// StudioAppContext&lt;app&gt; it was given.
            /// </summary>
            internal SaveDocumentStep(StudioAppContext<app> @this) { this.@this = @this; }
        }

        internal partial class SaveAsDialogStep<app>
        {
            /// <summary>
            /// The filter string is stored as given; nothing here checks its format.
            /// </summary>
            internal SaveAsDialogStep(StudioAppContext<app> @this, string saveFileFilter) { this.@this = @this; this.saveFileFilter = saveFileFilter; }
        }

        internal partial class SaveChoiceHandler<app>
        {
            internal SaveChoiceHandler(StudioAppContext<app> @this) { this.@this = @this; }
        }

        internal partial class ModifiedConfirmStep<app>
        {
            internal ModifiedConfirmStep(StudioAppContext<app> @this) { this.@this = @this; }
        }

        internal partial class OpenDocumentStep<app>
        {
            internal OpenDocumentStep(StudioAppContext<app> @this) { this.@this = @this; }
        }

        internal partial class OpenFileDialogStep<app>
        {
            internal OpenFileDialogStep(StudioAppContext<app> @this, string openFileFilter) { this.@this = @this; this.openFileFilter = openFileFilter; }
        }

        internal partial class ConfirmOpenStep<app>
        {
            /// <summary>
            /// Like OpenFileDialogStep, this keeps the open filter so it can pass the filter on.
            /// </summary>
            internal ConfirmOpenStep(StudioAppContext<app> @this, string openFileFilter) { this.@this = @this; this.openFileFilter = openFileFilter; }
        }

        internal partial class ClearAndFitStep<app>
        {
            internal ClearAndFitStep(StudioAppContext<app> @this) { this.@this = @this; }
        }

        internal partial class ConfirmClearStep<app>
        {
            internal ConfirmClearStep(StudioAppContext<app> @this) { this.@this = @this; }
        }

        internal partial class WindowTitleBinding<app>
        {
            internal WindowTitleBinding(StudioAppContext<app> @this, string title) { this.@this = @this; this.title = title; }
        }

        internal partial class ClosingConfirmStep<app>
        {
            /// <summary>
            /// CancelEventArgs is a class, so this stores the same object the event passed; any
            /// change made through it later is seen by whoever raised the event.
            /// </summary>
            internal ClosingConfirmStep(StudioAppContext<app> @this, System.ComponentModel.CancelEventArgs e) { this.@this = @this; this.e = e; }
        }

        internal partial class OpenDroppedFileStep<app>
        {
            /// <summary>
            /// The dropped file array is stored by reference and not copied. The same applies to
            /// the confirm step and the count validator below.
            /// </summary>
            internal OpenDroppedFileStep(StudioAppContext<app> @this, string[] files) { this.@this = @this; this.files = files; }
        }

        internal partial class DroppedFileConfirmStep<app>
        {
            internal DroppedFileConfirmStep(StudioAppContext<app> @this, string[] files) { this.@this = @this; this.files = files; }
        }

        internal partial class DropFileCountValidator<app>
        {
            internal DropFileCountValidator(StudioAppContext<app> @this, string[] files) { this.@this = @this; this.files = files; }
        }

        internal partial class OpenResultHandler<app>
        {
            internal OpenResultHandler(StudioAppContext<app> @this) { this.@this = @this; }
        }

        internal partial class OpenFileStep<app>
        {
            /// <summary>
            /// Stores the single path to open along with the context.
            /// </summary>
            internal OpenFileStep(StudioAppContext<app> @this, string path) { this.@this = @this; this.path = path; }
        }

    }
}
