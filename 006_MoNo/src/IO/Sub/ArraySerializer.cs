/*
 * Serializes any array as the session keys of its elements, written with WriteMonoArray as Int32
 * values. Reading maps each key back to its object through the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MoNo.IO.Sub
{
    class ArraySerializer : ISerializer
    {
        #region ISerializer member

        public Type TargetType
        {
            get { return typeof(Array); }
        }

        public Guid TargetGuid
        {
            get { return new Guid("9486846D-7156-4094-8705-5FC48442A9B7"); }
        }

        public byte FormatVersion
        {
            get { return 0; }
        }

        public IEnumerable<object> GetDependencies(object target)
        {
            // Every array reports its elements, boxed when the element type is a value type.
            var array = target as Array;
            return array == null ? Enumerable.Empty<object>() : array.Cast<object>();
        }

        public void Write(System.IO.BinaryWriter writer, object target, IWritingSession session)
        {
            // A target that is not an array is written as an empty key list.
            var array = target as Array;
            writer.WriteMonoArray(
                Array.ConvertAll(array == null ? new object[0] : array.Cast<object>().ToArray(), item => session.GetKey(item)));
        }

        public object Read(System.IO.BinaryReader reader, IReadingSession session)
        {
            // The result is always object[], whatever the element type of the written array.
            return Array.ConvertAll(reader.ReadMonoArray<int>(), key => session.GetObject(key));
        }
        #endregion
    }
}
