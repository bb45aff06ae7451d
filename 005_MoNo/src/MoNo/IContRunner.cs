/*
 * Contract for a runner that exposes async and progress runners and receives completion,
 * cancellation, exception and session start/finish callbacks.
 */
using MoNo;
using Microsoft.FSharp.Core;
using System;
namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IContRunner
    {
        AsyncRunner AsyncRunner { get; }
        ProgressRunner ProgressRunner { get; }
        void OnCompleted();
        void OnCanceled();
        void OnException(Exception value);
        void OnSessionStart(ISession sess);
        void OnSessionFinish(ISession sess);
    }
}
