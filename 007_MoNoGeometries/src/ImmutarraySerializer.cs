/*
 * Stores immutable arrays of plain values as one block each, with one concrete serializer for each
 * element type. An array has no dependencies, so the writing session gives it a key of its own.
 * Objects that share the array, such as meshes or clouds, then store only that key. Each subclass
 * only fixes the element type and the Guid that Reading uses to pick it again.
 */
using System;
using System.IO;
using MoNo.IO;

namespace MoNo.Geometries {
  /// <summary>
  /// Writes an array of plain values as one block (count, then the marshalled items), so a vertex
  /// or facet array shared by several meshes is stored once under its own key.
  /// </summary>
  [Serializable]
  public abstract class ImmutarraySerializer<T> : AbstractSerializer<Immutarray<T>> where T : struct {
    /// <summary>
    /// Writes the backing array; the struct constraint on T is what lets its items be written as
    /// raw marshalled bytes.
    /// </summary>
    public override void WriteTarget(BinaryWriter writer, Immutarray<T> target, IWritingSession session) {
      SerializationExtensions.WriteMonoArray<T>(writer, target.__RAW_ARRAY__);
    }
    public override Immutarray<T> ReadTarget(BinaryReader reader, IReadingSession session) {
      // The array read back is wrapped as the new Immutarray.
      return new Immutarray<T>(SerializationExtensions.ReadMonoArray<T>(reader));
    }
  }

  /// <summary>
  /// Exported as ISerializer, so a composition container can collect it together with the other
  /// serializers.
  /// </summary>
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Point3dImmutarraySerializer : ImmutarraySerializer<Point3d> {
    /// <summary>
    /// Each element type has its own Guid, because the file stores no type: the reader picks the
    /// element type through this value alone, with format version 0 from the base class.
    /// </summary>
    internal readonly Guid guid = new Guid("A629B701-BE9E-404D-B333-E00646A5B98A");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class Point3fImmutarraySerializer : ImmutarraySerializer<Point3f> {
    internal readonly Guid guid = new Guid("5F5CEEFE-2A36-4DFA-B59E-88B2C8CFB29D");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class ColoredPoint3fImmutarraySerializer : ImmutarraySerializer<ColoredPoint3f> {
    internal readonly Guid guid = new Guid("8654F208-55CF-4805-B508-210E683D3B52");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class ColoredPointNormal3fImmutarraySerializer : ImmutarraySerializer<ColoredPointNormal3f> {
    internal readonly Guid guid = new Guid("5FF3A6FE-EA3A-44B6-A8A9-105CFFB026E1");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class FacetImmutarraySerializer : ImmutarraySerializer<Facet> {
    internal readonly Guid guid = new Guid("21AF8E05-D30E-45CF-8980-964706242941");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class PointNormal3dImmutarraySerializer : ImmutarraySerializer<PointNormal3d> {
    internal readonly Guid guid = new Guid("A33B9734-7C1B-4377-B70B-E2546A961C38");

    public override Guid TargetGuid { get { return guid; } }
  }
  [System.ComponentModel.Composition.Export(typeof(ISerializer))]
  [Serializable]
  public class PointNormal3fImmutarraySerializer : ImmutarraySerializer<PointNormal3f> {
    internal readonly Guid guid = new Guid("1EB5AC9E-A2E8-4E15-96C5-F39BE8BEA0AC");

    public override Guid TargetGuid { get { return guid; } }
  }
}
