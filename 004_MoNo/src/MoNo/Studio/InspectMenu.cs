using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MoNo.Studio
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class InspectMenu
    {
        /// <summary>
        /// The children of an inspect menu: what its factory makes for the target, made anew on
        /// each call.
        /// </summary>
        public static IEnumerable<MenuItem> collect(FSharpFunc<object, FSharpList<MenuItem>> factory, object target)
        {
            return factory.Invoke(target);
        }
    }
}
