namespace MoNo.OpenGL.Impl
{
    /// <summary>
    /// Caller-chosen format applies to raw bytes.
    /// </summary>
    internal class Texture3DObjectByBytes : Texture3DObject, MGL.ITexture3DObject<byte>
	{
		public Texture3DObjectByBytes(GLTextureType type, Size3i size, byte[] image) : base(type, size) { Image = image; }
        public byte[] Image { get; private set; }
	}
}
