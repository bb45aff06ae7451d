namespace MoNo.OpenGL
{
    /// <summary>Not degined in OpenGL, but very useful</summary>
    public enum GLTextureType : uint
    {
        /// <summary>
        /// The high nibble holds the component type; mask with this to extract it.
        /// </summary>
        TypeMask = 0xf0,

        /// <summary>Unsigned byte format</summary>
        TypeByte = 0x10,
        /// <summary>Unsigned short format</summary>
        TypeUShort = 0x20,
        /// <summary>Unsigned int format</summary>
        TypeUInt = 0x30,
        /// <summary>Float 16 format</summary>
        TypeFloat16 = 0x40,
        /// <summary>Float 32 format</summary>
        TypeFloat32 = 0x50,
        /// <summary>UInt-24_8 format</summary>
        TypeUInt_24_8 = 0x60,


        /// <summary>
        /// The low nibble holds the channel layout; mask with this to extract it. For example,
        /// RGBA16F is 0x46, giving type 0x40 and format 0x6.
        /// </summary>
        FormatMask = 0x0f,

        /// <summary>Red format</summary>
        FormatRed = 0x1,
        /// <summary>Green format</summary>
        FormatGreen = 0x2,
        /// <summary>Blue format</summary>
        FormatBlue = 0x3,
        /// <summary>Alpha format</summary>
        FormatAlpha = 0x4,
        /// <summary>RGB format</summary>
        FormatRGB = 0x5,
        /// <summary>RGBA format</summary>
        FormatRGBA = 0x6,
        /// <summary>BGR format</summary>
        FormatBGR = 0x7,
        /// <summary>BGRA format</summary>
        FormatBGRA = 0x8,
        /// <summary>Depth format</summary>
        FormatDepth = 0x9,
        /// <summary>Depth-Stencil format</summary>
        FormatDepthStencil = 0xa,



        #region Texture Format

        /// <summary>unsigned byte, red, green, blue, alpha format</summary>
        RGBA8 = TypeByte | FormatRGBA,
        /// <summary>unsigned byte, red, green, blue format</summary>
        RGB8 = TypeByte | FormatRGB,

        /// <summary>unsigned byte, blue, green, red, alpha format</summary>
        BGRA8 = TypeByte | FormatBGRA,
        /// <summary>unsigned byte, blue, green, red format</summary>
        BGR8 = TypeByte | FormatBGR,

        /// <summary>unsigned byte, depth format</summary>
        Depth8 = TypeByte | FormatDepth,


        /// <summary>unsigned short, red, green, blue, alpha format</summary>
        RGBA16 = TypeUShort | FormatRGBA,
        /// <summary>unsigned short, red, green, blue format</summary>
        RGB16 = TypeUShort | FormatRGB,


        /// <summary>unsigned short, red format</summary>
        Red16 = TypeUShort | FormatRed,
        /// <summary>unsigned short, alpha format</summary>
        Alpha16 = TypeUShort | FormatAlpha,


        /// <summary>unsigned short, depth format</summary>
        Depth16 = TypeUShort | FormatDepth,




        /// <summary>unsigned int, red, green, blue, alpha format</summary>
        RGBA32 = TypeUInt | FormatRGBA,
        /// <summary>unsigned int, red, green, blue format</summary>
        RGB32 = TypeUInt | FormatRGB,


        /// <summary>unsigned int, red format</summary>
        Red32 = TypeUInt | FormatRed,
        /// <summary>unsigned int, alpha format</summary>
        Alpha32 = TypeUInt | FormatAlpha,


        /// <summary>unsigned int, depth format</summary>
        Depth32 = TypeUInt | FormatDepth,


        /// <summary>float 16, red, green, blue, alpha format</summary>
        RGBA16F = TypeFloat16 | FormatRGBA,
        /// <summary>float 16, red, green, blue format</summary>
        RGB16F = TypeFloat16 | FormatRGB,


        /// <summary>float 16, red format</summary>
        Red16F = TypeFloat16 | FormatRed,
        /// <summary>float 16, alpha format</summary>
        Alpha16F = TypeFloat16 | FormatAlpha,




        /// <summary>float 32, red, green, blue, alpha format</summary>
        RGBA32F = TypeFloat32 | FormatRGBA,
        /// <summary>float 32, red, green, blue format</summary>
        RGB32F = TypeFloat32 | FormatRGB,


        /// <summary>float 32, red format</summary>
        Red32F = TypeFloat32 | FormatRed,
        /// <summary>float 32, alpha format</summary>
        Alpha32F = TypeFloat32 | FormatAlpha,


        /// <summary>float 32, depth format</summary>
        Depth32F = TypeFloat32 | FormatDepth,






        /// <summary>uint 24_8, depth stencil format</summary>
        Depth24Stencil8 = TypeUInt_24_8 | FormatDepthStencil

        #endregion
    }
}
