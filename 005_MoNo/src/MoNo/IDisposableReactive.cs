using System;
using Microsoft.FSharp.Core;
namespace MoNo
{
    /// <summary>
    /// Reactive value that owns subscriptions or values released by Dispose.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IDisposableReactive<a> : IReactive<a>, IDisposable
    {
    }
}
