/*
 * Computation-expression builder for Either that runs the next step only on a Success and passes a
 * Failure's item on unchanged.
 */
namespace MoNo
{
    using System;
    using Microsoft.FSharp.Core;

    public static partial class Computations
    {
        /// <summary>
        /// Builder over Either: a Failure stops the computation with that failure.
        /// </summary>
        public class EitherBuilder
        {
            public Either<b, f> Bind<a, b, f>(Either<a, f> m, FSharpFunc<a, Either<b, f>> next)
            {
                var success = m as Either<a, f>.Success;
                if (success != null)
                    return next.Invoke(success.Item);
                // Any non-Success is cast to Failure; its item is rewrapped because the success
                // type changes from a to b.
                return Either<b, f>.NewFailure(((Either<a, f>.Failure)m).Item);
            }

            public Either<a, f> Return<a, f>(a x)
            {
                return Either<a, f>.NewSuccess(x);
            }
        }
    }
}
