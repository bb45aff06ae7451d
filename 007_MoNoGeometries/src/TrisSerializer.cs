using System;
using System.Collections.Generic;
using MoNo.IO;

namespace MoNo.Geometries {
  [Serializable]
  public abstract class TrisSerializer<tri> : AbstractSerializer<Soup<tri>> where tri : IBoundary3d {
    internal readonly string guid;
    /// <summary>
    /// Each item is reported so the session can handle it separately from the soup.
    /// </summary>
    public override IEnumerable<object> GetDependencies(Soup<tri> target) {
      foreach (tri x in target.Items) {
        yield return x;
      }
    }
  }
}
