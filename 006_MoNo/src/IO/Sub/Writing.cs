using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace MoNo.IO.Sub
{
    /// <summary>
    /// Writes a document: the signature, the count of objects, each object once after its
    /// dependencies as serializer Guid, format version and the serializer's data, then the key of
    /// the root. Keys are the positions of the objects in the file; null has key -1.
    /// </summary>
    class Writing : IWritingSession
    {
        internal static readonly Guid Signature = new Guid("3C1D2F7E-8A4B-4E52-9B61-0D7F5A2C9E43");

        private readonly Dictionary<Type, ISerializer> _serializers = new Dictionary<Type, ISerializer>();
        private Dictionary<object, int> _keys;

        /// <summary>
        /// Of two serializers for one type, the one with the higher format version writes.
        /// </summary>
        public void RegisterSerializer(ISerializer ser)
        {
            ISerializer old;
            if (!_serializers.TryGetValue(ser.TargetType, out old) || old.FormatVersion < ser.FormatVersion)
            {
                _serializers[ser.TargetType] = ser;
            }
        }

        public bool ContainsSerializer(Type type)
        {
            return FindSerializer(type) != null;
        }

        /// <summary>
        /// The type itself is tried first, then its base types and interfaces.
        /// </summary>
        private ISerializer FindSerializer(Type type)
        {
            return type.SortInheritanceDAG().Select(t => _serializers.GetOrNull(t)).FirstOrDefault(s => s != null);
        }

        public void WriteDocument(FileStream stream, object target, Action<double> notifyProgress)
        {
            var order = new List<object>();
            Collect(target, new HashSet<object>(new KeyComparer()), order);
            var writer = new BinaryWriter(stream);
            _keys = new Dictionary<object, int>(new KeyComparer());
            try
            {
                writer.WriteMonoData(Signature);
                writer.Write(order.Count);
                for (var i = 0; i < order.Count; i++)
                {
                    var ser = FindSerializer(order[i].GetType());
                    writer.WriteMonoData(ser.TargetGuid);
                    writer.Write(ser.FormatVersion);
                    ser.Write(writer, order[i], this);
                    _keys.Add(order[i], i);
                    // One equal step an object: the callback adds steps, as IProgressToken.Notify does.
                    notifyProgress(1.0 / order.Count);
                }
                writer.Write(GetKey(target));
                writer.Flush();
            }
            finally
            {
                _keys = null;
            }
        }

        /// <summary>
        /// Depth first, so every dependency comes before the object that names it.
        /// </summary>
        private void Collect(object obj, HashSet<object> visit, List<object> order)
        {
            if (obj == null || !visit.Add(obj)) return;
            var ser = FindSerializer(obj.GetType());
            if (ser == null)
            {
                throw new NotSupportedException("No serializer for " + obj.GetType());
            }
            foreach (var dep in ser.GetDependencies(obj))
            {
                Collect(dep, visit, order);
            }
            order.Add(obj);
        }

        #region IWritingSession member

        /// <summary>
        /// Only objects already written have a key; asking for another throws KeyNotFoundException.
        /// </summary>
        public int GetKey(object obj)
        {
            return obj == null ? -1 : _keys[obj];
        }
        #endregion

        /// <summary>
        /// A reference is the same object only as that very instance; values are the same when
        /// equal, so a boxed value gets the key of an equal one written before.
        /// </summary>
        private class KeyComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return x is ValueType ? x.Equals(y) : ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return obj is ValueType ? obj.GetHashCode() : RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
