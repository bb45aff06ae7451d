using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MoNo.IO
{
    /// <summary>
    /// Typed base of the serializers. Left as they are, a target has no dependencies, format
    /// version 0, and is stored as its marshalled bytes, which only value types allow.
    /// </summary>
    public abstract class AbstractSerializer<T> : ISerializer
    {
        public Type TargetType
        {
            get { return typeof(T); }
        }

        public abstract Guid TargetGuid { get; }

        public virtual byte FormatVersion
        {
            get { return 0; }
        }

        public virtual IEnumerable<object> GetDependencies(T target)
        {
            return Enumerable.Empty<object>();
        }

        public virtual void WriteTarget(BinaryWriter writer, T target, IWritingSession session)
        {
            writer.WriteMonoData((object)target);
        }

        public virtual T ReadTarget(BinaryReader reader, IReadingSession session)
        {
            return (T)reader.ReadMonoData(typeof(T));
        }

        #region ISerializer member

        IEnumerable<object> ISerializer.GetDependencies(object target)
        {
            return GetDependencies((T)target);
        }

        void ISerializer.Write(BinaryWriter writer, object target, IWritingSession session)
        {
            WriteTarget(writer, (T)target, session);
        }

        object ISerializer.Read(BinaryReader reader, IReadingSession session)
        {
            return ReadTarget(reader, session);
        }
        #endregion
    }
}
