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
        }
    }
}
