/*
 * Holds a 3D texture id made by MGL.GenTexture3D. Bind enables GL_TEXTURE_3D and then binds the
 * id. Unbind undoes this in reverse order, binding 0 before disabling. DisposingAction deletes the
 * id.
 */
using System;

namespace MoNo.OpenGL.Impl
{
	/// <summary>
	/// OpenGL上で管理される三次元テクスチャを表します。
	/// </summary>
    internal class Texture3D : Contextual
    {
        private readonly uint _texid;


        public unsafe Texture3D(GLTextureType type, Size3i size, void* image) { _texid = MGL.GenTexture3D(type, size, image); }


        public void Bind() { GL.glEnable(GL.GL_TEXTURE_3D); GL.glBindTexture(GL.GL_TEXTURE_3D, _texid); }
        public void Unbind() { GL.glBindTexture(GL.GL_TEXTURE_3D, 0); GL.glDisable(GL.GL_TEXTURE_3D); }
		protected override Action DisposingAction { get { return () => MGL.DeleteTexture(_texid); } }
    }
}
