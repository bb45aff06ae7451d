namespace MoNo
{
    using System;
    using Microsoft.FSharp.Core;

    public static partial class Computations
    {
        /// <summary>
        /// Builder over reactive options: the result follows its sources and is None while one
        /// of them is None.
        /// </summary>
        public class ReactiveOptionBuilder
        {
            public IReactive<FSharpOption<b>> Bind<a, b>(IReactive<FSharpOption<a>> m, FSharpFunc<a, IReactive<FSharpOption<b>>> f)
            {
                return ReactiveOption.bind(f, m);
            }

            public IReactive<FSharpOption<a>> Return<a>(a x)
            {
                return Reactive.ofValue(FSharpOption<a>.Some(x));
            }
        }
    }
}
