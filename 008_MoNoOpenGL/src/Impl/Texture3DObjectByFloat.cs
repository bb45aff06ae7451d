using System.Runtime.InteropServices;

namespace MoNo.OpenGL.Impl
{
    internal class Texture3DObjectByFloat : Texture3DObject, MGL.ITexture3DObject<float>
    {
        /// <summary>
        /// Fixed single-channel 32-bit float format.
        /// </summary>
        public Texture3DObjectByFloat(Size3i size, float[] image) : base(GLTextureType.Red32F, size) { Image = image; _image = GCHandle.Alloc(image, GCHandleType.Pinned); }
        public float[] Image { get; private set; }
        /// <summary>
        /// The array stays pinned for the object's lifetime, so the pointer is valid whenever a
        /// context creates the texture.
        /// </summary>
        private readonly GCHandle _image;
        ~Texture3DObjectByFloat() { _image.Free(); }
        public override unsafe void* ImagePtr { get { return (void*)_image.AddrOfPinnedObject(); } }
    }
}
