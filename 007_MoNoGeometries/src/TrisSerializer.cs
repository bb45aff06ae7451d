/*
 * Serializes a soup by reference to its item array. The array is reported as a dependency, and the
 * soup writes only the array's key. On reading, that key is looked up in the session, and the soup
 * is rebuilt around the array that lookup returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MoNo.IO;

namespace MoNo.Geometries {
  [Serializable]
  public abstract class TrisSerializer<tri> : AbstractSerializer<Soup<tri>> where tri : IBoundary3d {
    internal readonly string guid;
    /// <summary>
    /// The item array is reported as one object, so the session writes it once, separately from
    /// the soup.
    /// </summary>
    public override IEnumerable<object> GetDependencies(Soup<tri> target) {
      return new Internal.Closures.SoupItemsSequence<tri>(target, 0, null);
    }
    public override void WriteTarget(BinaryWriter writer, Soup<tri> target, IWritingSession session) {
      // The soup writes a single Int32 key, and ReadTarget reads exactly one Int32 back.
      writer.Write(session.GetKey(target.Items));
    }
    public override Soup<tri> ReadTarget(BinaryReader reader, IReadingSession session) {
      return new Soup<tri>((Immutarray<tri>) session.GetObject(reader.ReadInt32()));
    }
  }

  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class TriangleNormal3dSoupSerializer : TrisSerializer<Triangle<PointNormal3d>> {
    internal readonly Guid guid = new Guid("17D86911-0805-424F-8111-0A30DAEB6C5A");

    public override Guid TargetGuid { get { return guid; } }
  }
}
