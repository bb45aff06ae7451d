namespace MoNo.OpenGL
{
    /// <summary>
    /// Pixel and index component types; signed and unsigned variants differ only in the low bit.
    /// </summary>
    public enum GLDataType : uint
    {
        /// <summary>1 byte, unsigned</summary>
        UByte = 0x1401,
        /// <summary>word</summary>
        UShort = 0x1403,
        /// <summary>dword</summary>
        UInt = 0x1405,
        /// <summary>bit</summary>
        Bitmap = 0x1A00,
        /// <summary>byte, signed</summary>
        SByte = 0x1400,
        /// <summary>word, signed</summary>
        Short = 0x1402,
        /// <summary>dword, signed</summary>
        Int = 0x1404,
        /// <summary>single precision float</summary>
        Float = 0x1406,
        /// <summary>double precision float</summary>
        Double = 0x140A,
        /// <summary>24-bit depth and 8-bit stencil packed in a dword</summary>
        UInt_24_8 = 0x84FA
    }
}
