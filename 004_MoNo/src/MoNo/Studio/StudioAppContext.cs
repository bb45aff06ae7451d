/*
 * Holds the view-model state for a 3D studio window: viewport settings, view commands, the active
 * view operation, menu items and, in the generic subclass, the file commands. VmViewOperation
 * turns the temporary bindings on the standard view operations into one boolean per operation, so
 * radio-style controls can bind to them. StudioAppContext wraps continuation steps from
 * StudioCallbacks into WPF commands, with the context itself as the session runner. It also builds
 * the menu items that expose these commands and toggles. StudioAppContext<T0> adds New, Open and
 * Save As continuations over an application model, a window title bound to the model's save path,
 * and the closing and file-drop handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.ObjectModel;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using MoNo.Graphics;
using MoNo.Wpf;
using ConverterHolders;
using SceneGraph = MoNo.Wpf.SceneGraph;

namespace MoNo.Studio
{
    /// <summary>
    /// Exposes the active view operation as mutually exclusive flags: reads and writes go through
    /// the temporary bindings of the operations that getViewOps returns, and nothing else is stored
    /// here.
    /// </summary>
    [Serializable]
    public class VmViewOperation:Notification.Object
    {
        /// <summary>
        /// Idling selection is only reported as enabled when this switch is on; see
        /// IsIdlingSelectionEnabled.
        /// </summary>
        internal IReactive<bool> isIdlingSelectionEnabled;
        /// <summary>
        /// Invoked with unit on every read and every write of ActiveOperation, so the set of
        /// operations is fetched fresh each time rather than cached.
        /// </summary>
        internal FSharpFunc<Unit, IEnumerable<StandardViewOperationBase>> getViewOps;

        /// <summary>
        /// The idling-selection switch comes from the viewport setting; each change of it is
        /// announced as a change of IsIdlingSelectionEnabled.
        /// </summary>
        public VmViewOperation(IReactive<bool> isIdlingSelectionEnabled, FSharpFunc<Unit, IEnumerable<StandardViewOperationBase>> getViewOps)
        {
            // The reference starts empty and is filled only after both fields are assigned, so the
            // refresher subscribed below never sees a half-built object.
            FSharpRef<VmViewOperation> self = new FSharpRef<VmViewOperation>(null);
            this.isIdlingSelectionEnabled = isIdlingSelectionEnabled;
            this.getViewOps = getViewOps;
            self.contents = this;
            ObservableModule.Add<bool>(new StudioCallbacks.ViewOperationRefresher(self), isIdlingSelectionEnabled);
        }

        /// <summary>
        /// Read: the first operation in getViewOps order that has a temporary binding decides the
        /// result. Write: the value is applied to every operation in that list.
        /// </summary>
        internal ViewOperations ActiveOperation
        {
            get
            {
                // TryPick stops at the first operation for which the query yields a binding. If
                // several operations have one, the earlier one wins. If none has one, the result
                // is ViewOperations.None.
                FSharpOption<ViewOperationBinding> variable0 = SeqModule.TryPick<StandardViewOperationBase, ViewOperationBinding>(new StudioCallbacks.TemporaryBindingQuery(), getViewOps.Invoke(null));
                if (variable0 != null)
                {
                    FSharpOption<ViewOperationBinding> variable1 = variable0;
                    return variable1.Value.Operation;
                }
                else
                    return ViewOperations.None;
            }
            set
            {
                // The sequence is materialized into a list first, and the applier then runs over
                // each element with this context and the new value.
                ListModule.Iterate<StandardViewOperationBase>(new StudioCallbacks.TemporaryBindingApplier(this, value), SeqModule.ToList<StandardViewOperationBase>(getViewOps.Invoke(null)));
            }
        }

        internal bool IsActive(ViewOperations operation)
        {
            VmViewOperation viewOperation = this;
            return viewOperation.ActiveOperation == operation;
        }

        /// <summary>
        /// Turning a flag on makes that operation active. Turning it off falls back to None, but
        /// only if that operation is the active one. Example: with Rotation active, IsPan = false
        /// finds IsActive(Pan) already false and returns, so Rotation stays. IsPan = true sets Pan,
        /// and IsRotation = false then sets None.
        /// </summary>
        internal void SetActive(ViewOperations operation, bool flag)
        {
            VmViewOperation viewOperation = this;
            // A request that matches the current state writes nothing, so the bindings are not
            // touched again when a radio button re-reports its value.
            if (flag == viewOperation.IsActive(operation))
                return;
            VmViewOperation variable0 = this;
            ViewOperations activeOperation;
            if (flag)
                activeOperation = operation;
            else
                activeOperation = ViewOperations.None;
            variable0.ActiveOperation = activeOperation;
        }

        /// <summary>
        /// Setting this to true clears any active operation. Setting it to false while None is
        /// active writes None again, so None stays active.
        /// </summary>
        public bool IsNone
        {
            get
            {
                VmViewOperation viewOperation = this;
                return viewOperation.IsActive(ViewOperations.None);
            }
            set
            {
                VmViewOperation viewOperation = this;
                viewOperation.SetActive(ViewOperations.None, value);
            }
        }

        public bool IsRotation
        {
            get
            {
                VmViewOperation viewOperation = this;
                return viewOperation.IsActive(ViewOperations.Rotation);
            }
            set
            {
                VmViewOperation viewOperation = this;
                viewOperation.SetActive(ViewOperations.Rotation, value);
            }
        }

        public bool IsPan
        {
            get
            {
                VmViewOperation viewOperation = this;
                return viewOperation.IsActive(ViewOperations.Pan);
            }
            set
            {
                VmViewOperation viewOperation = this;
                viewOperation.SetActive(ViewOperations.Pan, value);
            }
        }

        public bool IsZoom
        {
            get
            {
                VmViewOperation viewOperation = this;
                return viewOperation.IsActive(ViewOperations.Zoom);
            }
            set
            {
                VmViewOperation viewOperation = this;
                viewOperation.SetActive(ViewOperations.Zoom, value);
            }
        }

        public bool IsSpin
        {
            get
            {
                VmViewOperation viewOperation = this;
                return viewOperation.IsActive(ViewOperations.Spin);
            }
            set
            {
                VmViewOperation viewOperation = this;
                viewOperation.SetActive(ViewOperations.Spin, value);
            }
        }

        /// <summary>
        /// True only when the setting's switch is on and no operation is active. Picking Rotation,
        /// for example, makes this false even while the setting is on.
        /// </summary>
        public bool IsIdlingSelectionEnabled
        {
            get
            {
                VmViewOperation viewOperation = this;
                if (!viewOperation.isIdlingSelectionEnabled.Val)
                    return false;
                else
                    return viewOperation.IsNone;
            }
        }
    }

    /// <summary>
    /// Base application context for the studio: it owns the viewport setting, the view commands,
    /// the selection state and the Edit, View and Debug menu items that the window binds to.
    /// </summary>
    [Serializable]
    public class StudioAppContext:ApplicationContext
    {
        /// <summary>
        /// Self reference handed to the callbacks and used as the runner of every command built by
        /// runCommand.
        /// </summary>
        internal FSharpRef<StudioAppContext> @this;
        internal VmViewportSetting setting;
        internal Reactive<bool> isFocusClipEnabled;
        internal Reactive<bool> isDebugInspectionEnabled;
        internal ICommand viewFitCommand;
        internal ICommand viewAlignCommand;
        internal ICommand viewFitXYCommand;
        internal ICommand viewFitYZCommand;
        internal ICommand viewFitZXCommand;
        internal VmViewOperation viewOperation;
        /// <summary>
        /// Current single selection. It starts as null, meaning nothing is selected.
        /// </summary>
        internal Reactive<Entry> selectedEntryValue;
        internal ObservableCollection<Entry> selectedEntryList;
        /// <summary>
        /// Recomputed from the context's SceneGraph reactive whenever the scene graph changes,
        /// through ViewsFromSceneGraph.
        /// </summary>
        internal IReactive<IEnumerable<IView>> associatedViewList;
        /// <summary>
        /// Built by MenuFactory from this context and a ContextMenuBuilder, which has access to the
        /// virtual GetContextMenuItems below.
        /// </summary>
        internal IReactive<FSharpList<MenuItem>> contextMenuSource;
        internal MenuItem undoMenuItem;
        internal MenuItem redoMenuItem;
        internal MenuItem abortMenuItem;
        internal MenuItem multiSelectionMenuItem;
        internal MenuItem showEdgeMenuItem;
        internal MenuItem focusClipMenuItem;
        internal MenuItem viewFitMenuItem;
        internal MenuItem viewFitXYMenuItem;
        internal MenuItem viewFitYZMenuItem;
        internal MenuItem viewFitZXMenuItem;
        internal MenuItem viewAlignMenuItem;
        internal MenuItem viewSettingMenuItem;
        internal MenuItem debugInspectionMenuItem;
        internal MenuItem debugTraceCheckMenuItem;
        internal MenuItem debugTraceClearMenuItem;
        internal MenuItem exportSceneGraphMenuItem;
        internal MenuItem showSceneGraphDialogMenuItem;
        internal MenuItem showOpenGLInfoMenuItem;
        internal MenuItem useVertexBufferMenuItem;

        /// <summary>
        /// Loads the saved viewport setting and builds the view commands and the menu items of the
        /// Edit, View and Debug menus. The self reference is set first: the commands run with the
        /// context as their session runner.
        /// </summary>
        public StudioAppContext()
        {
            @this = new FSharpRef<StudioAppContext>(null);
            @this.contents = this;
            setting = new VmViewportSetting();
            // StudioCallbacks' static constructor sets the setting's file path, which Save uses
            // later: it runs first, so the setting is loaded from the file it is saved to.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(StudioCallbacks).TypeHandle);
            setting.Load();
            isFocusClipEnabled = new Reactive<bool>(false);
            isDebugInspectionEnabled = new Reactive<bool>(false);
            // Fit and Align each run their animation on the views through createViewCommand, so
            // they share the same command path as the plane fits below.
            viewFitCommand = createViewCommand(new StudioCallbacks.FitAnimationRunner());
            viewAlignCommand = createViewCommand(new StudioCallbacks.AlignAnimationRunner());
            // Each fit turns the view to look at one coordinate plane: the first axis to the
            // right, the second up.
            viewFitXYCommand = createViewFitCommand(CodSys3d.MakeRotation(Vector3d.Ex, Vector3d.Ey));
            viewFitYZCommand = createViewFitCommand(CodSys3d.MakeRotation(Vector3d.Ey, Vector3d.Ez));
            viewFitZXCommand = createViewFitCommand(CodSys3d.MakeRotation(Vector3d.Ez, Vector3d.Ex));
            // The operation provider gets this context, so the list of view operations is taken
            // from the current context each time VmViewOperation asks for it.
            viewOperation = new VmViewOperation(setting.IsIdlingSelectionEnabled, new StudioCallbacks.StandardOperationsProvider(this));
            selectedEntryValue = new Reactive<Entry>(null);
            selectedEntryList = new ObservableCollection<Entry>();
            // Computed here from the context's SceneGraph reactive. It is a separate path from
            // getViews, which reads the current scene graph on demand.
            associatedViewList = Reactive.map<FSharpOption<SceneGraph>, IEnumerable<IView>, IReactive<FSharpOption<SceneGraph>>>(new StudioCallbacks.ViewsFromSceneGraph(), SceneGraph);
            contextMenuSource = MenuFactory.createContextMenuItems(this, new StudioCallbacks.ContextMenuBuilder(this));
            // The views follow the perspective setting, and a new scene graph gets it too.
            ObservableModule.Add<bool>(new StudioCallbacks.ViewsRefreshTrigger(this), setting.Perspective);
            ObservableModule.Add<FSharpOption<SceneGraph>>(new StudioCallbacks.ViewsRefreshOnSceneChange(this), SceneGraph);

            // Undo and Redo get the Ctrl+Z and Ctrl+Y gestures. Abort wraps the context's cancel
            // command and has no gesture.
            undoMenuItem = MenuItemFactory.Command("Undo", UndoCommand, key: Tuple.Create(Key.Z, ModifierKeys.Control));
            redoMenuItem = MenuItemFactory.Command("Redo", RedoCommand, key: Tuple.Create(Key.Y, ModifierKeys.Control));
            abortMenuItem = MenuItemFactory.Command("Abort", CancelCommand);
            multiSelectionMenuItem = MenuItemFactory.Toggle("Multi Selection", setting.IsMultiSelection);
            showEdgeMenuItem = MenuItemFactory.Toggle("Show Edges", setting.ShowEdges);
            focusClipMenuItem = MenuItemFactory.Toggle("Focus Clip", isFocusClipEnabled);
            viewFitMenuItem = MenuItemFactory.Command("Fit", viewFitCommand);
            viewFitXYMenuItem = MenuItemFactory.Command("Fit XY", viewFitXYCommand);
            viewFitYZMenuItem = MenuItemFactory.Command("Fit YZ", viewFitYZCommand);
            viewFitZXMenuItem = MenuItemFactory.Command("Fit ZX", viewFitZXCommand);
            viewAlignMenuItem = MenuItemFactory.Command("Align", viewAlignCommand);
            viewSettingMenuItem = MenuItemFactory.Command("Viewport Setting", runCommand(new StudioCallbacks.ViewportDialogStep(this)));
            debugInspectionMenuItem = MenuItemFactory.Toggle("Debug Inspection", isDebugInspectionEnabled);
            debugTraceCheckMenuItem = MenuItemFactory.Toggle("Debug Trace", DebugTrace.isEnabled);
            debugTraceClearMenuItem = MenuItemFactory.Command("Clear Debug Trace", runCommand(new StudioCallbacks.DebugTraceClearStep()));
            // Kept in a local because the same command object is used by the Export menu item and
            // handed to the scene-graph dialog step.
            ICommand exportSceneGraphCommand = runCommand(new StudioCallbacks.SceneExportStep(this));
            exportSceneGraphMenuItem = MenuItemFactory.Command("Export SceneGraph", exportSceneGraphCommand);
            showSceneGraphDialogMenuItem = MenuItemFactory.Command("SceneGraph Dialog", runCommand(new StudioCallbacks.SceneGraphDialogStep(this, exportSceneGraphCommand)));
            showOpenGLInfoMenuItem = MenuItemFactory.Command("OpenGL Info", runCommand(new StudioCallbacks.OpenGlInfoDialogStep(this)));
            // The toggle writes the renderer's vertex-buffer switch on every change.
            Reactive<bool> useVertexBuffer = new Reactive<bool>(MoNo.OpenGL.MGL.UseVertexBuffer);
            ObservableModule.Add<bool>(new StudioCallbacks.VertexBufferToggle(), useVertexBuffer);
            useVertexBufferMenuItem = MenuItemFactory.Toggle("Use Vertex Buffer", useVertexBuffer);
        }

        public VmViewportSetting Setting
        {
            get
            {
                return setting;
            }
        }

        public Reactive<bool> IsFocusClipEnabled
        {
            get
            {
                return isFocusClipEnabled;
            }
        }

        public Reactive<bool> IsDebugInspectionEnabled
        {
            get
            {
                return isDebugInspectionEnabled;
            }
        }

        public Reactive<bool> IsDebugTraceEnabled
        {
            get
            {
                return DebugTrace.isEnabled;
            }
        }

        public ReadOnlyObservableCollection<object> DebugTraceObjects
        {
            get
            {
                return DebugTrace.logObjects;
            }
        }

        public ICommand ViewFitCommand
        {
            get
            {
                return viewFitCommand;
            }
        }

        public ICommand ViewFitXYCommand
        {
            get
            {
                return viewFitXYCommand;
            }
        }

        public ICommand ViewFitYZCommand
        {
            get
            {
                return viewFitYZCommand;
            }
        }

        public ICommand ViewFitZXCommand
        {
            get
            {
                return viewFitZXCommand;
            }
        }

        public ICommand ViewAlignCommand
        {
            get
            {
                return viewAlignCommand;
            }
        }

        public VmViewOperation ViewOperation
        {
            get
            {
                return viewOperation;
            }
        }

        public Reactive<Entry> SelectedEntry
        {
            get
            {
                return selectedEntryValue;
            }
        }

        public ObservableCollection<Entry> SelectedEntries
        {
            get
            {
                return selectedEntryList;
            }
        }

        public IReactive<IEnumerable<IView>> AssociatedViews
        {
            get
            {
                return associatedViewList;
            }
        }

        /// <summary>
        /// Wraps the inputs in one input dialog and returns the dialog continuation from ShowDialog
        /// unchanged.
        /// </summary>
        public Cont<ISession, VmInputDialog> ShowInputDialog(FSharpList<VmInput> inputs)
        {
            return this.ShowDialog(new VmInputDialog(inputs));
        }

        /// <summary>
        /// Convenience form of ShowInputDialog for a single text field whose result is a string
        /// instead of the dialog.
        /// </summary>
        public Cont<ISession, string> ShowInputTextDialog([OptionalArgument] FSharpOption<string> caption, [OptionalArgument] FSharpOption<string> init)
        {
            StudioAppContext contextRef = this;
            // A missing caption or initial text becomes an empty string.
            VmTextInput input = new VmTextInput(Operators.DefaultArg<string>(caption, ""), Operators.DefaultArg<string>(init, ""));
            Cont<ISession, VmInputDialog> variable0 = contextRef.ShowInputDialog(FSharpList<VmInput>.Cons(input, FSharpList<VmInput>.Empty));
            // The new continuation keeps both the text input and the dialog continuation, so the
            // string it produces comes from that input after the dialog runs.
            return Cont<ISession, string>.
                NewCont(new StudioCallbacks.InputDialogContinuation(input, variable0));
        }

        /// <summary>
        /// The base context adds no entries: it returns an empty list for any selection. Subclasses
        /// override this to supply items.
        /// </summary>
        public virtual FSharpList<MenuItem> GetContextMenuItems(Entry[] entries)
        {
            return FSharpList<MenuItem>.Empty;
        }

        /// <summary>
        /// Empty in the base context for every target and entry. It is virtual so that a subclass
        /// can add inspection items.
        /// </summary>
        public virtual FSharpList<MenuItem> GetInspectionMenuItems(object target, Entry entry)
        {
            return FSharpList<MenuItem>.Empty;
        }

        public IReactive<FSharpList<MenuItem>> ContextMenuItems
        {
            get
            {
                return contextMenuSource;
            }
        }

        public MenuItem UndoMenu
        {
            get
            {
                return undoMenuItem;
            }
        }

        public MenuItem RedoMenu
        {
            get
            {
                return redoMenuItem;
            }
        }

        public MenuItem AbortMenu
        {
            get
            {
                return abortMenuItem;
            }
        }

        public MenuItem MultiSelectionMenu
        {
            get
            {
                return multiSelectionMenuItem;
            }
        }

        public MenuItem ShowEdgeMenu
        {
            get
            {
                return showEdgeMenuItem;
            }
        }

        public MenuItem FocusClipMenu
        {
            get
            {
                return focusClipMenuItem;
            }
        }

        public MenuItem ViewFitMenu
        {
            get
            {
                return viewFitMenuItem;
            }
        }

        public MenuItem ViewFitXYMenu
        {
            get
            {
                return viewFitXYMenuItem;
            }
        }

        public MenuItem ViewFitYZMenu
        {
            get
            {
                return viewFitYZMenuItem;
            }
        }

        public MenuItem ViewFitZXMenu
        {
            get
            {
                return viewFitZXMenuItem;
            }
        }

        public MenuItem ViewAlignMenu
        {
            get
            {
                return viewAlignMenuItem;
            }
        }

        public MenuItem ViewSettingMenu
        {
            get
            {
                return viewSettingMenuItem;
            }
        }

        public MenuItem DebugInspectionMenu
        {
            get
            {
                return debugInspectionMenuItem;
            }
        }

        public MenuItem DebugTraceCheckMenu
        {
            get
            {
                return debugTraceCheckMenuItem;
            }
        }

        public MenuItem DebugTraceClearMenu
        {
            get
            {
                return debugTraceClearMenuItem;
            }
        }

        public MenuItem ExportSceneGraphMenu
        {
            get
            {
                return exportSceneGraphMenuItem;
            }
        }

        public MenuItem ShowSceneGraphDialogMenu
        {
            get
            {
                return showSceneGraphDialogMenuItem;
            }
        }

        public MenuItem ShowOpenGLInfo
        {
            get
            {
                return showOpenGLInfoMenuItem;
            }
        }

        public MenuItem UseVertexBuffer
        {
            get
            {
                return useVertexBufferMenuItem;
            }
        }

        /// <summary>
        /// A fresh list on each read, always in this order: Debug Inspection, Debug Trace, Clear
        /// Debug Trace, Export SceneGraph, SceneGraph Dialog, OpenGL Info, Use Vertex Buffer.
        /// </summary>
        public FSharpList<MenuItem> DebugMenuList
        {
            get
            {
                StudioAppContext contextRef = this;
                return FSharpList<MenuItem>.Cons(contextRef.DebugInspectionMenu, FSharpList<MenuItem>.Cons(contextRef.DebugTraceCheckMenu, FSharpList<MenuItem>.Cons(contextRef.DebugTraceClearMenu, FSharpList<MenuItem>.Cons(contextRef.ExportSceneGraphMenu, FSharpList<MenuItem>.Cons(contextRef.ShowSceneGraphDialogMenu, FSharpList<MenuItem>.Cons(contextRef.ShowOpenGLInfo, FSharpList<MenuItem>.Cons(contextRef.UseVertexBuffer, FSharpList<MenuItem>.Empty)))))));
            }
        }

        /// <summary>
        /// Reads the current scene graph through the self reference. With no scene graph the option
        /// becomes an empty list, so the result is an empty sequence. With one, the result is the
        /// views selected from it.
        /// </summary>
        internal IEnumerable<IView> getViews()
        {
            FSharpList<SceneGraph> variable0 = OptionModule.ToList<SceneGraph>(@this.contents.SceneGraph.Val);

            return SeqModule.Collect<SceneGraph, IEnumerable<IView>, IView>(new StudioCallbacks.SceneGraphViewsSelector(), (IEnumerable<SceneGraph>)variable0);
        }

        /// <summary>
        /// Turns a per-view action into a command whose step, ViewsExecuteStep, gets this context
        /// and the action.
        /// </summary>
        internal ICommand createViewCommand(FSharpFunc<IView, Unit> execute)
        {
            return runCommand(new StudioCallbacks.ViewsExecuteStep(this, execute));
        }

        /// <summary>
        /// A WPF command that runs the step as a continuation, with the context as its runner.
        /// </summary>
        internal ICommand runCommand(FSharpFunc<Unit, Cont<ISession, Unit>> step)
        {
            // Every command built here uses the same runner, the object in @this, which is this
            // context.
            return MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(@this.contents, null, Computations.cont.Run<Unit>(step));
        }

        /// <summary>
        /// The rotation goes to the animation rotator, and the resulting per-view action becomes a
        /// view command like Fit and Align.
        /// </summary>
        internal ICommand createViewFitCommand(Rotation3d rot)
        {
            return createViewCommand(new StudioCallbacks.ViewAnimationRotator(rot));
        }
    }

    /// <summary>
    /// Adds document handling on top of the studio context for an application model constrained to
    /// StudioAppModelBase, whose SavePath drives the window title.
    /// </summary>
    [Serializable]
    public class StudioAppContext<T0>:StudioAppContext where T0:StudioAppModelBase
    {
        internal T0 app;
        /// <summary>
        /// A second self reference, typed as the generic class. It refers to the same object as the
        /// base class's reference.
        /// </summary>
        internal FSharpRef<StudioAppContext<T0>> @this;
        internal Cont<ISession, Unit> saveDialogAction;
        internal Cont<ISession, Unit> confirmModificationAction;
        internal Cont<ISession, Unit> openDialogAction;
        internal Cont<ISession, Unit> clearAction;
        internal ICommand clearCommand;
        internal ICommand openCommand;
        internal ICommand saveCommand;
        internal IReactive<string> titleSource;
        internal MenuItem clearMenuItem;
        internal MenuItem openMenuItem;
        internal MenuItem saveMenuItem;

        /// <summary>
        /// The file commands over the application model: New (clear), Open and Save As, each asking
        /// first whether unsaved changes are to be saved where that applies. The title is the
        /// document's file name, a mark when modified, and the given title.
        /// </summary>
        public StudioAppContext(T0 app, string title, string fileFilter)
        {
            this.app = app;
            @this = new FSharpRef<StudioAppContext<T0>>(null);
            @this.contents = this;
            // Each file action becomes a continuation once, here, and is then reused by its
            // command and its public property.
            saveDialogAction = Computations.cont.Run<Unit>(new StudioCallbacks.SaveAsDialogStep<T0>(this, fileFilter));
            confirmModificationAction = Computations.cont.Run<Unit>(new StudioCallbacks.ModifiedConfirmStep<T0>(this));
            openDialogAction = Computations.cont.Run<Unit>(new StudioCallbacks.ConfirmOpenStep<T0>(this, fileFilter));
            clearAction = Computations.cont.Run<Unit>(new StudioCallbacks.ConfirmClearStep<T0>(this));
            // These commands run their actions with this context as the runner, like the base
            // class's runCommand.
            clearCommand = MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(this, null, clearAction);
            openCommand = MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(this, null, openDialogAction);
            saveCommand = MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(this, null, saveDialogAction);
            // Each change of the model's save path rebuilds the title through WindowTitleBinding,
            // which also receives this context and the given title text.
            titleSource = Reactive.bind<FSharpOption<string>, IReactive<string>, string, IReactive<FSharpOption<string>>>(new StudioCallbacks.WindowTitleBinding<T0>(this, title), app.SavePath);
            // New, Open and Save As get the Ctrl+N, Ctrl+O and Ctrl+S gestures.
            clearMenuItem = MenuItemFactory.Command("New", clearCommand, key: Tuple.Create(Key.N, ModifierKeys.Control));
            openMenuItem = MenuItemFactory.Command("Open", openCommand, key: Tuple.Create(Key.O, ModifierKeys.Control));
            saveMenuItem = MenuItemFactory.Command("Save As", saveCommand, key: Tuple.Create(Key.S, ModifierKeys.Control));
        }

        public T0 App
        {
            get
            {
                return app;
            }
        }

        public IReactive<string> TitleString
        {
            get
            {
                return titleSource;
            }
        }

        /// <summary>
        /// The closing step is built from this context and the event args, so it can act on the
        /// close request.
        /// </summary>
        public void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Cont<ISession, Unit> variable0 = Computations.cont.Run<Unit>(new StudioCallbacks.ClosingConfirmStep<T0>(this, e));
            // Runs the step at once with this context as the runner. The file-drop handler runs
            // its step the same way.
            ContRunnerExtension.RunContinuation<ISession>(this, variable0, FSharpOption<bool>.Some(false));
        }

        /// <summary>
        /// The dropped paths are handed, with this context, to DropFileCountValidator, which is run
        /// as a continuation. Subclasses can override this.
        /// </summary>
        public virtual void OnFileDrop(string[] files)
        {
            Cont<ISession, Unit> variable0 = Computations.cont.Run<Unit>(new StudioCallbacks.DropFileCountValidator<T0>(this, files));
            ContRunnerExtension.RunContinuation<ISession>(this, variable0, FSharpOption<bool>.Some(false));
        }

        public Cont<ISession, Unit> ConfirmModificationAction
        {
            get
            {
                return confirmModificationAction;
            }
        }

        public Cont<ISession, Unit> ClearAction
        {
            get
            {
                return clearAction;
            }
        }

        /// <summary>
        /// Unlike the other actions, the open continuation is built anew on each call because it
        /// depends on the path.
        /// </summary>
        public Cont<ISession, Unit> OpenAction(string path)
        {
            StudioAppContext<T0> contextRef = this;
            return contextRef.openAction(path);
        }

        public Cont<ISession, Unit> OpenDialogAction
        {
            get
            {
                return openDialogAction;
            }
        }

        public Cont<ISession, Unit> SaveDialogAction
        {
            get
            {
                return saveDialogAction;
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                return clearCommand;
            }
        }

        public ICommand OpenCommand
        {
            get
            {
                return openCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return saveCommand;
            }
        }

        public MenuItem ClearMenu
        {
            get
            {
                return clearMenuItem;
            }
        }

        public MenuItem OpenMenu
        {
            get
            {
                return openMenuItem;
            }
        }

        public MenuItem SaveMenu
        {
            get
            {
                return saveMenuItem;
            }
        }

        /// <summary>
        /// Wraps OpenFileStep for the given path. OpenAction calls this, and the callbacks can
        /// reach it through the context as well.
        /// </summary>
        internal Cont<ISession, Unit> openAction(string path)
        {
            return Computations.cont.Run<Unit>(new StudioCallbacks.OpenFileStep<T0>(this, path));
        }
    }
}
