/*
 * Wraps one texture name together with its target, and Create gets a fresh name from
 * glGenTextures. Each Bind returns a TextureBinding scope. The overloads without an enabled
 * argument turn it off while MGL.IsColorMapSelectionMode is set, which makes the binding do
 * nothing. DisposingAction deletes the texture through MGL.
 */
using System;

namespace MoNo.OpenGL.Impl
{
	internal class Texture : Contextual, MGL.ITexture
    {
        public unsafe static Texture Create(GLTextureTarget target) { uint tex = 0; GL.glGenTextures(1, &tex); return new Texture(target, tex); }


        public GLTextureTarget Target { get; private set; }
        public uint Handle { get; private set; }


        public Texture(GLTextureTarget target, uint handle) { Target = target; Handle = handle; }


        public MGL.ITextureBinding Bind(bool enabled, GLTextureUnit texUnit) { return new TextureBinding(this, enabled, texUnit); }
        public MGL.ITextureBinding Bind() { return Bind(!MGL.IsColorMapSelectionMode, GLTextureUnit.Texture0); }
        public MGL.ITextureBinding Bind(GLTextureUnit texUnit) { return Bind(!MGL.IsColorMapSelectionMode, texUnit); }
		protected override Action DisposingAction { get { return () => MGL.DeleteTexture(Handle); } }
	}
}
