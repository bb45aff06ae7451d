/*
 * Stores a point cloud as a reference to its points array, not as the points themselves.
 * GetDependencies hands the array to the writing session, which writes it first under its own key.
 * WriteTarget then stores only that key, and ReadTarget looks the array up again by it. Each
 * concrete subclass fixes the point type and the Guid that its clouds are found by when read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MoNo.IO;

namespace MoNo.Geometries {
  /// <summary>
  /// Writes the key of the points array, as the mesh serializer writes its vertices, so a points
  /// array shared by several clouds is stored once.
  /// </summary>
  [Serializable]
  public abstract class CloudSerializer<TPoint> : AbstractSerializer<Cloud<TPoint>> where TPoint : struct, IPoint3d {
    /// <summary>
    /// Without this dependency the array would have no key yet when WriteTarget asks the session
    /// for it.
    /// </summary>
    public override IEnumerable<object> GetDependencies(Cloud<TPoint> target) {
      return new object[] { target.Points };
    }
    public override void WriteTarget(BinaryWriter writer, Cloud<TPoint> target, IWritingSession session) {
      writer.Write(session.GetKey(target.Points));
    }
    public override Cloud<TPoint> ReadTarget(BinaryReader reader, IReadingSession session) {
      // A key that names something other than an array of this point type fails at the cast.
      return new Cloud<TPoint>((Immutarray<TPoint>) session.GetObject(reader.ReadInt32()));
    }
  }

  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Point3dCloudSerializer : CloudSerializer<Point3d> {
    /// <summary>
    /// Reading finds this serializer by the Guid and format version stored with each object, so
    /// changing the value leaves files already written unreadable.
    /// </summary>
    internal readonly Guid guid = new Guid("3873EB2E-9407-4E0B-8110-B93CA20344B9");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Point3fCloudSerializer : CloudSerializer<Point3f> {
    internal readonly Guid guid = new Guid("63DD9136-EA11-4668-B874-738782E6CCF2");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class PointNormal3dCloudSerializer : CloudSerializer<PointNormal3d> {
    internal readonly Guid guid = new Guid("50FE6B69-EDE8-4831-83B4-71C2A4B0BAEC");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class PointNormal3fCloudSerializer : CloudSerializer<PointNormal3f> {
    internal readonly Guid guid = new Guid("58954E65-4776-466B-B462-07C48283AAA8");

    public override Guid TargetGuid { get { return guid; } }
  }
}
