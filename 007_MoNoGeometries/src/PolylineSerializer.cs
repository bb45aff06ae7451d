using System;
using System.IO;
using MoNo.IO;

namespace MoNo.Geometries {
  /// <summary>
  /// Writes the loop flag, then the points as one block of marshalled values.
  /// </summary>
  [Serializable]
  public abstract class PolylineSerializer<TPoint> : AbstractSerializer<Polyline<TPoint>> where TPoint : struct, IPoint3d {
    public override void WriteTarget(BinaryWriter writer, Polyline<TPoint> target, IWritingSession session) {
      writer.Write(target.IsLoop);
      SerializationExtensions.WriteMonoArray<TPoint>(writer, target.Points.__RAW_ARRAY__);
    }
    public override Polyline<TPoint> ReadTarget(BinaryReader reader, IReadingSession session) {
      bool isLoop = reader.ReadBoolean();
      return new Polyline<TPoint>(isLoop, SerializationExtensions.ReadMonoArray<TPoint>(reader));
    }
  }
}
