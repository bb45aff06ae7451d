using System;
using System.ComponentModel;
using Microsoft.FSharp.Core;
namespace MoNo
{
    /// <summary>
    /// Read-only value that can be observed: as a stream of values and through PropertyChanged
    /// for its "Val" property.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IReactive<a> : IRef<a>, IObservable<a>, INotifyPropertyChanged
    {
    }
}
