using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MoNo.IO;

namespace MoNo.Geometries {
  [Serializable]
  public abstract class TriangleSoupSerializer<TPoint> : AbstractSerializer<Soup<Triangle<TPoint>>> where TPoint : struct,  IPoint3d {
    public override IEnumerable<object> GetDependencies(Soup<Triangle<TPoint>> target) {
      // Every corner is yielded as a dependency, so it is known to the session before the soup
      // itself is written.
      foreach (Triangle<TPoint> tri in target.Items) {
        yield return tri.Point1;
        yield return tri.Point2;
        yield return tri.Point3;
      }
    }
    public override void WriteTarget(BinaryWriter writer, Soup<Triangle<TPoint>> target, IWritingSession session) {
      // Only the session indices of the triangles go into the stream, one int per triangle, in
      // item order.
      SerializationExtensions.WriteMonoArray<int>(writer, target.Items.Select<Triangle<TPoint>, int>(delegate(Triangle<TPoint> item1) {
        return session.WriteObject<Triangle<TPoint>>(item1);
      }).ToArray<int>());
    }
    public override Soup<Triangle<TPoint>> ReadTarget(BinaryReader reader, IReadingSession session) {
      // Indices resolve through the session, so every referenced triangle must already be readable
      // there; the cast fails if an index points to another type.
      return new Soup<Triangle<TPoint>>(MoNo.ArrayModule.toImmutarray<Triangle<TPoint>>().Invoke(SerializationExtensions.ReadMonoArray<int>(reader).Select<int, Triangle<TPoint>>(delegate(int index) {
        return (Triangle<TPoint>) session.GetObject(index);
      }).ToArray<Triangle<TPoint>>()));
    }
  }
}
