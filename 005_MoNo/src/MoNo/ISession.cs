/*
 * Handle to a session whose single operation is Abort.
 */
using MoNo;
using Microsoft.FSharp.Core;
namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface ISession
    {
        void Abort();
    }
}
