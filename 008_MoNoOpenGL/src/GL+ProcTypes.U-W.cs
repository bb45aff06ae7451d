/*
 * Declares the delegate signatures for OpenGL entry points from glUniformMatrix3x2fv through
 * glWaitSync, plus a renderbuffer-storage signature and a swap-interval signature, as nested types
 * of the partial GL class. Each delegate mirrors one native function: GL enums and bitfields are
 * passed as plain UInt32 values and arrays as raw pointers, so the pointer forms can only be
 * invoked from unsafe code. Most of them carry SuppressUnmanagedCodeSecurity, which on .NET
 * Framework skips the per-call stack walk for unmanaged-code permission. The group of
 * immediate-mode vertex attribute signatures and the classic attribute-pointer signature do not
 * carry it.
 */
using System;
using System.Security;

namespace MoNo.OpenGL
{
    public static partial class GL
    {
        #region Delegates

        /// <summary>
        /// value must hold count matrices of 3 columns by 2 rows, so 6 floats each: count 2 reads
        /// 12 floats. With transpose false the floats are read column by column, and with true they
        /// are read row by row.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMMATRIX3X2FVPROC(Int32 location, UInt32 count, Boolean transpose, Single* value);
        /// <summary>
        /// Double-precision form with 3 columns by 4 rows, so 12 doubles per matrix: count 1 reads
        /// 96 bytes.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMMATRIX3X4DVPROC(Int32 location, UInt32 count, Boolean transpose, Double* value);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMMATRIX3X4FVPROC(Int32 location, UInt32 count, Boolean transpose, Single* value);
        /// <summary>
        /// Each 4x4 matrix takes 16 doubles, and location must belong to the program currently in
        /// use, since the call carries no program argument.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMMATRIX4DVPROC(Int32 location, UInt32 count, Boolean transpose, Double* value);
        /// <summary>
        /// count 3 reads 48 consecutive floats, filling three consecutive matrix elements of an
        /// array uniform that starts at location.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMMATRIX4FVPROC(Int32 location, UInt32 count, Boolean transpose, Single* value);
        /// <summary>
        /// 4 columns by 2 rows gives 8 values per matrix, so count 2 reads 16 doubles.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMMATRIX4X2DVPROC(Int32 location, UInt32 count, Boolean transpose, Double* value);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMMATRIX4X2FVPROC(Int32 location, UInt32 count, Boolean transpose, Single* value);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMMATRIX4X3DVPROC(Int32 location, UInt32 count, Boolean transpose, Double* value);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMMATRIX4X3FVPROC(Int32 location, UInt32 count, Boolean transpose, Single* value);
        /// <summary>
        /// indices holds one subroutine index for each active subroutine uniform location of the
        /// stage named by shadertype, and count must equal that number of locations. The selection
        /// applies to the program in use.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLUNIFORMSUBROUTINESUIVPROC(UInt32 shadertype, UInt32 count, UInt32* indices);
        /// <summary>
        /// Returns false when the buffer's data store became corrupt while it was mapped; its
        /// contents are then undefined and must be uploaded again. The buffer is addressed by name,
        /// so no target binding is needed.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate Boolean PFNGLUNMAPNAMEDBUFFERPROC(UInt32 buffer);
        /// <summary>
        /// Passing 0 leaves no program object in use.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLUSEPROGRAMPROC(UInt32 program);
        /// <summary>
        /// stages is a bitfield of shader stage bits, and each stage set in it is taken from
        /// program for the given pipeline object.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLUSEPROGRAMSTAGESPROC(UInt32 pipeline, UInt32 stages, UInt32 program);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVALIDATEPROGRAMPIPELINEPROC(UInt32 pipeline);
        /// <summary>
        /// Validation results go to the program's info log and validate status rather than being
        /// returned.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVALIDATEPROGRAMPROC(UInt32 program);
        /// <summary>
        /// This direct-state-access group edits the vertex array object named vaobj without binding
        /// it; this call routes attribute attribindex to the buffer binding slot bindingindex.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXARRAYATTRIBBINDINGPROC(UInt32 vaobj, UInt32 attribindex, UInt32 bindingindex);
        /// <summary>
        /// Float attribute format: integer data is converted to float and, when normalized is true,
        /// scaled to [0,1] or [-1,1]. relativeoffset is a byte offset from the start of each vertex
        /// in the bound buffer.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXARRAYATTRIBFORMATPROC(UInt32 vaobj, UInt32 attribindex, Int32 size, UInt32 type, Boolean normalized, UInt32 relativeoffset);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXARRAYATTRIBIFORMATPROC(UInt32 vaobj, UInt32 attribindex, Int32 size, UInt32 type, UInt32 relativeoffset);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXARRAYATTRIBLFORMATPROC(UInt32 vaobj, UInt32 attribindex, Int32 size, UInt32 type, UInt32 relativeoffset);
        /// <summary>
        /// With divisor 0 the attribute advances every vertex; with divisor N it advances once per
        /// N instances in instanced draws.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXARRAYBINDINGDIVISORPROC(UInt32 vaobj, UInt32 bindingindex, UInt32 divisor);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXARRAYELEMENTBUFFERPROC(UInt32 vaobj, UInt32 buffer);
        /// <summary>
        /// offset is a byte offset into buffer, typed IntPtr to match the native pointer-sized
        /// type, and stride is the byte distance between consecutive vertices.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXARRAYVERTEXBUFFERPROC(UInt32 vaobj, UInt32 bindingindex, UInt32 buffer, IntPtr offset, UInt32 stride);
        /// <summary>
        /// Binds count buffers to binding slots first through first+count-1, and buffers, offsets
        /// and strides each point to count elements: count 3 from first 2 fills slots 2, 3 and 4.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXARRAYVERTEXBUFFERSPROC(UInt32 vaobj, UInt32 first, UInt32 count, UInt32* buffers, IntPtr* offsets, UInt32* strides);
        /// <summary>
        /// In the immediate-mode forms, fewer than four components are padded from (0, 0, 0, 1), so
        /// calling the 2f form with 3 and 4 sets (3, 4, 0, 1). The v forms read as many elements
        /// from v as their digit names.
        /// </summary>
        public delegate void PFNGLVERTEXATTRIB1DPROC(UInt32 index, Double x);
        public unsafe delegate void PFNGLVERTEXATTRIB1DVPROC(UInt32 index, Double* v);
        public delegate void PFNGLVERTEXATTRIB1FPROC(UInt32 index, Single x);
        public unsafe delegate void PFNGLVERTEXATTRIB1FVPROC(UInt32 index, Single* v);
        public delegate void PFNGLVERTEXATTRIB1SPROC(UInt32 index, Int16 x);
        public unsafe delegate void PFNGLVERTEXATTRIB1SVPROC(UInt32 index, Int16* v);
        public delegate void PFNGLVERTEXATTRIB2DPROC(UInt32 index, Double x, Double y);
        public unsafe delegate void PFNGLVERTEXATTRIB2DVPROC(UInt32 index, Double* v);
        public delegate void PFNGLVERTEXATTRIB2FPROC(UInt32 index, Single x, Single y);
        public unsafe delegate void PFNGLVERTEXATTRIB2FVPROC(UInt32 index, Single* v);
        public delegate void PFNGLVERTEXATTRIB2SPROC(UInt32 index, Int16 x, Int16 y);
        public unsafe delegate void PFNGLVERTEXATTRIB2SVPROC(UInt32 index, Int16* v);
        public delegate void PFNGLVERTEXATTRIB3DPROC(UInt32 index, Double x, Double y, Double z);
        public unsafe delegate void PFNGLVERTEXATTRIB3DVPROC(UInt32 index, Double* v);
        public delegate void PFNGLVERTEXATTRIB3FPROC(UInt32 index, Single x, Single y, Single z);
        public unsafe delegate void PFNGLVERTEXATTRIB3FVPROC(UInt32 index, Single* v);
        public delegate void PFNGLVERTEXATTRIB3SPROC(UInt32 index, Int16 x, Int16 y, Int16 z);
        public unsafe delegate void PFNGLVERTEXATTRIB3SVPROC(UInt32 index, Int16* v);
        /// <summary>
        /// Without N, byte, short and int components are converted to float as plain numbers, so a
        /// byte of 100 becomes 100.0.
        /// </summary>
        public unsafe delegate void PFNGLVERTEXATTRIB4BVPROC(UInt32 index, SByte* v);
        public delegate void PFNGLVERTEXATTRIB4DPROC(UInt32 index, Double x, Double y, Double z, Double w);
        public unsafe delegate void PFNGLVERTEXATTRIB4DVPROC(UInt32 index, Double* v);
        public delegate void PFNGLVERTEXATTRIB4FPROC(UInt32 index, Single x, Single y, Single z, Single w);
        public unsafe delegate void PFNGLVERTEXATTRIB4FVPROC(UInt32 index, Single* v);
        public unsafe delegate void PFNGLVERTEXATTRIB4IVPROC(UInt32 index, Int32* v);
        /// <summary>
        /// The N forms normalize, mapping signed values to [-1, 1] and unsigned values to [0, 1]:
        /// an unsigned byte of 255 becomes 1.0 and 51 becomes 0.2.
        /// </summary>
        public unsafe delegate void PFNGLVERTEXATTRIB4NBVPROC(UInt32 index, SByte* v);
        public unsafe delegate void PFNGLVERTEXATTRIB4NIVPROC(UInt32 index, Int32* v);
        public unsafe delegate void PFNGLVERTEXATTRIB4NSVPROC(UInt32 index, Int16* v);
        public delegate void PFNGLVERTEXATTRIB4NUBPROC(UInt32 index, Byte x, Byte y, Byte z, Byte w);
        public unsafe delegate void PFNGLVERTEXATTRIB4NUBVPROC(UInt32 index, Byte* v);
        public unsafe delegate void PFNGLVERTEXATTRIB4NUIVPROC(UInt32 index, UInt32* v);
        public unsafe delegate void PFNGLVERTEXATTRIB4NUSVPROC(UInt32 index, UInt16* v);
        public delegate void PFNGLVERTEXATTRIB4SPROC(UInt32 index, Int16 x, Int16 y, Int16 z, Int16 w);
        public unsafe delegate void PFNGLVERTEXATTRIB4SVPROC(UInt32 index, Int16* v);
        public unsafe delegate void PFNGLVERTEXATTRIB4UBVPROC(UInt32 index, Byte* v);
        public unsafe delegate void PFNGLVERTEXATTRIB4UIVPROC(UInt32 index, UInt32* v);
        public unsafe delegate void PFNGLVERTEXATTRIB4USVPROC(UInt32 index, UInt16* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBBINDINGPROC(UInt32 attribindex, UInt32 bindingindex);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBDIVISORPROC(UInt32 index, UInt32 divisor);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBFORMATPROC(UInt32 attribindex, Int32 size, UInt32 type, Boolean normalized, UInt32 relativeoffset);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBI1IPROC(UInt32 index, Int32 x);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI1IVPROC(UInt32 index, Int32* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBI1UIPROC(UInt32 index, UInt32 x);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI1UIVPROC(UInt32 index, UInt32* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBI2IPROC(UInt32 index, Int32 x, Int32 y);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI2IVPROC(UInt32 index, Int32* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBI2UIPROC(UInt32 index, UInt32 x, UInt32 y);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI2UIVPROC(UInt32 index, UInt32* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBI3IPROC(UInt32 index, Int32 x, Int32 y, Int32 z);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI3IVPROC(UInt32 index, Int32* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBI3UIPROC(UInt32 index, UInt32 x, UInt32 y, UInt32 z);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI3UIVPROC(UInt32 index, UInt32* v);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI4BVPROC(UInt32 index, Byte* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBI4IPROC(UInt32 index, Int32 x, Int32 y, Int32 z, Int32 w);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI4IVPROC(UInt32 index, Int32* v);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI4SVPROC(UInt32 index, Int16* v);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI4UBVPROC(UInt32 index, Byte* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBI4UIPROC(UInt32 index, UInt32 x, UInt32 y, UInt32 z, UInt32 w);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI4UIVPROC(UInt32 index, UInt32* v);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBI4USVPROC(UInt32 index, UInt16* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBIFORMATPROC(UInt32 attribindex, Int32 size, UInt32 type, UInt32 relativeoffset);
        /// <summary>
        /// There is no normalized flag and integer components reach the shader unconverted. pointer
        /// is treated as a byte offset into the buffer bound to GL_ARRAY_BUFFER when one is bound.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBIPOINTERPROC(UInt32 index, Int32 size, UInt32 type, UInt32 stride, void* pointer);
        /// <summary>
        /// The L forms store full 64-bit doubles for double shader inputs instead of narrowing them
        /// to float.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBL1DPROC(UInt32 index, Double x);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBL1DVPROC(UInt32 index, Double* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBL2DPROC(UInt32 index, Double x, Double y);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBL2DVPROC(UInt32 index, Double* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBL3DPROC(UInt32 index, Double x, Double y, Double z);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBL3DVPROC(UInt32 index, Double* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBL4DPROC(UInt32 index, Double x, Double y, Double z, Double w);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBL4DVPROC(UInt32 index, Double* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBLFORMATPROC(UInt32 attribindex, Int32 size, UInt32 type, UInt32 relativeoffset);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBLPOINTERPROC(UInt32 index, Int32 size, UInt32 type, UInt32 stride, void* pointer);
        /// <summary>
        /// The P forms unpack one packed 32-bit value, with type selecting the signed or unsigned
        /// 2_10_10_10_REV layout; the 4-component form takes x, y and z from three 10-bit fields
        /// and w from the top 2 bits.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBP1UIPROC(UInt32 index, UInt32 type, Boolean normalized, UInt32 value);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBP1UIVPROC(UInt32 index, UInt32 type, Boolean normalized, UInt32* value);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBP2UIPROC(UInt32 index, UInt32 type, Boolean normalized, UInt32 value);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBP2UIVPROC(UInt32 index, UInt32 type, Boolean normalized, UInt32* value);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBP3UIPROC(UInt32 index, UInt32 type, Boolean normalized, UInt32 value);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBP3UIVPROC(UInt32 index, UInt32 type, Boolean normalized, UInt32* value);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXATTRIBP4UIPROC(UInt32 index, UInt32 type, Boolean normalized, UInt32 value);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVERTEXATTRIBP4UIVPROC(UInt32 index, UInt32 type, Boolean normalized, UInt32* value);
        /// <summary>
        /// stride 0 means the attributes are tightly packed, so the stride is computed from size
        /// and type: size 3 with float gives 12 bytes.
        /// </summary>
        public unsafe delegate void PFNGLVERTEXATTRIBPOINTERPROC(UInt32 index, Int32 size, UInt32 type, Boolean normalized, Int32 stride, void* pointer);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVERTEXBINDINGDIVISORPROC(UInt32 bindingindex, UInt32 divisor);
        /// <summary>
        /// v holds four floats (x, y, width, height) per viewport, so count 2 with first 1 reads 8
        /// floats into viewports 1 and 2.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVIEWPORTARRAYVPROC(UInt32 first, UInt32 count, Single* v);
        [SuppressUnmanagedCodeSecurity()]
        public delegate void PFNGLVIEWPORTINDEXEDFPROC(UInt32 index, Single x, Single y, Single w, Single h);
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLVIEWPORTINDEXEDFVPROC(UInt32 index, Single* v);
        /// <summary>
        /// The server waits on the sync object before running later commands, and the client thread
        /// does not block. flags must be 0 and timeout must be GL_TIMEOUT_IGNORED.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe delegate void PFNGLWAITSYNCPROC(GLsync* sync, UInt32 flags, UInt64 timeout);
        /// <summary>
        /// width and height are in pixels, and internalformat selects the storage format of the
        /// renderbuffer bound to target.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void RenderbufferStorage(UInt32 target, UInt32 internalformat, UInt32 width, UInt32 height);
        /// <summary>
        /// interval 0 lets buffer swaps happen immediately; 1 waits for one vertical refresh per
        /// swap, and 2 waits for two.
        /// </summary>
        [SuppressUnmanagedCodeSecurity()]
        public delegate void wglSwapInterval(Int32 interval);

        #endregion
    }
}
