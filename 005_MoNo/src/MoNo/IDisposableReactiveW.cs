using System;
using Microsoft.FSharp.Core;
namespace MoNo
{
    /// <summary>
    /// Writable reactive value that owns subscriptions released by Dispose.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IDisposableReactiveW<a> : IReactiveW<a>, IDisposable
    {
    }
}
