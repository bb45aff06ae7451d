using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MoNo
{
    /// <summary>
    /// Reactive value that takes each value the source fires; it holds default(T) until the
    /// first one.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class Changeable<T> : Reactive<T>
    {
        internal IDisposable subscription;

        public Changeable(IObservable<T> source) : base(default(T))
        {
            this.subscription = ObservableModule.Subscribe(FSharpFunc<T, Unit>.FromConverter(x => { this.Val = x; return null; }), source);
        }
    }
}
