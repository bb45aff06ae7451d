/*
 * Per-type serializer contract: it names its type by Type and Guid, carries a one-byte format
 * version, lists dependent objects, and writes or reads binary data with a session for object
 * keys.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace MoNo.IO
{
    public interface ISerializer
    {
        System.Type TargetType { get; }
        System.Guid TargetGuid { get; }
        Byte FormatVersion { get; }
        IEnumerable<object> GetDependencies(object target);
        void Write(BinaryWriter writer, object target, IWritingSession session);
        object Read(BinaryReader reader, IReadingSession session);
    }
}
