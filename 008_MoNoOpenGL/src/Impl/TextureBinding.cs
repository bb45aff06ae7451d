/*
 * Binds a texture to a texture unit for the scope's lifetime and carries the calls that act on the
 * bound texture: uploading, copying and reading images, and setting filter and wrap parameters.
 * Each of these calls passes Texture.Target, so it affects whatever texture is bound to that
 * target on the active unit, and they belong between construction and Dispose. When enabled is
 * false, no binding or unbinding happens.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace MoNo.OpenGL.Impl
{
    internal class TextureBinding : MGL.ITextureBinding
    {
        private readonly MGL.ITexture _texture;
        private readonly bool         _enabled;
        /// <summary>
        /// The unit that was active when the scope was made, which Dispose restores.
        /// </summary>
        private readonly GLTextureUnit  _preUnit;
        private readonly GLTextureUnit  _unit;


        public MGL.ITexture Texture { get { return _texture; } }
        public GLTextureUnit TextureUnit { get { return _unit; } }


        /// <summary>
        /// The active unit stays switched to texUnit after the constructor returns, and only
        /// Dispose switches it back to _preUnit.
        /// </summary>
        public TextureBinding(Texture tex, bool enabled, GLTextureUnit texUnit) { _texture = tex; _enabled = enabled; _preUnit = MGL.ActiveTexture; _unit = texUnit; if (Texture != null && _enabled) { MGL.ActiveTexture = texUnit; GL.glEnable((uint)Texture.Target); GL.glBindTexture((uint)Texture.Target, Texture.Handle); } }
        /// <summary>
        /// Dispose selects _unit again first because the active unit may have changed in between,
        /// and unbinding on a different unit would leave this texture bound.
        /// </summary>
        public void Dispose() { if (Texture != null && _enabled) { MGL.ActiveTexture = _unit; GL.glBindTexture((uint)Texture.Target, 0); GL.glDisable((uint)Texture.Target); MGL.ActiveTexture = _preUnit; } }


        #region glTexImage2D

        public void AssignTexImage(Bitmap bmp)
        {
            var bmpRect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            var size    = new Size2i   (     bmp.Width, bmp.Height);
            // Only Format32bppArgb keeps alpha, as BGRA8. Any other format, such as an 8-bit
            // indexed bitmap, is locked as Format24bppRgb, so LockBits converts its pixels to BGR8
            // bytes.
            var type    = bmp.PixelFormat == PixelFormat.Format32bppArgb ? GLTextureType.BGRA8 : GLTextureType.BGR8;
            BitmapData data = null; try {
            var fmt = type == GLTextureType.BGRA8 ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
            data = bmp.LockBits(bmpRect, ImageLockMode.ReadOnly, fmt);
            AssignTexImage(type, size, data.Scan0);
            } finally { if (data != null) { bmp.UnlockBits(data); } }
        }
        /// <summary>
        /// Passes IntPtr.Zero as the image, so no pixel data is supplied.
        /// </summary>
        public void AssignTexImage(GLTextureType type, Size2i size) { AssignTexImage(type, size, System.IntPtr.Zero); }
        public void AssignTexImage(GLTextureType type, Size2i size, IntPtr image) { MGL.AssignTexImage(Texture.Target, type, size, image); }
        public void CopyTexImage(GLTextureType type, Box2i rect) { CopyTexImage(0, type, rect, 0); }
        public void CopyTexImage(int level, GLTextureType type, Box2i rect, int border) { MGL.CopyTexImage(Texture.Target, level, type, rect, border); }

        #endregion glTexImage2D
        #region glGetTexImage

        /// <summary>
        /// The array must hold one value for every texel of level 0. fixed only pins it for the
        /// call, and nothing checks its length.
        /// </summary>
        public unsafe void GetTexDepthImage(float[] image) { fixed (float* p = image) { GetTexDepthImage(p); } }
        public unsafe void GetTexDepthImage(uint[] image) { fixed (uint* p = image) { GetTexDepthImage(p); } }
        public unsafe void GetTexDepthImage(float* image) { GetTexImage(GLTextureType.Depth32F, image); }
        public unsafe void GetTexDepthImage(uint* image) { GetTexImage(GLTextureType.Depth32, image); }
        /// <summary>
        /// These work like the depth reads but use RGB8 or RGBA8, so each Color3b or Color4b
        /// receives one texel.
        /// </summary>
        public unsafe void GetTexImage(Color3b[] image) { fixed (Color3b*p = image) { GetTexImage(p); } }
        public unsafe void GetTexImage(Color4b[] image) { fixed (Color4b*p = image) { GetTexImage(p); } }
        public unsafe void GetTexImage(Color3b* image) { GetTexImage(GLTextureType.RGB8, image); }
        public unsafe void GetTexImage(Color4b* image) { GetTexImage(GLTextureType.RGBA8, image); }
        public unsafe void GetTexImage(GLTextureType type, void* image) { GetTexImage(0, type, image); }
        public unsafe void GetTexImage(int level, GLTextureType type, void* image) { MGL.GetTexImage(Texture.Target, level, type, image); }

        #endregion glGetTexImage
        #region glTexParameter

        public void SetTexFilterParams(GLTextureFilter minFilter, GLTextureFilter magFilter) { MGL.SetTexFilterParams(Texture.Target, minFilter, magFilter); }
        public void SetTexWrapParams(GLTextureWrap wrap_s, GLTextureWrap wrap_t) { MGL.SetTexWrapParams(Texture.Target, wrap_s, wrap_t); }
        public void SetTexWrapParams(GLTextureWrap wrap_s, GLTextureWrap wrap_t, GLTextureWrap wrap_r) { MGL.SetTexWrapParams(Texture.Target, wrap_s, wrap_t, wrap_r); }

        #endregion glTexParameter
    }
}
