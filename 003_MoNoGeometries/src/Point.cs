using Microsoft.FSharp.Core;

namespace MoNo
{
  /// <summary>
  /// Module of conversions between point types.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Point
  {
    /// <summary>
    /// The normal is dropped. Only the point survives.
    /// </summary>
    public static Point3f ofPointNormal3f(PointNormal3f pn)
    {
      return pn.Point;
    }
  }
}
