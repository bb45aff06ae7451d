using Microsoft.FSharp.Core;
namespace MoNo
{
    /// <summary>
    /// Reactive value that can also be written through Val.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IReactiveW<a> : IReactive<a>, IRefW<a>
    {
    }
}
