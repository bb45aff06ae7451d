/*
 * Serializes a soup of triangles by reference: each triangle is stored separately in the session,
 * and the soup itself holds only their integer keys. On reading, each key is resolved back to its
 * triangle through the session, and the results are wrapped in an Immutarray inside a new Soup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MoNo.IO;

namespace MoNo.Geometries {
  [Serializable]
  public abstract class TriangleSoupSerializer<TPoint> : AbstractSerializer<Soup<Triangle<TPoint>>> where TPoint : struct,  IPoint3d {
    public override IEnumerable<object> GetDependencies(Soup<Triangle<TPoint>> target) {
      // Every triangle is yielded as a dependency, so it has its key in the session before the
      // soup itself is written.
      return new Internal.Closures.TriangleSoupSequence<TPoint>(target, null, 0, null);
    }
    public override void WriteTarget(BinaryWriter writer, Soup<Triangle<TPoint>> target, IWritingSession session) {
      // TriangleKeyFunc maps each item to its session key, and the keys are written as one int
      // array in item order, so a soup of 3 triangles writes 3 keys.
      SerializationExtensions.WriteMonoArray<int>(writer, target.Items.Select<Triangle<TPoint>, int>(new Internal.Closures.TriangleKeyFunc<TPoint>(session).Invoke).ToArray<int>());
    }
    public override Soup<Triangle<TPoint>> ReadTarget(BinaryReader reader, IReadingSession session) {
      return new Soup<Triangle<TPoint>>(MoNo.Collection.ArrayModule.toImmutarray<Triangle<TPoint>>().Invoke(SerializationExtensions.ReadMonoArray<int>(reader).Select<int, Triangle<TPoint>>(delegate(int index) {
        // The cast assumes that each key resolves to a triangle of this point type.
        return (Triangle<TPoint>) session.GetObject(index);
      }).ToArray<Triangle<TPoint>>()));
    }
  }

  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Triangle3dSoupSerializer : TriangleSoupSerializer<Point3d> {
    internal readonly Guid guid = new Guid("25D50CEF-4D4A-41EB-9396-BAFC8602FCAF");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Triangle3fSoupSerializer : TriangleSoupSerializer<Point3f> {
    internal readonly Guid guid = new Guid("33213234-30AC-4407-A4E5-375B9E16271E");

    public override Guid TargetGuid { get { return guid; } }
  }
}
