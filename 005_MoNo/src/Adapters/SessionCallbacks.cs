/*
 * F# function objects for session handling: one tests whether an optional session is present, and
 * the other two abort the session they receive and return unit, so they can be passed wherever F#
 * code expects such functions.
 */
namespace Adapters
{
    using Microsoft.FSharp.Core;
    using MoNo;

    internal static class SessionCallbacks
    {
        internal class SessionHasValueFilter : FSharpFunc<FSharpOption<ISession>, bool>
        {
            internal SessionHasValueFilter()
            {
            }

            public override bool Invoke(FSharpOption<ISession> option)
            {
                // F# represents None as null in .NET, so any non-null option means Some.
                return option != null;
            }
        }

        internal class SessionAbortAction : FSharpFunc<ISession, Unit>
        {
            internal SessionAbortAction()
            {
            }

            public override Unit Invoke(ISession session)
            {
                session.Abort();
                // Null is how F# unit is represented in .NET.
                return null;
            }
        }

        internal class SessionAbortHandler : FSharpFunc<ISession, Unit>
        {
            internal SessionAbortHandler()
            {
            }

            public override Unit Invoke(ISession session)
            {
                session.Abort();
                return null;
            }
        }
    }
}
