using System.Runtime.InteropServices;

namespace MoNo.OpenGL.Impl
{
    /// <summary>
    /// Caller-chosen format applies to raw bytes.
    /// </summary>
    internal class Texture3DObjectByBytes : Texture3DObject, MGL.ITexture3DObject<byte>
	{
		public Texture3DObjectByBytes(GLTextureType type, Size3i size, byte[] image) : base(type, size) { Image = image; _image = GCHandle.Alloc(image, GCHandleType.Pinned); }
        public byte[] Image { get; private set; }
        /// <summary>
        /// The array stays pinned for the object's lifetime, so the pointer is valid whenever a
        /// context creates the texture.
        /// </summary>
        private readonly GCHandle _image;
        ~Texture3DObjectByBytes() { _image.Free(); }
        public override unsafe void* ImagePtr { get { return (void*)_image.AddrOfPinnedObject(); } }
	}
}
