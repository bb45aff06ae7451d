using System;
using MoNo.IO;
using System.IO;

namespace MoNo.Geometries {
  [Serializable]
  public abstract class TriangleSerializer<TPoint> : AbstractSerializer<Triangle<TPoint>> where TPoint : struct,  IPoint3d {
    /// <summary>
    /// The three corners are written inline in order Point1, Point2, Point3; reading must use the
    /// same order.
    /// </summary>
    public override void WriteTarget(BinaryWriter writer, Triangle<TPoint> target, IWritingSession session) {
      SerializationExtensions.WriteMonoData(writer, (object) target.Point1);
      SerializationExtensions.WriteMonoData(writer, (object) target.Point2);
      SerializationExtensions.WriteMonoData(writer, (object) target.Point3);
    }
  }

  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Triangle3dImmutarraySerializer : AbstractSerializer<Immutarray<Triangle<Point3d>>> {
    
    internal readonly Guid guid;

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Triangle3fImmutarraySerializer : AbstractSerializer<Immutarray<Triangle<Point3f>>> {
    internal readonly Guid guid;

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class TriangleNormal3dImmutarraySerializer : AbstractSerializer<Immutarray<Triangle<PointNormal3d>>> {
    
    internal readonly Guid guid;

    public override Guid TargetGuid { get { return guid; } }
  }
}
