/*
 * Read-only reference cell that exposes its current value through Val.
 */
using MoNo;
using Microsoft.FSharp.Core;
namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IRef<a>
    {
        a Val { get; }
    }
}
