/*
 * Continuation receiver: OnContinue may yield an optional result, while OnCancel and OnError take
 * the other outcomes.
 */
using MoNo;
using Microsoft.FSharp.Core;
using System;
namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface ISuccessor<r, a>
    {
        FSharpOption<r> OnContinue(a x);
        void OnCancel();
        void OnError(Exception e);
    }
}
