/*
 * Binary serializers for triangles and for arrays of triangles, with each concrete class exported
 * to MEF as an ISerializer and given a fixed GUID. A single triangle is written inline as its
 * three points in order. An Immutarray of triangles is written from its raw backing array through
 * Serialization.WriteTriangles and read back with ReadTriangles. None of these methods calls the
 * session, so points are stored by value and not as keys to other stored objects.
 */
using System;
using MoNo.IO;
using System.IO;

namespace MoNo.Geometries {
  [Serializable]
  public abstract class TriangleSerializer<TPoint> : AbstractSerializer<Triangle<TPoint>> where TPoint : struct,  IPoint3d {
    public override void WriteTarget(BinaryWriter writer, Triangle<TPoint> target, IWritingSession session) {
      // The points go out in the order Point1, Point2, Point3, each boxed for WriteMonoData; the
      // read done by Serialization.ca in ReadTarget has to match this order.
      SerializationExtensions.WriteMonoData(writer, (object) target.Point1);
      SerializationExtensions.WriteMonoData(writer, (object) target.Point2);
      SerializationExtensions.WriteMonoData(writer, (object) target.Point3);
    }
    public override Triangle<TPoint> ReadTarget(BinaryReader reader, IReadingSession session) {
      // The session is not used on read, matching the write side, which stores no keys.
      return Serialization.ca<TPoint>(reader, 0);
    }
  }

  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Triangle3dSerializer : TriangleSerializer<Point3d> {
    internal readonly Guid guid = new Guid("C48E0144-13BD-45DB-86DE-545D9F8B8BFD");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Triangle3fSerializer : TriangleSerializer<Point3f> {
    internal readonly Guid guid = new Guid("7098EF2A-AE24-4196-B8ED-8574C983B6BA");

    public override Guid TargetGuid { get { return guid; } }
  }

  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Triangle3dImmutarraySerializer : AbstractSerializer<Immutarray<Triangle<Point3d>>> {
    
    internal readonly Guid guid = new Guid("4AACC9A1-8184-4B4A-AD23-D4141EBAE059");

    public override Guid TargetGuid { get { return guid; } }

    public override void WriteTarget(BinaryWriter writer, Immutarray<Triangle<Point3d>> target, IWritingSession session) {
      // The raw array behind the Immutarray is passed to WriteTriangles directly, so all the
      // triangles are written in one call.
      Serialization.WriteTriangles<Point3d>(writer, target.__RAW_ARRAY__);
    }
    public override Immutarray<Triangle<Point3d>> ReadTarget(BinaryReader reader, IReadingSession session) {
      // The array returned by ReadTriangles is wrapped in a new Immutarray.
      return new Immutarray<Triangle<Point3d>>(Serialization.ReadTriangles<Point3d>(reader));
    }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Triangle3fImmutarraySerializer : AbstractSerializer<Immutarray<Triangle<Point3f>>> {
    internal readonly Guid guid = new Guid("A8CD4DEA-8B06-43CE-A755-CA737EC16908");

    public override Guid TargetGuid { get { return guid; } }

    public override void WriteTarget(BinaryWriter writer, Immutarray<Triangle<Point3f>> target, IWritingSession session) {
      Serialization.WriteTriangles<Point3f>(writer, target.__RAW_ARRAY__);
    }
    public override Immutarray<Triangle<Point3f>> ReadTarget(BinaryReader reader, IReadingSession session) {
      return new Immutarray<Triangle<Point3f>>(Serialization.ReadTriangles<Point3f>(reader));
    }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class TriangleNormal3dImmutarraySerializer : AbstractSerializer<Immutarray<Triangle<PointNormal3d>>> {
    
    internal readonly Guid guid = new Guid("C771CD09-19E2-41D4-A3A7-AAE3AB1ABB41");

    public override Guid TargetGuid { get { return guid; } }

    /// <summary>
    /// The PointNormal3d variant follows the same raw-array pattern, so each vertex's normal is
    /// written along with its position.
    /// </summary>
    public override void WriteTarget(BinaryWriter writer, Immutarray<Triangle<PointNormal3d>> target, IWritingSession session) {
      Serialization.WriteTriangles<PointNormal3d>(writer, target.__RAW_ARRAY__);
    }
    public override Immutarray<Triangle<PointNormal3d>> ReadTarget(BinaryReader reader, IReadingSession session) {
      return new Immutarray<Triangle<PointNormal3d>>(Serialization.ReadTriangles<PointNormal3d>(reader));
    }
  }
}
