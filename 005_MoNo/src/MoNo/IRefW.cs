/*
 * Writable reference cell that redeclares Val with a setter over IRef.
 */
using MoNo;
using Microsoft.FSharp.Core;
namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IRefW<a> : IRef<a>
    {
        new a Val { get; set; }
    }
}
