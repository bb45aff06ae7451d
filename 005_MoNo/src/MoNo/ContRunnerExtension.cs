/*
 * Runs a session continuation on an IContRunner, turning the runner's completion, error, cancel,
 * session start and session finish methods into F# callbacks for Cont.execute.
 */
using System;
using Microsoft.FSharp.Core;

namespace MoNo
{
    [AutoOpen]
    public static class ContRunnerExtension
    {
        #region ContRunner

        public static void RunContinuation<a>(this IContRunner self, Cont<a, Unit> cont, [OptionalArgument] FSharpOption<bool> repeat)
            where a : ISession
        {
            // An omitted repeat becomes false, and each callback returns null, which is F# unit.
            Cont.execute(
                Operators.DefaultArg(repeat, false),

                FSharpFunc<Unit, Unit>.FromConverter(_ => { self.OnCompleted(); return null; }),
                FSharpFunc<Exception, Unit>.FromConverter(ex => { self.OnException(ex); return null; }),
                FSharpFunc<Unit, Unit>.FromConverter(_ => { self.OnCanceled(); return null; }),

                FSharpFunc<a, Unit>.FromConverter(sess => { self.OnSessionStart(sess); return null; }),
                FSharpFunc<a, Unit>.FromConverter(sess => { self.OnSessionFinish(sess); return null; }),

                cont);
        }
        #endregion
    }
}
