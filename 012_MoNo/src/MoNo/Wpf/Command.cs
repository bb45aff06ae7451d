/*
 * Turns command functions and continuation-based commands into WPF ICommand objects.
 * createWpfCommand chooses between a command whose enabled state follows a reactive bool and a
 * command that is always enabled. Both kinds unpack the WPF parameter through ExecuteWithParameter
 * before calling the F# function. CreateContCommand combines the command's own CanExecute with the
 * negation of a bool property observed on the runner's AsyncRunner. It then composes Execute with
 * a ContRunnerInvoker, so executing builds a continuation and hands it to the runner, with the
 * repeat flag separating toWpfCommand from toRepeatWpfCommand. Changes in the reactive reach WPF
 * by posting to the synchronization context captured when the command was created.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Threading;

namespace MoNo.Wpf
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Command
    {
        /// <summary>
        /// Shared by both command classes. A parameter that is not a T becomes default(T) instead
        /// of failing a cast. For example, with T = int and a string parameter "5" the function
        /// receives 0, and with a reference T a null parameter arrives as null.
        /// </summary>
        internal static void ExecuteWithParameter<T>(FSharpFunc<T, Unit> execute, object parameter)
        {
            T value;
            if (LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<T>(parameter))
            {
                value = (T)parameter;
            }
            else
            {
                value = default(T);
            }
            execute.Invoke(value);
        }
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static ICommand createWpfCommand<T>(FSharpOption<IReactive<bool>> canExecute, FSharpFunc<T, Unit> execute)
        {
            // An F# None option is represented as null, so this null test is the None/Some check
            // on canExecute.
            if (canExecute != null)
            {
                IReactive<bool> reactive = canExecute.Value;
                // The context current at creation is captured, so createWpfCommand must run on the
                // thread that should raise CanExecuteChanged, normally the UI thread.
                SynchronizationContext uiContext = SynchronizationContext.Current;
                FSharpEvent<EventHandler, EventArgs> canExecuteChanged = new FSharpEvent<EventHandler, EventArgs>();
                // Each value pushed by the reactive calls UiCanExecuteObserver. The returned
                // handle is kept so that disposing the command ends the subscription.
                IDisposable subscription = Observable.subscribeWeakly<bool>(new UiCanExecuteObserver(uiContext, canExecuteChanged), (IObservable<bool>)(object)reactive);
                // The event object is shared with the observer, so a trigger posted by the
                // observer reaches handlers that WPF added to this command.
                return new SubscribedCommand<T>(execute, reactive, canExecuteChanged, subscription);
            }
            else
            {
                // With no can-execute source, the command is always enabled and never raises
                // CanExecuteChanged.
                return new SimpleCommand<T>(execute);
            }
        }
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        internal static ICommand CreateContCommand<T>(bool repeat, IContRunner con, Command<T, Unit> command)
        {
            IReactive<bool> canExecute = command.CanExecute;
            AsyncRunner asyncRunner = con.AsyncRunner;
            // enabled is true only while the command's CanExecute is true and the bool read
            // through the quotation (which captures con) is false. The quotation is re-read
            // whenever asyncRunner raises PropertyChanged.
            IReactive<bool> enabled = ReactiveBool.andR(canExecute, ReactiveBool.notR(Reactive.ofProperty<bool>(FSharpExpr.Cast<bool>(FSharpExpr.Deserialize40(typeof(Command), new Type[] { typeof(AsyncRunner), typeof(bool), typeof(IContRunner), typeof(Tuple<,>), typeof(string), typeof(Tuple<,,,,>), typeof(int) }, new Type[] {  }, new FSharpExpr[] { FSharpExpr.ValueWithName<IContRunner>(con, "con") }, new byte[] { 1, 1, 48, 1, 0, 1, 6, 73, 115, 66, 117, 115, 121, 1, 1, 49, 1, 1, 50, 1, 11, 65, 115, 121, 110, 99, 82, 117, 110, 110, 101, 114, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 1, 54, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 117, 68, 58, 92, 84, 114, 97, 99, 76, 105, 103, 104, 116, 92, 112, 114, 111, 106, 101, 99, 116, 115, 92, 104, 117, 100, 115, 111, 110, 92, 46, 104, 117, 100, 115, 111, 110, 92, 106, 111, 98, 115, 92, 77, 111, 78, 111, 46, 82, 65, 73, 76, 46, 50, 46, 48, 46, 120, 92, 119, 111, 114, 107, 115, 112, 97, 99, 101, 92, 115, 114, 99, 92, 115, 116, 100, 92, 77, 111, 78, 111, 46, 70, 114, 97, 109, 101, 119, 111, 114, 107, 46, 70, 83, 104, 97, 114, 112, 92, 77, 111, 78, 111, 46, 87, 112, 102, 92, 67, 111, 109, 109, 97, 110, 100, 46, 102, 115, 0, 128, 203, 5, 0, 25, 0, 1, 2, 1, 2, 3, 1, 0, 0, 0, 1, 0, 25, 4, 1, 5, 1, 2, 0, 1, 0, 0, 0, 1, 3, 1, 2, 4, 1, 0, 0, 0, 0, 1, 0, 8, 1, 1, 2, 6, 1, 1, 1, 2, 7, 1, 0, 1, 1, 2, 8, 1, 1, 1, 2, 7, 1, 0, 1, 1, 2, 9, 1, 0, 1, 1, 2, 9, 1, 0, 1, 1, 2, 9, 1, 0, 1, 1, 2, 9, 1, 0, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 7, 1, 0, 0, 0, 1, 0, 8, 1, 1, 2, 8, 1, 1, 1, 2, 7, 1, 0, 1, 1, 2, 9, 1, 0, 1, 1, 2, 9, 1, 0, 1, 1, 2, 9, 1, 0, 1, 1, 2, 9, 1, 0, 0, 0, 1, 0, 12, 11, 1, 1, 2, 7, 1, 0, 0, 0, 1, 0, 20, 26, 1, 1, 2, 9, 1, 0, 0, 0, 1, 0, 20, 61, 1, 1, 2, 9, 1, 0, 0, 0, 1, 0, 20, 26, 1, 1, 2, 9, 1, 0, 0, 0, 1, 0, 20, 83, 1, 1, 2, 9, 1, 0, 0, 0, 0, 0, 0 })), (INotifyPropertyChanged)(object)asyncRunner)));
            FSharpOption<IReactive<bool>> enabledOption = FSharpOption<IReactive<bool>>.Some(enabled);
            FSharpFunc<T, Cont<ISession, Unit>> toCont = command.Execute;
            // Each continuation produced by the command is handed to con together with the repeat
            // flag.
            FSharpFunc<Cont<ISession, Unit>, Unit> run = new ContRunnerInvoker(repeat, con);
            // Execution path: WPF parameter, then T through ExecuteWithParameter, then
            // command.Execute gives a Cont, then RunContinuation on con.
            return createWpfCommand<T>(enabledOption, new ComposedCommandFunc<T>(toCont, run));
        }
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static ICommand toWpfCommand<T>(IContRunner con, Command<T, Unit> command)
        {
            // repeat is false, so the workflow runs once per execution.
            return CreateContCommand<T>(false, con, command);
        }
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static ICommand toRepeatWpfCommand<T>(IContRunner con, Command<T, Unit> command)
        {
            // repeat is true and is passed to RunContinuation as Some(true).
            return CreateContCommand<T>(true, con, command);
        }
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure, 0)]
        internal sealed class CanExecuteChangedNotifier
        {
            /// <summary>
            /// The same event instance held by the SubscribedCommand, so triggering it here
            /// notifies that command's handlers.
            /// </summary>
            public FSharpEvent<EventHandler, EventArgs> canExecuteChanged;
            public CanExecuteChangedNotifier(FSharpEvent<EventHandler, EventArgs> canExecuteChanged)
            {
                this.canExecuteChanged = canExecuteChanged;
            }
            /// <summary>
            /// The state argument of the posted callback is ignored. The event is raised with a
            /// null sender and EventArgs.Empty.
            /// </summary>
            internal void Invoke(object state)
            {
                canExecuteChanged.Trigger((object)null, EventArgs.Empty);
            }
        }
        [Serializable]
        internal class UiCanExecuteObserver : FSharpFunc<bool, Unit>
        {
            public SynchronizationContext uiContext;
            public FSharpEvent<EventHandler, EventArgs> canExecuteChanged;
            internal UiCanExecuteObserver(SynchronizationContext uiContext, FSharpEvent<EventHandler, EventArgs> canExecuteChanged)
            {
                this.uiContext = uiContext;
                this.canExecuteChanged = canExecuteChanged;
            }
            /// <summary>
            /// The pushed bool is ignored: every push, even of an unchanged value, raises
            /// CanExecuteChanged. WPF then calls CanExecute, which reads the reactive's current
            /// value.
            /// </summary>
            public override Unit Invoke(bool _arg2)
            {
                // Post is asynchronous, so the event is raised later on the context's thread, not
                // inside the push.
                uiContext.Post(new SendOrPostCallback(new CanExecuteChangedNotifier(canExecuteChanged).Invoke), (object)null);
                return null;
            }
        }
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure, 0)]
        internal sealed partial class SubscribedCommand<T> : IDisposable, ICommand
        {
            public FSharpFunc<T, Unit> execute;
            public IReactive<bool> canExecute;
            public FSharpEvent<EventHandler, EventArgs> canExecuteChanged;
            public IDisposable subscription;
            public SubscribedCommand(FSharpFunc<T, Unit> execute, IReactive<bool> canExecute, FSharpEvent<EventHandler, EventArgs> canExecuteChanged, IDisposable subscription)
            {
                this.execute = execute;
                this.canExecute = canExecute;
                this.canExecuteChanged = canExecuteChanged;
                this.subscription = subscription;
            }
            void ICommand.Execute(object parameter)
            {
                Command.ExecuteWithParameter<T>(execute, parameter);
            }
            bool ICommand.CanExecute(object parameter)
            {
                // The parameter is ignored. The reactive is cast to IRef<bool> to read its current
                // value, and the cast throws if the reactive does not implement that interface.
                return ((IRef<bool>)(object)canExecute).Val;
            }
            event EventHandler ICommand.CanExecuteChanged
            {
                // Handlers go into the shared event that UiCanExecuteObserver triggers.
                add
                {
                    ((IDelegateEvent<EventHandler>)canExecuteChanged.Publish).AddHandler(value);
                }
                remove
                {
                    ((IDelegateEvent<EventHandler>)canExecuteChanged.Publish).RemoveHandler(value);
                }
            }
            /// <summary>
            /// Only the reactive subscription ends here; handlers already added stay registered,
            /// but no more notifications are posted.
            /// </summary>
            void IDisposable.Dispose()
            {
                subscription.Dispose();
            }
        }
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure, 0)]
        internal sealed partial class SimpleCommand<T> : ICommand
        {
            public FSharpFunc<T, Unit> execute;
            public SimpleCommand(FSharpFunc<T, Unit> execute)
            {
                this.execute = execute;
            }
            void ICommand.Execute(object parameter)
            {
                Command.ExecuteWithParameter<T>(execute, parameter);
            }
            bool ICommand.CanExecute(object parameter)
            {
                return true;
            }
            event EventHandler ICommand.CanExecuteChanged
            {
                // Adding and removing do nothing, because the enabled state never changes.
                add { }
                remove { }
            }
        }
        [Serializable]
        internal class ContRunnerInvoker : FSharpFunc<Cont<ISession, Unit>, Unit>
        {
            public bool repeat;
            public IContRunner con;
            internal ContRunnerInvoker(bool repeat, IContRunner con)
            {
                this.repeat = repeat;
                this.con = con;
            }
            public override Unit Invoke(Cont<ISession, Unit> cont)
            {
                // repeat is passed as an explicit Some value for RunContinuation's optional
                // argument.
                MoNo.ContRunnerExtension.RunContinuation<ISession>(con, cont, FSharpOption<bool>.Some(repeat));
                return null;
            }
        }
        [Serializable]
        internal class ComposedCommandFunc<T> : FSharpFunc<T, Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<T, Cont<ISession, Unit>> ToCont;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Cont<ISession, Unit>, Unit> Run;
            internal ComposedCommandFunc(FSharpFunc<T, Cont<ISession, Unit>> toCont, FSharpFunc<Cont<ISession, Unit>, Unit> run)
            {
                this.ToCont = toCont;
                this.Run = run;
            }
            public override Unit Invoke(T x)
            {
                // ToCont runs first to build the continuation, and Run then hands it to the
                // runner; nothing runs until Run is called.
                return Run.Invoke(ToCont.Invoke(x));
            }
        }
    }
}
