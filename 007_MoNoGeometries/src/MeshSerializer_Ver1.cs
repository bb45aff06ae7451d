using System;
using System.Collections.Generic;
using System.IO;
using MoNo.IO;

namespace MoNo.Geometries {
  [Serializable]
  public abstract class MeshSerializer_Ver1<TVertex> : AbstractSerializer<Mesh<TVertex>> where TVertex : struct,  IPoint3d {
    internal readonly string guid;
    /// <summary>
    /// The vertex array and then the facet array are reported, each as one object, so meshes
    /// sharing an array have it written once.
    /// </summary>
    public override IEnumerable<object> GetDependencies(Mesh<TVertex> target) {
      return new Internal.Closures.MeshPartsSequence<TVertex>(target, 0, null);
    }
    public override void WriteTarget(BinaryWriter writer, Mesh<TVertex> target, IWritingSession session) {
      writer.Write(session.GetKey(target.Vertices));
      writer.Write(session.GetKey(target.Facets));
    }
    public override Mesh<TVertex> ReadTarget(BinaryReader reader, IReadingSession session) {
      Immutarray<TVertex> vertices = (Immutarray<TVertex>) session.GetObject(reader.ReadInt32());
      return new Mesh<TVertex>(vertices, (Immutarray<Facet>) session.GetObject(reader.ReadInt32()));
    }
  }
}
