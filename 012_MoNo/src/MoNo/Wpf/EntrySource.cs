/*
 * Builds an EntrySource whose object is the default value of a, with null, meaning no source, in
 * every other argument.
 */
namespace MoNo.Wpf {
  using Microsoft.FSharp.Core;
  using System.Windows;
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class EntrySource {
    public static EntrySource<a> empty<a>() {
      return new EntrySource<a>(default(a), null, null, null, null, null, null,
               null, null, null, null, null, null, null);
    }
  }
}
