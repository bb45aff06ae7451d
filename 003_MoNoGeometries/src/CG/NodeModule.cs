using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace MoNo.Geometries.CG
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class NodeModule
  {
    /// <summary>
    /// f gets the memoized function itself for its recursive calls, so each key is worked out once
    /// per returned function, however often it is reached.
    /// </summary>
    public static FSharpFunc<a, b> memoizeRec<a, b>(FSharpFunc<FSharpFunc<a, b>, FSharpFunc<a, b>> f)
    {
      var memo = new Dictionary<a, b>();
      FSharpFunc<a, b> rec = null;
      rec = FSharpFunc<a, b>.FromConverter(x =>
      {
        b y;
        if (!memo.TryGetValue(x, out y))
        {
          y = FSharpFunc<FSharpFunc<a, b>, a>.InvokeFast(f, rec, x);
          memo[x] = y;
        }
        return y;
      });
      return rec;
    }
  }
}
