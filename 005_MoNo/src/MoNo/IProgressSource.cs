/*
 * Read-only progress view with property-change notification that exposes a percentage, an
 * arbitrary state object and a busy flag.
 */
using System;
using System.ComponentModel;
using Microsoft.FSharp.Core;
namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IProgressSource : INotifyPropertyChanged
    {
        Int32 CurrentProgressPercentage { get; }
        Object CurrentProgressState { get; }
        Boolean IsBusy { get; }
    }
}
