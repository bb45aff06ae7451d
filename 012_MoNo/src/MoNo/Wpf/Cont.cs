using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;

namespace MoNo.Wpf
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Cont
    {
        /// <summary>
        /// A command with no argument that runs cont on con each time it is executed. It is
        /// enabled while canExecute (when given) holds and con is not busy.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static System.Windows.Input.ICommand toWpfCommand<TReactive>(IContRunner con, FSharpOption<TReactive> canExecute, Cont<ISession, Unit> cont) where TReactive : IReactive<bool>
        {
            FSharpFunc<Command<Unit, Unit>, Command<Unit, Unit>> guard = canExecute != null
                ? new CanExecuteGuard<TReactive>().Invoke(canExecute.Value)
                : new CommandTransform();
            return Command.toWpfCommand<Unit>(con, guard.Invoke(ofCont(cont)));
        }
        /// <summary>
        /// As toWpfCommand, but the workflow starts again each time it completes.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static System.Windows.Input.ICommand toRepeatWpfCommand<TReactive>(IContRunner con, FSharpOption<TReactive> canExecute, Cont<ISession, Unit> cont) where TReactive : IReactive<bool>
        {
            FSharpFunc<Command<Unit, Unit>, Command<Unit, Unit>> guard = canExecute != null
                ? new CanExecuteGuardAlt<TReactive>().Invoke(canExecute.Value)
                : new CommandTransformAlt();
            return Command.toRepeatWpfCommand<Unit>(con, guard.Invoke(ofCont(cont)));
        }
        internal static Command<Unit, Unit> ofCont(Cont<ISession, Unit> cont)
        {
            return new Command<Unit, Unit>(Reactive.ofValue<bool>(true), FSharpFunc<Unit, Cont<ISession, Unit>>.FromConverter(_ => cont));
        }
        /// <summary>
        /// Two-argument closure that gates a unit command on a reactive boolean through guardBy.
        /// The returned command uses the reactive as its enabled condition.
        /// </summary>
        [Serializable]
        internal class CanExecuteGuard<TReactive> : OptimizedClosures.FSharpFunc<TReactive, Command<Unit, Unit>, Command<Unit, Unit>> where TReactive : IReactive<bool>
        {
            internal CanExecuteGuard() { }
            public override Command<Unit, Unit> Invoke(TReactive canExecute, Command<Unit, Unit> cmd)
            {
                return MoNo.Command.guardBy<Unit, Unit>(canExecute, cmd);
            }
        }
        [Serializable]
        internal partial class CommandTransform : FSharpFunc<Command<Unit, Unit>, Command<Unit, Unit>>
        {
            internal CommandTransform() { }
            /// <summary>
            /// With no can-execute source the command is left as it is.
            /// </summary>
            public override Command<Unit, Unit> Invoke(Command<Unit, Unit> cmd)
            {
                return cmd;
            }
        }
        /// <summary>
        /// Same behaviour as CanExecuteGuard. Both closures are kept side by side, so a change to
        /// one should be mirrored in the other.
        /// </summary>
        [Serializable]
        internal class CanExecuteGuardAlt<TReactive> : OptimizedClosures.FSharpFunc<TReactive, Command<Unit, Unit>, Command<Unit, Unit>> where TReactive : IReactive<bool>
        {
            internal CanExecuteGuardAlt() { }
            public override Command<Unit, Unit> Invoke(TReactive canExecute, Command<Unit, Unit> cmd)
            {
                return MoNo.Command.guardBy<Unit, Unit>(canExecute, cmd);
            }
        }
        [Serializable]
        internal partial class CommandTransformAlt : FSharpFunc<Command<Unit, Unit>, Command<Unit, Unit>>
        {
            internal CommandTransformAlt() { }
            /// <summary>
            /// With no can-execute source the command is left as it is.
            /// </summary>
            public override Command<Unit, Unit> Invoke(Command<Unit, Unit> cmd)
            {
                return cmd;
            }
        }
    }
}
