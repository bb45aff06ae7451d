/*
 * Fronts a pair of writing and reading engines that share the registered serializers. Each
 * serializer is added to both engines, and the document methods pass a file or stream plus a
 * progress callback to the matching engine. The filename overloads open the file and close it when
 * the call ends. The overloads without a callback pass one that ignores progress.
 */
using MoNo.IO.Sub;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace MoNo.IO
{
    public class SerializerRegistry
    {
        private readonly Writing _writing = new Writing();
        private readonly Reading _reading = new Reading();

        public SerializerRegistry()
        {
            // Arrays are always known: their serializer is internal, so no plug-in exports it.
            RegisterSerializer(new ArraySerializer());
        }

        /// <summary>
        /// Adding to both engines keeps the set of writable types and the set of readable types in
        /// step.
        /// </summary>
        public void RegisterSerializer(ISerializer ser)
        {
            _writing.RegisterSerializer(ser);
            _reading.RegisterSerializer(ser);
        }

        /// <summary>
        /// Answers from the writing side only.
        /// </summary>
        public bool IsSerializable(Type type)
        {
            return _writing.ContainsSerializer(type);
        }

        public void WriteDocument(string filename, object target)
        {
            // The discarding lambda lets the plain overloads share the progressive path.
            WriteDocumentProgressive(filename, target, _ => { });
        }

        public void WriteDocument(FileStream stream, object target)
        {
            WriteDocumentProgressive(stream, target, _ => { });
        }

        /// <summary>
        /// 進捗状況を提示しながら、target内に内蔵されるすべてのオブジェクトをfilenameの形にシリアライズする。
        /// </summary>
        /// <remarks>
        /// シリアライズの結果は再現される永続的共有構造のグラフとなる。
        /// </remarks>
        public void WriteDocumentProgressive(string filename, object target, Action<double> notifyProgress)
        {
            // FileMode.Create truncates an existing file before writing.
            using (var stream = File.Open(filename, FileMode.Create, FileAccess.Write))
            {
                WriteDocumentProgressive(stream, target, notifyProgress);
            }
        }

        /// <summary>
        /// 進捗状況を提示しながら、target内に内蔵されるすべてのオブジェクトをstreamの形にシリアライズする。
        /// </summary>
        /// <remarks>
        /// シリアライズの結果は再現される永続的共有構造のグラフとなる。
        /// </remarks>
        public void WriteDocumentProgressive(FileStream stream, object target, Action<double> notifyProgress)
        {
            _writing.WriteDocument(stream, target, notifyProgress);
        }

        public object ReadDocument(string filename)
        {
            return ReadDocumentProgressive(filename, _ => { });
        }

        public object ReadDocument(FileStream stream)
        {
            return ReadDocumentProgressive(stream, _ => { });
        }

        /// <summary>
        /// 進捗状況を提示しながら、filenameからオブジェクトをデシリアライズする。
        /// </summary>
        /// <remarks>
        /// シリアライズの結果は再現される永続的共有構造のグラフとなる。
        /// </remarks>
        public object ReadDocumentProgressive(string filename, Action<double> notifyProgress)
        {
            // The stream stays open until the read returns its result, and is then closed.
            using (var stream = File.OpenRead(filename))
            {
                return ReadDocumentProgressive(stream, notifyProgress);
            }
        }

        /// <summary>
        /// 進捗状況を提示しながら、streamからオブジェクトをデシリアライズする。
        /// </summary>
        /// <remarks>
        /// シリアライズの結果は再現される永続的共有構造のグラフとなる。
        /// </remarks>
        public object ReadDocumentProgressive(FileStream stream, Action<double> notifyProgress)
        {
            return _reading.ReadDocument(stream, notifyProgress);
        }
    }
}
