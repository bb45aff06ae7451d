using System;
using Microsoft.FSharp.Core;

namespace MoNo.Geometries
{
  /// <summary>
  /// Module of the consistency check the half edge tests rest on.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Test
  {
    /// <summary>
    /// Throws when the condition does not hold, so a broken link stops the test at once.
    /// </summary>
    public static void check(bool condition)
    {
      if (!condition)
      {
        throw new Exception("Test.check failed");
      }
    }
  }
}
