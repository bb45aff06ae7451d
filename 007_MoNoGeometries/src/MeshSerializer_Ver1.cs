using System;
using System.Collections.Generic;
using MoNo.IO;

namespace MoNo.Geometries {
  [Serializable]
  public abstract class MeshSerializer_Ver1<TVertex> : AbstractSerializer<Mesh<TVertex>> where TVertex : struct,  IPoint3d {
    internal readonly string guid;
    /// <summary>
    /// Vertices are reported one by one, in the order they appear in the mesh.
    /// </summary>
    public override IEnumerable<object> GetDependencies(Mesh<TVertex> target) {
      foreach (TVertex vertex in target.Vertices) {
        yield return vertex;
      }
    }
  }
}
