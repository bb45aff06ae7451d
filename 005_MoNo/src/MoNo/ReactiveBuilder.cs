namespace MoNo
{
    using System;
    using Microsoft.FSharp.Core;

    public static partial class Computations
    {
        /// <summary>
        /// Builder over reactive values: the result is rebuilt whenever a bound source changes.
        /// </summary>
        public class ReactiveBuilder
        {
            public IReactive<b> Bind<a, b>(IReactive<a> m, FSharpFunc<a, IReactive<b>> f)
            {
                return Reactive.bind<a, IReactive<b>, b, IReactive<a>>(f, m);
            }

            public IReactive<a> Return<a>(a x)
            {
                return Reactive.ofValue(x);
            }
        }
    }
}
