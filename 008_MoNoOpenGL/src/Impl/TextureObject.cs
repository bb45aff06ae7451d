/*
 * A context-bound 2D texture made in one of two ways. ByBitmap hands its Bitmap to MGL.GenTexture,
 * while ByPtr pins a color array with a GCHandle and passes its address with a fixed type. The
 * factory methods choose the inner class and, for arrays, the type: RGB8 for Color3b and RGBA8 for
 * Color4b. Bind delegates to Current.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace MoNo.OpenGL.Impl
{
    internal abstract class TextureObject : GLObject, MGL.ITextureObject
    {
        // ---- create instance ----

        public static MGL.IBitmapTextureObject OfBitmap(GLTextureTarget target, Bitmap image) { return new ByBitmap(target, image); }
        /// <summary>
        /// The array is pinned here and stays pinned until the ByPtr finalizer frees the handle, so
        /// its address stays the same each time CreateCurrent runs.
        /// </summary>
        public static MGL.ITextureObject OfColor3bArray(GLTextureTarget target, Size2i size, Color3b[] image) { return new ByPtr(target, GLTextureType.RGB8, size, GCHandle.Alloc(image, GCHandleType.Pinned)); }
        public static MGL.ITextureObject OfColor4bArray(GLTextureTarget target, Size2i size, Color4b[] image) { return new ByPtr(target, GLTextureType.RGBA8, size, GCHandle.Alloc(image, GCHandleType.Pinned)); }

        // ---- inner classes ----

        private class ByBitmap : TextureObject, MGL.IBitmapTextureObject
        {
            private GLTextureTarget  _target;
            private Bitmap      _image;


            public ByBitmap(GLTextureTarget target, Bitmap image) : base(new Size2i(image.Width, image.Height)) { _target = target; _image = image; }
            protected override MGL.IContextual CreateCurrent() { return MGL.GenTexture(_target, _image); }
            public Bitmap Image { get { return _image; } }
        }


        private class ByPtr : TextureObject
        {
            private GLTextureTarget _target;
            private GLTextureType   _type;
            private GCHandle        _handle;


            public ByPtr(GLTextureTarget target, GLTextureType type, Size2i size, GCHandle pinnedObjHandle) : base(size) { _target = target; _type = type; _handle = pinnedObjHandle;  }
            ~ByPtr() { _handle.Free(); }
            /// <summary>
            /// Uses the size given at construction and the pinned array's address, so the array
            /// must hold ImageSize texels of the chosen type.
            /// </summary>
            protected override MGL.IContextual CreateCurrent() { return MGL.GenTexture(_target, _type, ImageSize, _handle.AddrOfPinnedObject()); }
        }


        // ---- class definitions ----

        private readonly Size2i _size;


        protected TextureObject(Size2i size) { _size = size; }


        public Size2i ImageSize { get { return _size; } }
        public MGL.ITextureBinding Bind() { return Current.Bind(); }
        public MGL.ITextureBinding Bind(GLTextureUnit texUnit) { return Current.Bind(texUnit); }
        public MGL.ITexture Current { get { return (base.Current as MGL.ITexture); } }
    }
}
