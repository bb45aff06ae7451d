using System.Runtime.InteropServices;

namespace MoNo.OpenGL.Impl
{
    /// <summary>
    /// Four bytes per voxel, RGBA8.
    /// </summary>
    internal class Texture3DObjectByColor4b : Texture3DObject, MGL.ITexture3DObject<Color4b>
    {
        public Texture3DObjectByColor4b(Size3i size, Color4b[] image) : base(GLTextureType.RGBA8, size) { Image = image; _image = GCHandle.Alloc(image, GCHandleType.Pinned); }
        public Color4b[] Image { get; private set; }
        /// <summary>
        /// The array stays pinned for the object's lifetime, so the pointer is valid whenever a
        /// context creates the texture.
        /// </summary>
        private readonly GCHandle _image;
        ~Texture3DObjectByColor4b() { _image.Free(); }
        public override unsafe void* ImagePtr { get { return (void*)_image.AddrOfPinnedObject(); } }
    }


    /// <summary>
    /// Three bytes per voxel, RGB8.
    /// </summary>
    internal class Texture3DObjectByColor3b : Texture3DObject, MGL.ITexture3DObject<Color3b>
    {
        public Texture3DObjectByColor3b(Size3i size, Color3b[] image) : base(GLTextureType.RGB8, size) { Image = image; _image = GCHandle.Alloc(image, GCHandleType.Pinned); }
        public Color3b[] Image { get; private set; }
        /// <summary>
        /// The array stays pinned for the object's lifetime, so the pointer is valid whenever a
        /// context creates the texture.
        /// </summary>
        private readonly GCHandle _image;
        ~Texture3DObjectByColor3b() { _image.Free(); }
        public override unsafe void* ImagePtr { get { return (void*)_image.AddrOfPinnedObject(); } }
    }
}
