/*
 * Concrete serializers, each exported to MEF under the ISerializer contract, that fix a generic
 * serializer to one element type and give it a constant GUID returned by TargetGuid. One class
 * binds the polyline serializer to coordinate systems. The rest bind the version-1 mesh serializer
 * to point types, so their output holds only the session keys of a mesh's vertex array and facet
 * array.
 */
using System;
using MoNo.IO;

namespace MoNo.Geometries {
  /// <summary>
  /// The Export attribute is what lets a MEF container find this class as an ISerializer; a
  /// subclass without it is not discovered through that contract.
  /// </summary>
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class PolylineCodsys3dSerializer : PolylineSerializer<CodSys3d> {
    internal readonly Guid guid = new Guid("8DCFA1E5-BFDD-45EF-BD7C-5072B288937E");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class ColoredPointNormal3fMeshSerializer : MeshSerializer_Ver1<ColoredPointNormal3f> {
    /// <summary>
    /// Each class carries its own literal GUID in a readonly field, so TargetGuid returns the same
    /// value on every instance of that class.
    /// </summary>
    internal readonly Guid guid = new Guid("9D6F2EAA-9144-4C19-89C2-E6A17B477068");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class ColoredPoint3fMeshSerializer : MeshSerializer_Ver1<ColoredPoint3f> {
    internal readonly Guid guid = new Guid("34386D5F-9E94-418C-B61C-AE1D22E96F32");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class Point3dMeshSerializer : MeshSerializer_Ver1<Point3d> {
    internal readonly Guid guid = new Guid("5B06A067-E043-45BA-BDF8-364DDC1DAD11");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class Point3fMeshSerializer : MeshSerializer_Ver1<Point3f> {
    internal readonly Guid guid = new Guid("795A0629-4AC4-409E-8844-C3DDF0F8BE8F");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class PointNormal3dMeshSerializer : MeshSerializer_Ver1<PointNormal3d> {
    internal readonly Guid guid = new Guid("ACCE80F9-9175-4944-80E1-FA659E9EDA66");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class PointNormal3fMeshSerializer : MeshSerializer_Ver1<PointNormal3f> {
    internal readonly Guid guid = new Guid("7DAFDC3B-78A1-4373-BCFB-3C08AA0E3F50");

    public override Guid TargetGuid { get { return guid; } }
  }
}
