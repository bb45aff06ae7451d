using System;
using System.Collections.Generic;
using System.IO;

namespace MoNo.IO.Sub
{
    /// <summary>
    /// Reads what Writing wrote. Each object is read by the serializer registered under the Guid
    /// and format version stored with it; keys name the objects read before.
    /// </summary>
    class Reading : IReadingSession
    {
        private readonly Dictionary<Tuple<Guid, byte>, ISerializer> _serializers = new Dictionary<Tuple<Guid, byte>, ISerializer>();
        private List<object> _objects;

        public void RegisterSerializer(ISerializer ser)
        {
            _serializers[Tuple.Create(ser.TargetGuid, ser.FormatVersion)] = ser;
        }

        /// <summary>
        /// A stream without the signature, a negative count, or an object of an unknown serializer
        /// throws InvalidFormatException.
        /// </summary>
        public object ReadDocument(FileStream stream, Action<double> notifyProgress)
        {
            var reader = new BinaryReader(stream);
            var signature = reader.ReadBytes(16);
            if (signature.Length < 16 || new Guid(signature) != Writing.Signature)
            {
                throw new InvalidFormatException();
            }
            var count = reader.ReadInt32();
            if (count < 0)
            {
                throw new InvalidFormatException();
            }
            _objects = new List<object>();
            try
            {
                for (var i = 0; i < count; i++)
                {
                    var guid = reader.ReadMonoData<Guid>();
                    ISerializer ser;
                    if (!_serializers.TryGetValue(Tuple.Create(guid, reader.ReadByte()), out ser))
                    {
                        throw new InvalidFormatException();
                    }
                    _objects.Add(ser.Read(reader, this));
                    notifyProgress(1.0 / count);
                }
                return GetObject(reader.ReadInt32());
            }
            finally
            {
                _objects = null;
            }
        }

        #region IReadingSession member

        /// <summary>
        /// Key -1 is null; a key of no object read so far throws InvalidFormatException.
        /// </summary>
        public object GetObject(int key)
        {
            if (key == -1) return null;
            if (key < 0 || key >= _objects.Count)
            {
                throw new InvalidFormatException();
            }
            return _objects[key];
        }
        #endregion
    }
}
