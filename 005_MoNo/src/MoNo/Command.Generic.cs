using System;
using Microsoft.FSharp.Core;

namespace MoNo
{
    /// <summary>
    /// A command: the reactive condition under which it can run, and the function that turns its
    /// argument into the workflow it runs.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class Command<a, b>
    {
        internal IReactive<bool> canExecuteSource;
        internal FSharpFunc<a, Cont<ISession, b>> executeFunc;

        public Command(IReactive<bool> canExecuteSource, FSharpFunc<a, Cont<ISession, b>> executeFunc)
        {
            this.canExecuteSource = canExecuteSource;
            this.executeFunc = executeFunc;
        }

        public IReactive<bool> CanExecute
        {
            get { return this.canExecuteSource; }
        }

        public FSharpFunc<a, Cont<ISession, b>> Execute
        {
            get { return this.executeFunc; }
        }
    }
}
