namespace MoNo
{
    using System;
    using Microsoft.FSharp.Core;

    public static partial class Computations
    {
        /// <summary>
        /// Builder over options: a None stops the computation with None.
        /// </summary>
        public class MaybeBuilder
        {
            public FSharpOption<b> Bind<a, b>(FSharpOption<a> m, FSharpFunc<a, FSharpOption<b>> f)
            {
                return OptionModule.Bind(f, m);
            }

            public FSharpOption<a> Return<a>(a x)
            {
                return FSharpOption<a>.Some(x);
            }
        }
    }
}
