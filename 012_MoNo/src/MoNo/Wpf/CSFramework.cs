/*
 * Defines the message objects, dialog settings and contexts that WPF views use to ask for message
 * boxes, file and folder pickers and dialogs. Each request is a plain data object handed to
 * Messenger.Send, which returns a Cont<ISession, T>; MessengerContext, as the ContRunner, runs
 * such continuations and ties their outcome to the active history, committing it on completion and
 * cancelling it on cancel or exception. ApplicationContext adds a reactive scene-graph holder and
 * a cursor that follows the async runner's busy state. DialogParameter and CommandItem are
 * immutable records whose equality and hashing cover every field.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MoNo.Wpf
{
  public static class Messaging
  {
    internal static DependencyProperty ReceiverDependencyProperty;
    internal static int InitFlag;

    /// <summary>
    /// The static constructor resets the shared interop state flags once, before any member of
    /// Messaging is first used.
    /// </summary>
    static Messaging()
    {
      App.Interop.MessagingHelpers.StateFlags = 0;
    }

    public static DependencyProperty ReceiverProperty
    {
      get
      {
        return ReceiverDependencyProperty;
      }
    }

    /// <summary>
    /// Attached-property getter. The explicit cast returns null when nothing is stored and throws
    /// InvalidCastException if the stored value is some other type.
    /// </summary>
    public static MessageReceiver GetReceiver(DependencyObject target)
    {
      return (MessageReceiver)target.GetValue(ReceiverProperty);
    }

    public static void SetReceiver(DependencyObject target, MessageReceiver receiver)
    {
      target.SetValue(ReceiverProperty, receiver);
    }
  }
  
  [Serializable()]
  public class MessageBoxMessage
  {
    internal string text;
    internal MessageBoxButton ButtonChoice;
    internal MessageBoxImage ImageKind;
    internal string CaptionText;

    public string Text
    {
      get { return text; }
    }

    public string Caption
    {
      get { return CaptionText; }
    }

    public MessageBoxImage Image
    {
      get { return ImageKind; }
    }

    public MessageBoxButton Button
    {
      get { return ButtonChoice; }
    }

    /// <summary>
    /// Picks a default caption from the icon. Hand and Stop share Error's enum value, so they give
    /// "Error". Exclamation shares Warning's value, so it gives "Warning". Every other value,
    /// including None and Asterisk, falls to "Information".
    /// </summary>
    public static string GetCaption(MessageBoxImage image)
    {
      switch (image)
      {
        case MessageBoxImage.Error:
          return "Error";
        case MessageBoxImage.Question:
          return "Question";
        case MessageBoxImage.Warning:
          return "Warning";
        default:
          return "Information";
      }
    }
  }
  
  [Serializable()]
  public class FileMessage : IMessage<string>
  {
    /// <summary>
    /// The backing fields are plain storage with no validation; a null filter, name, directory or
    /// title passes through to whatever handles the message.
    /// </summary>
    internal string FilterValue;
    internal string FileNameValue;
    internal string DirectoryValue;
    internal string TitleValue;

    public string Filter
    {
      get { return FilterValue; }
      set { FilterValue = value; }
    }

    public string FileName
    {
      get { return FileNameValue; }
      set { FileNameValue = value; }
    }

    public string InitialDirectory
    {
      get { return DirectoryValue; }
      set { DirectoryValue = value; }
    }

    public string Title
    {
      get { return TitleValue; }
      set { TitleValue = value; }
    }
  }
  
  [Serializable()]
  public class OpenFileMessage : FileMessage
  {
    /// <summary>
    /// Stays false unless set, so an open-file request selects a single file by default.
    /// </summary>
    internal bool MultiselectEnabled;

    public bool Multiselect
    {
      get { return MultiselectEnabled; }
      set { MultiselectEnabled = value; }
    }
  }
  
  [Serializable()]
  public class SelectFolderMessage : IMessage<string>
  {
    internal bool ShowNewFolderValue;
    internal string SelectedPathValue;
    internal string DescriptionValue;

    public bool ShowNewFolder
    {
      get { return ShowNewFolderValue; }
      set { ShowNewFolderValue = value; }
    }

    public string SelectedPath
    {
      get { return SelectedPathValue; }
      set { SelectedPathValue = value; }
    }

    public string Description
    {
      get { return DescriptionValue; }
      set { DescriptionValue = value; }
    }
  }

  [Serializable()]
  public sealed class DialogParameter : IEquatable<DialogParameter>, IStructuralEquatable
  {
    internal bool IsModalFlag;
    internal FSharpOption<System.Windows.Forms.Control> ParentOption;
    internal DialogLocations LocationValue;

    public bool IsModal
    {
      get { return IsModalFlag; }
    }

    public FSharpOption<System.Windows.Forms.Control> Parent
    {
      get { return ParentOption; }
    }

    public DialogLocations Location
    {
      get { return LocationValue; }
    }

    /// <summary>
    /// Parent is an F# option, and None is represented as null, which is why the factories below
    /// pass null for "no parent". MessengerContext.ShowDialog later replaces that None with a
    /// looked-up parent.
    /// </summary>
    public DialogParameter(bool isModal, FSharpOption<System.Windows.Forms.Control> parent, DialogLocations location)
    {
      IsModalFlag = isModal;
      ParentOption = parent;
      LocationValue = location;
    }

    public static DialogParameter New(DialogLocations loc, bool isModal)
    {
      return new DialogParameter(isModal, null, loc);
    }

    public static DialogParameter New(DialogLocations loc)
    {
      return new DialogParameter(false, null, loc);
    }

    /// <summary>
    /// Center and Default build identical values, and each access returns a new instance; they
    /// still compare equal through Equals.
    /// </summary>
    public static DialogParameter Center
    {
      get { return new DialogParameter(false, null, DialogLocations.Center); }
    }

    public static DialogParameter RightBottom
    {
      // The location is a flag combination, so Bottom and Right are OR-ed into a single value
      // instead of being chosen separately.
      get { return new DialogParameter(false, null, DialogLocations.Bottom | DialogLocations.Right); }
    }

    public static DialogParameter Default
    {
      get { return new DialogParameter(false, null, DialogLocations.Center); }
    }

    /// <summary>
    /// Mixes a value into a running hash. For example, Combine(0, 5) = -1640531527 + (5 + 0) =
    /// -1640531522; a later step shifts that result left by 6 and right by 2 before adding the next
    /// value.
    /// </summary>
    private static int Combine(int hash, int value)
    {
      return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
    }

    /// <summary>
    /// Hashes Location, then Parent through the supplied comparer, then IsModal as 0 or 1. Every
    /// field that Equals compares is included, so equal parameters always hash alike.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      int hash = Combine(0, (int)LocationValue);
      hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<System.Windows.Forms.Control>>(comp, ParentOption));
      return Combine(hash, IsModalFlag ? 1 : 0);
    }

    public override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
      DialogParameter other = obj as DialogParameter;
      if (other == null)
      {
        return false;
      }
      // Uses the caller's comparer only for the parent option; the flag and location are compared
      // directly.
      return IsModalFlag == other.IsModalFlag
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<System.Windows.Forms.Control>>(comp, ParentOption, other.ParentOption)
        && LocationValue == other.LocationValue;
    }

    public bool Equals(DialogParameter obj)
    {
      if (obj == null)
      {
        return false;
      }
      // The typed overload uses F# ER equality for the parent instead of a supplied comparer. Two
      // None parents (both null) count as equal.
      return IsModalFlag == obj.IsModalFlag
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<System.Windows.Forms.Control>>(ParentOption, obj.ParentOption)
        && LocationValue == obj.LocationValue;
    }

    public override bool Equals(object obj)
    {
      DialogParameter other = obj as DialogParameter;
      return other != null && Equals(other);
    }
  }

  [Serializable()]
  public class DialogMessage<T> : IMessage<T>
  {
    internal DialogParameter param;
    internal T dataContext;

    public DialogMessage(T viewModel, DialogParameter param)
    {
      dataContext = viewModel;
      this.param = param;
    }

    /// <summary>
    /// Builds a centered parameter with no parent. Dialogs created this way skip MessengerContext's
    /// parent lookup, so no parent-relative positioning happens for them.
    /// </summary>
    public DialogMessage(T viewModel, bool isModal)
      : this(viewModel, DialogParameter.New(DialogLocations.Center, isModal))
    {
    }

    public T DataContext
    {
      get { return dataContext; }
    }

    public bool IsModal
    {
      // Reads straight through param, so a message built with a null DialogParameter throws here.
      get { return param.IsModalFlag; }
    }

    public DialogParameter Parameters
    {
      get { return param; }
    }

    public FSharpOption<System.Windows.Forms.Control> ParentControl
    {
      get { return param.ParentOption; }
    }
  }
  
  [Serializable()]
  public class DialogMessageHandler<ViewModel> : MessageHandler<DialogMessage<ViewModel>, ViewModel>
  {
    internal Func<ViewModel, Window> createDialog;

    public DialogMessageHandler(Func<ViewModel, Window> createDialog)
    {
      this.createDialog = createDialog;
    }

    /// <summary>
    /// Creates the window from the view model and makes the application's main window its owner.
    /// Positioning runs only when the parent option is Some, because OptionModule.Iterate does
    /// nothing on None. Showing is deferred into the returned continuation, so owner and position
    /// are set before the window appears.
    /// </summary>
    public override Cont<ISession, ViewModel> Handle(DialogMessage<ViewModel> message)
    {
      Window dialog = createDialog(message.dataContext);
      dialog.Owner = System.Windows.Application.Current.MainWindow;
      OptionModule.Iterate<System.Windows.Forms.Control>(new App.Interop.MessagingHelpers.DialogPositionFunc<ViewModel>(message, dialog), message.param.ParentOption);
      return Cont<ISession, ViewModel>.NewCont(new App.Interop.MessagingHelpers.DialogShowFunc<ViewModel>(message, dialog));
    }
  }
  
  [Serializable()]
  public class MessengerContext : ContRunner
  {
    internal Messenger MessengerValue;
    internal ICommand CancelCommandValue;
    internal ICommand UndoCommandValue;
    internal ICommand RedoCommandValue;
    /// <summary>
    /// Left unset, this holds the enum's zero value, which the parameterless ShowDialog overload
    /// uses as its location.
    /// </summary>
    internal DialogLocations DefaultChildLocation;

    public MessengerContext()
    {
      MessengerValue = new Messenger();
      // Cancel aborts the running session and is enabled only while one runs.
      CancelCommandValue = Command.createWpfCommand<Unit>(FSharpOption<IReactive<bool>>.Some(SessionRunning), new App.Interop.RequerySupport.AbortSessionInvoker(this));
      UndoCommandValue = new App.Interop.RequerySupport.UndoCommand();
      RedoCommandValue = new App.Interop.RequerySupport.RedoCommand();
    }

    public Messenger Messenger
    {
      get { return MessengerValue; }
    }

    /// <summary>
    /// Runner callbacks. A session that finishes commits the active history, while a cancelled or
    /// failed one discards it.
    /// </summary>
    public override void OnCompleted()
    {
      MoNo.Core.History.CommitActiveHistory();
    }

    public override void OnCanceled()
    {
      MoNo.Core.History.CancelActiveHistory();
    }

    /// <summary>
    /// The history is cancelled first so partial edits are dropped before the error is reported.
    /// The report is itself a continuation, built from the exception text with its type name as
    /// caption, and run on this same runner.
    /// </summary>
    public override void OnException(Exception ex)
    {
      MoNo.Core.History.CancelActiveHistory();
      Cont<ISession, Unit> cont = Messenger.Send<Unit>(new ErrorMessage(ex.ToString(), FSharpOption<string>.Some(ex.GetType().Name)));
      ContRunnerExtension.RunContinuation<ISession>(this, cont, null);
    }

    public ICommand CancelCommand
    {
      get { return CancelCommandValue; }
    }

    public ICommand UndoCommand
    {
      get { return UndoCommandValue; }
    }

    public ICommand RedoCommand
    {
      get { return RedoCommandValue; }
    }

    public Cont<ISession, Unit> ShowMessage(string text)
    {
      return Messenger.Send<Unit>(new InformationMessage(text));
    }

    public Cont<ISession, Unit> ShowErrorMessage(string text)
    {
      return Messenger.Send<Unit>(new InformationMessage(text, MessageBoxImage.Error));
    }

    public Cont<ISession, Unit> ShowWarningMessage(string text)
    {
      return Messenger.Send<Unit>(new InformationMessage(text, MessageBoxImage.Warning));
    }

    /// <summary>
    /// These return the user's answer as the continuation's result; Yes/No/Cancel wraps it in an F#
    /// option so there is room for a third outcome.
    /// </summary>
    public Cont<ISession, bool> ShowOKCancelDialog(string text)
    {
      return Messenger.Send<bool>(new OKCancelMessage(text));
    }

    public Cont<ISession, bool> ShowYesNoDialog(string text)
    {
      return Messenger.Send<bool>(new YesNoMessage(text));
    }

    public Cont<ISession, FSharpOption<bool>> ShowYesNoCancelDialog(string text)
    {
      return Messenger.Send<FSharpOption<bool>>(new YesNoCancelMessage(text));
    }

    /// <summary>
    /// Like the bool overload of DialogMessage, these always use a centered position and no parent.
    /// </summary>
    public Cont<ISession, T> ShowModalDialog<T>(T viewModel)
    {
      return Messenger.Send<T>(new DialogMessage<T>(viewModel, true));
    }

    public Cont<ISession, T> ShowModelessDialog<T>(T viewModel)
    {
      return Messenger.Send<T>(new DialogMessage<T>(viewModel, false));
    }

    /// <summary>
    /// Only the filter is set; name, directory and title stay null on the message.
    /// </summary>
    public Cont<ISession, string> ShowSaveFileDialog(string filter)
    {
      SaveFileMessage message = new SaveFileMessage();
      message.Filter = filter;
      return Messenger.Send<string>(message);
    }

    public Cont<ISession, string> ShowOpenFileDialog(string filter)
    {
      OpenFileMessage message = new OpenFileMessage();
      message.Filter = filter;
      return Messenger.Send<string>(message);
    }

    /// <summary>
    /// The base class has no parent to offer and returns None (null). ApplicationContext overrides
    /// this.
    /// </summary>
    public virtual FSharpOption<System.Windows.Forms.Control> TryGetDialogParentControl()
    {
      return null;
    }

    public DialogLocations DefaultChildDialogLocation
    {
      get { return DefaultChildLocation; }
      set { DefaultChildLocation = value; }
    }

    /// <summary>
    /// A parameter without a parent (None, i.e. null) is rebuilt with the parent from
    /// TryGetDialogParentControl, keeping its modality and location. A parameter that already has a
    /// parent is sent unchanged.
    /// </summary>
    public Cont<ISession, T> ShowDialog<T>(T viewModel, DialogParameter param)
    {
      DialogParameter parameter = param.ParentOption == null
        ? new DialogParameter(param.IsModalFlag, TryGetDialogParentControl(), param.LocationValue)
        : param;
      return Messenger.Send<T>(new DialogMessage<T>(viewModel, parameter));
    }

    public Cont<ISession, T> ShowDialog<T>(T viewModel, DialogLocations location, bool isModal)
    {
      return ShowDialog<T>(viewModel, new DialogParameter(isModal, null, location));
    }

    public Cont<ISession, T> ShowDialog<T>(T viewModel, DialogLocations location)
    {
      return ShowDialog<T>(viewModel, location, false);
    }

    /// <summary>
    /// Overload chain: this goes to the location overload, then to the modeless one, then to the
    /// parameter version above. So ShowDialog(vm) is modeless, placed at
    /// DefaultChildDialogLocation, and gets the looked-up parent.
    /// </summary>
    public Cont<ISession, T> ShowDialog<T>(T viewModel)
    {
      return ShowDialog<T>(viewModel, DefaultChildDialogLocation);
    }
  }
  
  [Serializable()]
  public class ApplicationContext : MessengerContext, ISceneGraphContext, MoNo.Ctrl.ICommandContext
  {
    internal MoNo.Reactive<SceneGraph> sceneGraph;
    internal MoNo.IReactive<FSharpOption<SceneGraph>> SceneGraphSource;
    internal MoNo.IReactive<Cursor> CursorSource;

    public ApplicationContext()
    {
      // The graph starts as null. SceneGraphSource is a mapped view of it, built by
      // SceneGraphOptionMapper, that exposes it as an F# option.
      sceneGraph = new MoNo.Reactive<SceneGraph>(null);
      SceneGraphSource = MoNo.Reactive.map<SceneGraph, FSharpOption<SceneGraph>, MoNo.Reactive<SceneGraph>>(new App.Interop.ViewHelpers.SceneGraphOptionMapper(), sceneGraph);
      // The cursor follows the async runner's IsBusy.
      MoNo.IReactive<bool> busy = MoNo.Reactive.ofProperty<bool>(Microsoft.FSharp.Quotations.FSharpExpr.Cast<bool>(Microsoft.FSharp.Quotations.FSharpExpr.PropertyGet(Microsoft.FSharp.Quotations.FSharpExpr.Value<AsyncRunner>(AsyncRunner), typeof(AsyncRunner).GetProperty("IsBusy"), null)), AsyncRunner);
      // The busy flag comes from a quotation of the IsBusy property get on AsyncRunner, which
      // Reactive.ofProperty takes to observe that property. CursorSelector then turns each busy
      // value into a cursor.
      CursorSource = MoNo.Reactive.map<bool, Cursor, MoNo.IReactive<bool>>(new App.Interop.ViewHelpers.CursorSelector(this), busy);
    }

    public MoNo.IReactive<FSharpOption<SceneGraph>> SceneGraph
    {
      get { return SceneGraphSource; }
    }

    public MoNo.IReactive<Cursor> Cursor
    {
      get { return CursorSource; }
    }

    /// <summary>
    /// Hook called by the ISceneGraphContext setter after the new graph has been stored; the base
    /// version does nothing.
    /// </summary>
    public virtual void OnSetSceneGraph(SceneGraph graph)
    {
    }

    public virtual MoNo.Ctrl.OperationDriver OperationDriver
    {
      get { return MoNo.Ctrl.OperationDriver.Default; }
    }

    /// <summary>
    /// ViewContext, RunFitAnimation and both CreateSelectedEntityCollection overloads read the raw
    /// graph value rather than the option. They rely on a scene graph having been set first.
    /// </summary>
    public virtual MoNo.Graphics.IViewContext ViewContext
    {
      get { return sceneGraph.Val.ViewContext; }
    }

    public void RunFitAnimation()
    {
      MoNo.GraphicsUT.RunFitAnimation(sceneGraph.Val.AssociatedViews);
    }

    public ObservableCollection.SelectedEntityCollection<T> CreateSelectedEntityCollection<T>(FSharpFunc<Entry, FSharpOption<T>> tryGetEntity)
    {
      return new ObservableCollection.SelectedEntityCollection<T>(sceneGraph.Val, tryGetEntity);
    }

    public ObservableCollection.SelectedEntityCollection<T> CreateSelectedEntityCollection<T>()
    {
      // Without a selector, entries are turned into T by EntryValueCast.
      FSharpFunc<Entry, FSharpOption<T>> tryGetEntity = new App.Interop.ViewHelpers.EntryValueCast<T>();
      return new ObservableCollection.SelectedEntityCollection<T>(sceneGraph.Val, tryGetEntity);
    }

    /// <summary>
    /// Maps the optional scene graph to a control with FirstViewControl, giving None when no graph
    /// is present.
    /// </summary>
    public override FSharpOption<System.Windows.Forms.Control> TryGetDialogParentControl()
    {
      return OptionModule.Map<SceneGraph, System.Windows.Forms.Control>(new App.Interop.ViewHelpers.FirstViewControl(), SceneGraph.Val);
    }

    /// <summary>
    /// Turns the optional graph into a list of zero or one items, gathers each graph's associated
    /// views, and applies the view operation to every view. With no graph, nothing is applied.
    /// </summary>
    public void SetViewOperation(MoNo.Graphics.ViewOperation vo)
    {
      App.Interop.ViewHelpers.ViewOperationApplier applier = new App.Interop.ViewHelpers.ViewOperationApplier(vo);
      FSharpList<SceneGraph> graphs = OptionModule.ToList<SceneGraph>(SceneGraph.Val);
      SeqModule.Iterate<MoNo.Graphics.IView>(applier,
        SeqModule.Collect<SceneGraph, System.Collections.Generic.IEnumerable<MoNo.Graphics.IView>, MoNo.Graphics.IView>(new App.Interop.ViewHelpers.AssociatedViewsSelector(), graphs));
    }

    /// <summary>
    /// The explicit interface members forward to the virtual properties, so overrides in subclasses
    /// also apply when accessed through ICommandContext.
    /// </summary>
    MoNo.Ctrl.OperationDriver MoNo.Ctrl.ICommandContext.OperationDriver
    {
      get { return OperationDriver; }
    }

    MoNo.Graphics.IViewContext MoNo.Ctrl.ICommandContext.ViewContext
    {
      get { return ViewContext; }
    }

    SceneGraph ISceneGraphContext.SceneGraph
    {
      get
      {
        return sceneGraph.Val;
      }
      set
      {
        // The value is stored before OnSetSceneGraph runs, so an override that reads the graph
        // back sees the new one.
        sceneGraph.Val = value;
        OnSetSceneGraph(value);
      }
    }
  }

  [Serializable()]
  public sealed class CommandItem : IEquatable<CommandItem>, IStructuralEquatable
  {
    internal string CaptionText;
    internal ICommand CommandValue;

    public string Caption
    {
      get { return CaptionText; }
    }

    public ICommand Command
    {
      get { return CommandValue; }
    }

    public CommandItem(string caption, ICommand command)
    {
      CaptionText = caption;
      CommandValue = command;
    }

    private static int Combine(int hash, int value)
    {
      return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
    }

    /// <summary>
    /// Hashes the command through the comparer, then the caption's string hash, using 0 for a null
    /// caption. This keeps hashing consistent with the field-by-field Equals below.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      int hash = Combine(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ICommand>(comp, CommandValue));
      return Combine(hash, CaptionText != null ? CaptionText.GetHashCode() : 0);
    }

    public override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
      CommandItem other = obj as CommandItem;
      if (other == null)
      {
        return false;
      }
      // Captions compare with string.Equals, which is ordinal and treats two nulls as equal;
      // commands compare through the supplied comparer.
      return string.Equals(CaptionText, other.CaptionText)
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ICommand>(comp, CommandValue, other.CommandValue);
    }

    public bool Equals(CommandItem obj)
    {
      if (obj == null)
      {
        return false;
      }
      // The typed overload compares the command with F# ER equality instead of a supplied
      // comparer.
      return string.Equals(CaptionText, obj.CaptionText)
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ICommand>(CommandValue, obj.CommandValue);
    }

    public override bool Equals(object obj)
    {
      CommandItem other = obj as CommandItem;
      return other != null && Equals(other);
    }
  }
}
