/*
 * A context-bound 3D texture whose CreateCurrent makes a Texture3D from the type, the size and the
 * image pointer a subclass supplies. Bind returns a scope that binds on creation and unbinds on
 * Dispose. When Current is not a Texture3D, both steps are skipped.
 */
using System;

namespace MoNo.OpenGL.Impl
{
	internal abstract class Texture3DObject : GLObject, MGL.ITexture3DObject
	{
		protected Texture3DObject(GLTextureType type, Size3i size) { TextureType = type; Size = size; }
		protected override unsafe MGL.IContextual CreateCurrent() { return new Texture3D(TextureType, Size, ImagePtr); }


		public GLTextureType TextureType { get; private set; }
		public Size3i Size { get; private set; }
        public abstract unsafe void* ImagePtr { get; }


		public IDisposable Bind() { return new BindZone(Current as Texture3D); }


		private class BindZone : IDisposable
		{
			private readonly Texture3D _tex;


			public BindZone(Texture3D tex) { _tex = tex; if (_tex != null) { _tex.Bind(); } }
			public void Dispose() { if (_tex != null) { _tex.Unbind(); } }
		}
	}
}
