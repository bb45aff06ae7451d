/*
 * Generic serializer base for struct values that reports its target GUID from an internal field.
 */
using System;
using MoNo.IO;

namespace MoNo.Geometries {
  [Serializable]
  public class ForData<T> : AbstractSerializer<T> where T : struct  {
    internal readonly Guid guid;

    public override Guid TargetGuid { get { return guid; } }
  }
}
