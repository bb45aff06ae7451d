using System;
using MoNo.IO;

namespace MoNo.Geometries {
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class PolylineCodsys3dSerializer : PolylineSerializer<CodSys3d> {
    internal readonly Guid guid;

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class ColoredPointNormal3fMeshSerializer : MeshSerializer<ColoredPointNormal3f> {
    internal readonly Guid guid;

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(MoNo.IO.ISerializer))]
  [Serializable]
  public class ColoredPoint3fMeshSerializer : MeshSerializer<ColoredPoint3f> {
    internal readonly Guid guid;

    public override Guid TargetGuid { get { return guid; } }
  }
}
