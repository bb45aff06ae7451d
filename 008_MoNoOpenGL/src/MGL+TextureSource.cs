/*
 * Creates and configures 2D and 3D textures. The GenTexture and CopyTexture helpers create an Impl
 * texture and bind it on texture unit 0 inside a using block. They fill it from a bitmap, raw
 * memory or the read buffer, and set nearest filtering with clamped wrapping. A GLTextureType
 * carries a format part and a component-type part; the private helpers mask these apart to derive
 * GL's pixel format, data type, internal format and row alignment. The static AssignTexImage,
 * CopyTexImage, GetTexImage and parameter setters act on whatever texture is bound to the given
 * target, and GenTexture3D returns only the GL name.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Texture Objects --

        #region GenTexture

        /// <summary>
        /// The one-argument form uses the Texture2D target.
        /// </summary>
        public static IBitmapTextureObject CreateTextureObject(Bitmap bitmap) { return Impl.TextureObject.OfBitmap(GLTextureTarget.Texture2D, bitmap); }
        public static IBitmapTextureObject CreateTextureObject(GLTextureTarget target, Bitmap bitmap) { return Impl.TextureObject.OfBitmap(target, bitmap); }

        public static ITextureObject CreateTextureObject(Size2i size, Color3b[] image) { return Impl.TextureObject.OfColor3bArray(GLTextureTarget.Texture2D, size, image); }
        public static ITextureObject CreateTextureObject(Size2i size, Color4b[] image) { return Impl.TextureObject.OfColor4bArray(GLTextureTarget.Texture2D, size, image); }

        #endregion // GenTexture

        #region GenTexture

        public static ITexture GenTexture(Bitmap bmp) { return GenTexture(GLTextureTarget.Texture2D, bmp); }

        /// <summary>
        /// Upload, filtering and wrapping all happen while the binding is open; the using block
        /// then disposes the binding, and tex is returned.
        /// </summary>
        public static ITexture GenTexture(GLTextureTarget target, Bitmap bmp)
        {
            Impl.Texture tex = (Impl.Texture)GenTexture(target);

            using (var bind = tex.Bind(true, GLTextureUnit.Texture0))
            {
                bind.AssignTexImage(bmp);
                // Nearest filtering needs no mipmaps, so the single uploaded level is enough for
                // the texture to sample.
                bind.SetTexFilterParams(GLTextureFilter.Nearest, GLTextureFilter.Nearest);
                bind.SetTexWrapParams(GLTextureWrap.Clamp, GLTextureWrap.Clamp);
            }

            return tex;
        }

        /// <summary>
        /// A zero image pointer makes GL allocate storage of the given size with undefined
        /// contents.
        /// </summary>
        public static ITexture GenTexture(GLTextureType type, Size2i size) { return GenTexture(type, size, IntPtr.Zero); }
        public static ITexture GenTexture(GLTextureTarget target, GLTextureType type, Size2i size) { return GenTexture(target, type, size, IntPtr.Zero); }
        public static ITexture GenTexture(GLTextureType type, Size2i size, IntPtr image) { return GenTexture(GLTextureTarget.Texture2D, type, size, image); }

        public static ITexture GenTexture(GLTextureTarget target, GLTextureType type, Size2i size, IntPtr image)
        {
            Impl.Texture tex = (Impl.Texture)GenTexture(target);

            using (var bind = tex.Bind(true, GLTextureUnit.Texture0))
            {
                // The image's rows are packed, so they are read at the pixel size's alignment.
                GL.glPixelStorei(GL_UNPACK_ALIGNMENT, GetAlignment(type));
                bind.AssignTexImage(type, size, image);
                // Puts the unpack alignment back to GL's default of 4, whatever it was before this
                // call.
                GL.glPixelStorei(GL_UNPACK_ALIGNMENT, 4);
                bind.SetTexFilterParams(GLTextureFilter.Nearest, GLTextureFilter.Nearest);
                bind.SetTexWrapParams(GLTextureWrap.Clamp, GLTextureWrap.Clamp);
            }

            return tex;
        }

        public static ITexture GenTexture(GLTextureTarget target) { return Impl.Texture.Create(target); }

        public static ITexture CopyTexture(GLTextureType type, Box2i rect) { return CopyTexture(GLTextureTarget.Texture2D, type, rect); }
        public static ITexture CopyTexture(GLTextureTarget target, GLTextureType type, Box2i rect) { return CopyTexture(target, 0, type, rect, 0); }

        /// <summary>
        /// Copies the rectangle from the current read buffer (see SrcBuffer) into a new texture of
        /// that size. level and border go to glCopyTexImage2D unchanged, and the shorter overloads
        /// pass 0 for both.
        /// </summary>
        public static ITexture CopyTexture(GLTextureTarget target, int level, GLTextureType type, Box2i rect, int border)
        {
            Impl.Texture tex = (Impl.Texture)GenTexture(target);

            using (var bind = tex.Bind(true, GLTextureUnit.Texture0))
            {
                bind.CopyTexImage(level, type, rect, border);
            }
            return tex;
        }

        #endregion // GenTexture

        #region AssignTexImage

        /// <summary>
        /// Deletes one texture name; the id is passed by address because glDeleteTextures takes an
        /// array.
        /// </summary>
        public static unsafe void DeleteTexture(uint id) { GL.glDeleteTextures(1, &id); }
        private const uint GL_UNPACK_ALIGNMENT = 0x0CF5;
        /// <summary>
        /// The unpack alignment is not set here: rows are read at its current value (4 unless a
        /// caller sets it), as a bitmap's padded rows are.
        /// </summary>
        public static void AssignTexImage(GLTextureTarget target, GLTextureType type, Size2i size, IntPtr image) { GL.glTexImage2D((uint)target, 0, (int)GetInternalFormat(type), size.X, size.Y, 0, GetTextureFormat(type), GetComponentType(type), image); }

        #endregion // AssignTexImage

        #region CopyTexImage

        /// <summary>
        /// rect.Lower is the window position copied from, and rect.Size gives the texture's width
        /// and height.
        /// </summary>
        public static void CopyTexImage(GLTextureTarget target, int level, GLTextureType type, Box2i rect, int border) { GL.glCopyTexImage2D((uint)target, level, (uint)GetInternalFormat(type), rect.Lower.X, rect.Lower.Y, rect.Size.X, rect.Size.Y, border); }

        #endregion // CopyTexImage

        #region GetTexImage

        /// <summary>
        /// The caller's buffer must hold the whole level in the format and component type derived
        /// from type.
        /// </summary>
        public static unsafe void GetTexImage(GLTextureTarget target, int level, GLTextureType type, void* image) { GL.glGetTexImage((uint)target, level, GetTextureFormat(type), GetComponentType(type), image); }

        #endregion // GetTexImage

        #region TexFilterParams

        /// <summary>
        /// Sets the magnification filter and then the minification filter on the texture bound to
        /// target.
        /// </summary>
        public static void SetTexFilterParams(GLTextureTarget target, GLTextureFilter minFilter, GLTextureFilter magFilter)
        {
            GL.glTexParameteri((uint)target, (uint)GLTextureParamName.TextureMagFilter, (int)magFilter);
            GL.glTexParameteri((uint)target, (uint)GLTextureParamName.TextureMinFilter, (int)minFilter);
        }

        #endregion // TexFilterParams

        #region TexWrapParams

        public static void SetTexWrapParams(GLTextureTarget target, GLTextureWrap wrap_s, GLTextureWrap wrap_t)
        {
            GL.glTexParameteri((uint)target, (uint)GLTextureParamName.TextureWrapS, (int)wrap_s);
            GL.glTexParameteri((uint)target, (uint)GLTextureParamName.TextureWrapT, (int)wrap_t);
        }

        /// <summary>
        /// The r coordinate is used by 3D textures, and GenTexture3D calls this form.
        /// </summary>
        public static void SetTexWrapParams(GLTextureTarget target, GLTextureWrap wrap_s, GLTextureWrap wrap_t, GLTextureWrap wrap_r)
        {
            GL.glTexParameteri((uint)target, (uint)GLTextureParamName.TextureWrapS, (int)wrap_s);
            GL.glTexParameteri((uint)target, (uint)GLTextureParamName.TextureWrapT, (int)wrap_t);
            GL.glTexParameteri((uint)target, (uint)GLTextureParamName.TextureWrapR, (int)wrap_r);
        }

        #endregion // TexWrapParams

        #region TexGenMode

        /// <summary>
        /// Sets the automatic texture-coordinate generation mode for s and t (and r in the second
        /// form); this is texture-unit state, not state of the bound texture.
        /// </summary>
        public static void SetTexGenMode(GLTextureGenMode mode_s, GLTextureGenMode mode_t)
        {
            GL.glTexGeni((uint)GLTextureGenType.CoordS, (uint)GLTextureGenParam.TextureGenMode, (int)mode_s);
            GL.glTexGeni((uint)GLTextureGenType.CoordT, (uint)GLTextureGenParam.TextureGenMode, (int)mode_t);
        }

        public static void SetTexGenMode(GLTextureGenMode mode_s, GLTextureGenMode mode_t, GLTextureGenMode mode_r)
        {
            GL.glTexGeni((uint)GLTextureGenType.CoordS, (uint)GLTextureGenParam.TextureGenMode, (int)mode_s);
            GL.glTexGeni((uint)GLTextureGenType.CoordT, (uint)GLTextureGenParam.TextureGenMode, (int)mode_t);
            GL.glTexGeni((uint)GLTextureGenType.CoordR, (uint)GLTextureGenParam.TextureGenMode, (int)mode_r);
        }

        #endregion // TexGenMode

        #region Creation parameters

        #region GetTextureFormat

        /// <summary>
        /// Only the format bits of type count; any format not listed gives 0.
        /// </summary>
        private static uint GetTextureFormat(GLTextureType type)
        {
            switch (type & GLTextureType.FormatMask)
            {
                case GLTextureType.FormatRed: return (uint)GLPixelFormat.Red;
                case GLTextureType.FormatGreen: return (uint)GLPixelFormat.Green;
                case GLTextureType.FormatBlue: return (uint)GLPixelFormat.Blue;
                case GLTextureType.FormatAlpha: return (uint)GLPixelFormat.Alpha;
                case GLTextureType.FormatRGB: return (uint)GLPixelFormat.RGB;
                case GLTextureType.FormatRGBA: return (uint)GLPixelFormat.RGBA;
                case GLTextureType.FormatBGR: return (uint)GLPixelFormat.BGR;
                case GLTextureType.FormatBGRA: return (uint)GLPixelFormat.BGRA;
                case GLTextureType.FormatDepth: return (uint)GLPixelFormat.DepthComponent;
                case GLTextureType.FormatDepthStencil: return (uint)GLPixelFormat.DepthStencil;
                default: return 0;
            }
        }
        #endregion // GetTextureFormat

        #region GetComponentCount

        /// <summary>
        /// Components per pixel for the format: RGB and BGR have 3, RGBA and BGRA have 4,
        /// depth-stencil has 2, and unlisted formats have 0.
        /// </summary>
        private static int GetComponentCount(GLTextureType type)
        {
            switch (type & GLTextureType.FormatMask)
            {
                case GLTextureType.FormatRed: return 1;
                case GLTextureType.FormatGreen: return 1;
                case GLTextureType.FormatBlue: return 1;
                case GLTextureType.FormatAlpha: return 1;
                case GLTextureType.FormatRGB: return 3;
                case GLTextureType.FormatRGBA: return 4;
                case GLTextureType.FormatBGR: return 3;
                case GLTextureType.FormatBGRA: return 4;
                case GLTextureType.FormatDepth: return 1;
                case GLTextureType.FormatDepthStencil: return 2;
                default: return 0;
            }
        }
        #endregion // GetComponentCount

        #region GetComponentType

        /// <summary>
        /// Only the type bits count. Both float sizes map to GL's Float data type, and an unlisted
        /// type gives 0.
        /// </summary>
        private static uint GetComponentType(GLTextureType type)
        {
            switch (type & GLTextureType.TypeMask)
            {
                case GLTextureType.TypeByte: return (uint)GLDataType.UByte;
                case GLTextureType.TypeUShort: return (uint)GLDataType.UShort;
                case GLTextureType.TypeUInt: return (uint)GLDataType.UInt;
                case GLTextureType.TypeFloat16: return (uint)GLDataType.Float;
                case GLTextureType.TypeFloat32: return (uint)GLDataType.Float;
                case GLTextureType.TypeUInt_24_8: return (uint)GLDataType.UInt_24_8;
                default: return 0;
            }
        }
        #endregion // GetComponentType

        #region GetComponentSize

        /// <summary>
        /// Bytes per component for the type bits, or 0 for an unlisted type.
        /// </summary>
        private static int GetComponentSize(GLTextureType type)
        {
            switch (type & GLTextureType.TypeMask)
            {
                case GLTextureType.TypeByte: return 1;
                case GLTextureType.TypeUShort: return 2;
                case GLTextureType.TypeUInt: return 4;
                case GLTextureType.TypeFloat16: return 2;
                case GLTextureType.TypeFloat32: return 4;
                case GLTextureType.TypeUInt_24_8: return 4;
                default: return 0;
            }
        }
        #endregion // GetComponentSize

        #region GetAlignment

        /// <summary>
        /// Picks the largest of 4, 2 and 1 that divides the pixel size, so packed rows of any width
        /// are read correctly. For example, RGB8 is 3 × 1 = 3 bytes, giving 1; a row 5 pixels wide
        /// is 15 bytes, which at alignment 4 GL would read as 16.
        /// </summary>
        private static int GetAlignment(GLTextureType type)
        {
            int s = GetComponentCount(type) * GetComponentSize(type);

            if ((s % 4) == 0) return 4;

            if ((s % 2) == 0) return 2;

            return 1;
        }

        #endregion // GetAlignment

        #region GetInternalFormat

        /// <summary>
        /// Depth-stencil maps to the depth-stencil format. Depth picks a 16- or 32-bit depth format
        /// by component type, and bytes get the unsized depth format. Other formats go by component
        /// count and give luminance, RGB or RGBA formats sized by component type. Any combination
        /// not listed, such as a two-component format or an unsigned-int color, falls through to 0.
        /// </summary>
        private static int GetInternalFormat(GLTextureType type)
        {
            if ((type & GLTextureType.FormatMask) == GLTextureType.FormatDepthStencil) return (int)GLPixelFormat.DepthStencil;

            if ((type & GLTextureType.FormatMask) == GLTextureType.FormatDepth)
            {
                switch (type & GLTextureType.TypeMask)
                {
                    case GLTextureType.TypeByte: return (int)GLPixelFormat.DepthComponent;
                    case GLTextureType.TypeUShort: return (int)GL14.GLInternalDepthFormat.DEPTH_COMPONENT16;
                    case GLTextureType.TypeUInt: return (int)GL14.GLInternalDepthFormat.DEPTH_COMPONENT32;
                    case GLTextureType.TypeFloat16: return (int)GL14.GLInternalDepthFormat.DEPTH_COMPONENT16;
                    case GLTextureType.TypeFloat32: return (int)GL14.GLInternalDepthFormat.DEPTH_COMPONENT32;
                }
            }
            else
            {
                // BGR and BGRA count as 3 and 4 components, so they share the RGB and RGBA
                // internal formats and differ only in client format.
                switch (GetComponentCount(type))
                {
                    case 1:
                        switch (type & GLTextureType.TypeMask)
                        {
                            case GLTextureType.TypeByte: return (int)GL14.GLBaseInternalPixelFormat.LUMINANCE8;
                            case GLTextureType.TypeUShort: return (int)GL14.GLBaseInternalPixelFormat.LUMINANCE16;
                            case GLTextureType.TypeFloat16: return (int)GL30.GLSizedInternalPixelFormat.LUMINANCE16F;
                            case GLTextureType.TypeFloat32: return (int)GL30.GLSizedInternalPixelFormat.LUMINANCE32F;
                        }
                        break;
                    case 3:
                        switch (type & GLTextureType.TypeMask)
                        {
                            case GLTextureType.TypeByte: return (int)GLTextureFormatCount.RGB8;
                            case GLTextureType.TypeUShort: return (int)GL14.GLBaseInternalPixelFormat.RGB16;
                            case GLTextureType.TypeFloat16: return (int)GL30.GLSizedInternalPixelFormat.RGB16F;
                            case GLTextureType.TypeFloat32: return (int)GLTextureFormatCount.RGB32F;
                        }
                        break;
                    case 4:
                        switch (type & GLTextureType.TypeMask)
                        {
                            case GLTextureType.TypeByte: return (int)GLTextureFormatCount.RGBA8;
                            case GLTextureType.TypeUShort: return (int)GL14.GLBaseInternalPixelFormat.RGBA16;
                            case GLTextureType.TypeFloat16: return (int)GL30.GLSizedInternalPixelFormat.RGBA16F;
                            case GLTextureType.TypeFloat32: return (int)GLTextureFormatCount.RGBA32F;
                        }
                        break;
                }
            }
            return 0;
        }
        #endregion // GetInternalFormat

        #endregion // Creation parameters

        #region TextureSource

        #region Texture units

        /// <summary>
        /// The limits and the active unit are read from GL each time; setting ActiveTexture chooses
        /// the unit that later texture calls affect.
        /// </summary>
        public static int MaxTextureSize { get { return GetInteger((uint)GLTextureStateVariable.MaxTextureSize); } }
        public static int MaxTextureUnits { get { return GetInteger((uint)GLTextureStateVariable.MaxTextureUnits); } }
        public static GLTextureUnit ActiveTexture { get { return (GLTextureUnit)GetInteger((uint)GLTextureStateVariable.ActiveTexture); } set { GL.glActiveTexture((uint)value); } }
        public static int MaxTextureCoords { get { return GetInteger((uint)GLTextureEnvCount.GLMaxTextureCoords); } }
        public static int MaxCombinedTextureImageUnits { get { return GetInteger((uint)GLTextureEnvCount.GLMaxCombinedTextureImageUnits); } }

        #endregion // Texture units

        #region Texture3DObject

        /// <summary>
        /// The byte overload takes the texture type explicitly, while the float, Color4b and
        /// Color3b overloads take no type argument.
        /// </summary>
        public static ITexture3DObject<byte> CreateTexture3DObject(GLTextureType type, Size3i size, byte[] image)
        {
            return new Impl.Texture3DObjectByBytes(type, size, image);
        }

        public static ITexture3DObject<float> CreateTexture3DObject(Size3i size, float[] image)
        {
            return new Impl.Texture3DObjectByFloat(size, image);
        }

        public static ITexture3DObject<Color4b> CreateTexture3DObject(Size3i size, Color4b[] image)
        {
            return new Impl.Texture3DObjectByColor4b(size, image);
        }

        public static ITexture3DObject<Color3b> CreateTexture3DObject(Size3i size, Color3b[] image)
        {
            return new Impl.Texture3DObjectByColor3b(size, image);
        }

        /// <summary>
        /// The pointer overloads choose the type from the element type: float becomes a one-channel
        /// 32-bit float, Color4b becomes RGBA8 and Color3b becomes RGB8.
        /// </summary>
        public static unsafe uint GenTexture3D(Size3i size, float* image) { return GenTexture3D(GLTextureType.Red32F, size, image); }
        public static unsafe uint GenTexture3D(Size3i size, Color4b* image) { return GenTexture3D(GLTextureType.RGBA8, size, image); }
        public static unsafe uint GenTexture3D(Size3i size, Color3b* image) { return GenTexture3D(GLTextureType.RGB8, size, image); }

        /// <summary>
        /// Creates, binds, uploads and configures the texture in one pass, then binds name 0, so no
        /// 3D texture stays bound whatever was bound before. Rows are read at the current unpack
        /// alignment, because none is set here. Only the GL name is returned, and DeleteTexture can
        /// delete it.
        /// </summary>
        public static unsafe uint GenTexture3D(GLTextureType type, Size3i size, void* image)
        {
            GLTextureTarget target = GLTextureTarget.Texture3D;

            uint id = 0; GL.glGenTextures(1, &id);

            GL.glBindTexture((uint)target, id);
            // The image must hold size.X × size.Y × size.Z texels; a 16 × 16 × 16 RGBA8 image is
            // 16,384 bytes.
            GL.glTexImage3D((uint)target, 0, GetInternalFormat(type), size.X, size.Y, size.Z, 0, GetTextureFormat(type), GetComponentType(type), image);

            SetTexFilterParams(target, GLTextureFilter.Nearest, GLTextureFilter.Nearest);
            SetTexWrapParams(target, GLTextureWrap.Clamp, GLTextureWrap.Clamp, GLTextureWrap.Clamp);

            GL.glBindTexture((uint)target, 0);

            return id;
        }

        #endregion // Texture3DObject

        #endregion // TextureSource

        #endregion // -- Texture Objects --
    }
}
