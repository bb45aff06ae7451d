/*
 * Exposes shared computation-expression builders and defines the builder for progress-reporting
 * computations. A Progress value wraps a function of an IProgressToken; Bind either runs an inner
 * progress computation under a weight or notifies a weight directly, then passes the same token on
 * to the rest of the computation, and Return ignores the token. Nothing runs until the wrapped
 * function is invoked with a token.
 */
namespace MoNo
{
    using System;
    using Microsoft.FSharp.Core;

    [AutoOpen]
    public static partial class Computations
    {
        /// <summary>
        /// Every builder property returns one shared instance created once in Startup.Computations, so
        /// callers never get a fresh builder.
        /// </summary>
        public static MaybeBuilder maybe
        {
            get { return Startup.Computations.Maybe; }
        }

        public static ReactiveOptionBuilder maybeR
        {
            get { return Startup.Computations.MaybeR; }
        }

        public static EitherBuilder either
        {
            get { return Startup.Computations.Either; }
        }

        public static ReactiveBuilder reactive
        {
            get { return Startup.Computations.Reactive; }
        }

        public static ProgressBuilder progress
        {
            get { return Startup.Computations.Progress; }
        }

        public static Cont.Builder cont
        {
            get { return Startup.Computations.ContBuilder; }
        }

        #region [ProgressBuilder]

        public class ProgressBuilder
        {
            /// <summary>
            /// Runs p through Progress.Run with the token and weight, feeds its result to f, then
            /// runs the returned computation with the same token, so the whole chain reports to one
            /// token.
            /// </summary>
            public Progress<d> Bind<c, d>(Tuple<double, Progress<c>> _arg1, FSharpFunc<c, Progress<d>> f)
            {
                double weight = _arg1.Item1;
                Progress<c> p = _arg1.Item2;
                return new Progress<d>(FSharpFunc<IProgressToken, d>.FromConverter(token =>
                {
                    Progress<d> next = f.Invoke(Progress.Run(token, weight, p));
                    return next.computation.Invoke(token);
                }));
            }

            public Progress<b> Bind<b>(double weight, FSharpFunc<Unit, Progress<b>> f)
            {
                return new Progress<b>(FSharpFunc<IProgressToken, b>.FromConverter(token =>
                {
                    // The weight is reported before f is called, so progress advances even if the
                    // rest of the computation does nothing.
                    token.Notify(weight);
                    // Null stands for F# unit.
                    Progress<b> next = f.Invoke(null);
                    return next.computation.Invoke(token);
                }));
            }

            public Progress<a> Return<a>(a x)
            {
                return new Progress<a>(new ProgressReturnClosure<a>(x));
            }
        }

        internal partial class ProgressReturnClosure<a> : FSharpFunc<IProgressToken, a>
        {
            public a Value;

            internal ProgressReturnClosure(a x)
            {
                this.Value = x;
            }

            public override a Invoke(IProgressToken token)
            {
                // The token is ignored, so Return reports no progress.
                return this.Value;
            }
        }

        #endregion
    }
}

namespace MoNo.Startup
{
    /// <summary>
    /// These are static readonly fields, so all of them are set by the type initializer before any
    /// one is first read.
    /// </summary>
    internal static class Computations
    {
        internal static readonly MoNo.Computations.MaybeBuilder Maybe = new MoNo.Computations.MaybeBuilder();
        internal static readonly MoNo.Computations.ReactiveOptionBuilder MaybeR = new MoNo.Computations.ReactiveOptionBuilder();
        internal static readonly MoNo.Computations.EitherBuilder Either = new MoNo.Computations.EitherBuilder();
        internal static readonly MoNo.Computations.ReactiveBuilder Reactive = new MoNo.Computations.ReactiveBuilder();
        internal static readonly MoNo.Computations.ProgressBuilder Progress = new MoNo.Computations.ProgressBuilder();
        internal static readonly MoNo.Cont.Builder ContBuilder = new MoNo.Cont.Builder();
    }
}
