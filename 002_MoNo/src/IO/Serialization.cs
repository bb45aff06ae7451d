/*
 * Gives static entry points for saving and restoring objects through one shared
 * SerializerRegistry. The static constructor fills that registry once with the ISerializer exports
 * from the plugin container. Each method forwards to the registry. The progressive variants wrap
 * the call in a Progress object and pass the token's Notify down as the progress callback.
 */
using System;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace MoNo.IO {
	/// <summary>ファイルの入出力を扱います。</summary>
	///
	/// <remarks><para>
	/// オブジェクトの保存・復元を行なうには、<see cref="ISerializer"/> のインスタンスを
	/// プラグインに登録しておく必要があります。
	/// </para></remarks>
	public static class Serialization {
		private static readonly SerializerRegistry _registry;

		static Serialization() {
			_registry = new SerializerRegistry();
			// This runs on the class's first use. An exception here surfaces as
			// TypeInitializationException, and every later call to the class fails.
			foreach(var i in CoreUT.PluginContainer.GetExports<ISerializer>())
				_registry.RegisterSerializer(i.Value);
		}

		/// <summary>型がシリアル化可能かどうかを検査します。</summary>
		public static bool IsSerializable(Type type)
			{ return _registry.IsSerializable(type); }

		/// <summary>ファイルにオブジェクトを保存します。</summary>
		public static void WriteDocument(string filename, object target)
			{ _registry.WriteDocument(filename, target); }

		/// <summary>ストリームにオブジェクトを保存します。</summary>
		public static void WriteDocument(FileStream stream, object target)
			{ _registry.WriteDocument(stream, target); }

		/// <summary>経過報告付きでファイルにオブジェクトを保存します。</summary>
		public static Progress<Unit> WriteDocumentProgressive
			(string filename, object target)
		{
			// ByAction suits a write, which yields only Unit; the reads use ByFunc<object> to hand
			// back the restored object.
			return Progress.ByAction(
				token => _registry.WriteDocumentProgressive(
					filename, target, token.Notify));
		}

		/// <summary>経過報告付きでストリームにオブジェクトを保存します。</summary>
		public static Progress<Unit> WriteDocumentProgressive
			(FileStream stream, object target)
		{
			return Progress.ByAction(
				token => _registry.WriteDocumentProgressive(
					stream, target, token.Notify));
		}

		/// <summary>ファイルからオブジェクトを復元します。</summary>
		public static object ReadDocument(string filename)
			{ return _registry.ReadDocument(filename); }

		/// <summary>ストリームからオブジェクトを復元します。</summary>
		public static object ReadDocument(FileStream stream)
			{ return _registry.ReadDocument(stream); }

		/// <summary>経過報告付きでファイルからオブジェクトを復元します。</summary>
		public static Progress<object> ReadDocumentProgressive(string filename) {
			// The filename is captured by the lambda, so reading starts only when the Progress
			// object runs it.
			return Progress.ByFunc<object>(
				token => _registry.ReadDocumentProgressive(
					filename, token.Notify));
		}

		/// <summary>経過報告付きでストリームからオブジェクトを復元します。</summary>
		public static Progress<object> ReadDocumentProgressive(FileStream stream) {
			return Progress.ByFunc<object>(
				token => _registry.ReadDocumentProgressive(
					stream, token.Notify));
		}
	}
}
