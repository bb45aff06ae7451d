/*
 * Reads and writes value types as raw marshaled bytes through BinaryWriter and BinaryReader. Each
 * value is copied by Marshal into a pinned byte buffer of Marshal.SizeOf bytes, which is written
 * as it is, and reading reverses the copy. Arrays are stored as an Int32 count followed by the
 * packed elements. Nullables are stored as a one-byte presence flag, followed by the value when
 * present.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace MoNo.IO
{
    public static class SerializationExtensions
    {
        public static unsafe void WriteMonoData<T>(this BinaryWriter writer, T data) where T : struct
        {
            // The buffer uses the marshaled size, which can differ from the managed size. false
            // skips freeing old contents because the new buffer is zeroed.
            var raw = new byte[Marshal.SizeOf(typeof(T))];
            fixed (byte* ptr = raw)
            {
                Marshal.StructureToPtr(data, new IntPtr((void*)ptr), false);
            }
            writer.Write(raw);
        }

        /// <summary>
        /// Non-generic form for values whose type is known only at run time; a reference type is
        /// rejected with ArgumentException.
        /// </summary>
        public static unsafe void WriteMonoData(this BinaryWriter writer, object data)
        {
            if (!data.GetType().IsValueType)
            {
                throw new ArgumentException();
            }
            var raw = new byte[Marshal.SizeOf(data.GetType())];
            fixed (byte* ptr = raw)
            {
                Marshal.StructureToPtr(data, new IntPtr((void*)ptr), false);
            }
            writer.Write(raw);
        }

        public static T ReadMonoData<T>(this BinaryReader reader) where T : struct
        {
            return (T)reader.ReadMonoData(typeof(T));
        }

        public static unsafe object ReadMonoData(this BinaryReader reader, Type type)
        {
            if (!type.IsValueType)
            {
                throw new ArgumentException();
            }
            var size = Marshal.SizeOf(type);
            // ReadBytes returns a shorter array at the end of the stream, so a short read becomes
            // EndOfStreamException instead of a partial value.
            var raw = reader.ReadBytes(size);
            if (raw.Length < size)
            {
                throw new EndOfStreamException();
            }
            fixed (byte* ptr = raw)
            {
                return Marshal.PtrToStructure(new IntPtr((void*)ptr), type);
            }
        }

        public static unsafe void WriteMonoArray<T>(this BinaryWriter writer, T[] array) where T : struct
        {
            // A null array is written like an empty one, so it reads back as an empty array, not
            // null.
            if (array == null)
            {
                writer.Write((int)0);
                return;
            }
            var size = Marshal.SizeOf(typeof(T));
            var raw = new byte[size * array.Length];
            fixed (byte* ptr = raw)
            {
                for (var i = 0; i < array.Length; i++)
                {
                    Marshal.StructureToPtr(array[i], new IntPtr((void*)(ptr + i * size)), false);
                }
            }
            // Example: int[] { 7, 9 } writes count 2 followed by 8 bytes.
            writer.Write((int)array.Length);
            writer.Write(raw);
        }

        public static unsafe T[] ReadMonoArray<T>(this BinaryReader reader) where T : struct
        {
            var count = reader.ReadInt32();
            if (count == 0) return new T[] { };
            if (count < 0)
            {
                throw new InvalidFormatException();
            }
            var size = Marshal.SizeOf(typeof(T));
            // The byte length is computed as long so a large count cannot wrap. For example,
            // 16-byte elements with a count of 200,000,000 need 3.2 billion bytes and are
            // rejected.
            var length = (long)size * count;
            if (length > int.MaxValue)
            {
                throw new InvalidFormatException();
            }
            var stream = reader.BaseStream;
            // On a seekable stream the remaining length is checked before ReadBytes allocates the
            // buffer, so an oversized count fails early.
            if (stream.CanSeek && stream.Length - stream.Position < length)
            {
                throw new EndOfStreamException();
            }
            var raw = reader.ReadBytes((int)length);
            if (raw.Length < length)
            {
                throw new EndOfStreamException();
            }
            fixed (byte* ptr = raw)
            {
                var array = new T[count];
                for (var i = 0; i < count; i++)
                {
                    array[i] = (T)Marshal.PtrToStructure(new IntPtr((void*)(ptr + i * size)), typeof(T));
                }
                return array;
            }
        }

        public static void WriteMonoNullable<T>(this BinaryWriter writer, T? data) where T : struct
        {
            if (data.HasValue)
            {
                writer.Write((byte)1);
                writer.WriteMonoData(data.Value);
                return;
            }
            writer.Write((byte)0);
        }

        public static T? ReadMonoNullable<T>(this BinaryReader reader) where T : struct
        {
            // Any nonzero flag counts as present, though the writer emits only 1.
            if (reader.ReadByte() != 0)
            {
                return reader.ReadMonoData<T>();
            }
            return null;
        }
    }
}
