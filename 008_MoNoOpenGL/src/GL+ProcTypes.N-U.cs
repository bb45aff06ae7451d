/*
 * Declares delegate types whose signatures match OpenGL entry points, in name order from
 * NamedBufferData through UniformMatrix3x2dv. Each delegate has no body; it fixes how managed
 * arguments are marshalled when a native GL function pointer is called through it. GL enums,
 * object names and sizes appear as uint, byte sizes and offsets as pointer-sized nint, and arrays,
 * strings and pixel data as raw pointers. Callers must pass memory that stays pinned or unmanaged
 * for the whole call. Because GL is a partial class, these types share one scope with the rest of
 * the bindings.
 */
using System;

namespace MoNo.OpenGL
{
    public unsafe static partial class GL
    {
        /// <summary>
        /// On .NET Framework this attribute skips the unmanaged-code permission stack walk on each
        /// call through the delegate; on .NET Core it has no effect. For NamedBufferData, size is a
        /// byte count, and the buffer's old storage is replaced by a new store of that size. A null
        /// data pointer allocates the store without filling it; otherwise size bytes are copied
        /// from data before the call returns.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLNAMEDBUFFERDATAPROC(uint buffer, nint size, void* data, uint usage);
        /// <summary>
        /// NamedBufferStorage creates immutable storage: after it succeeds, a second storage call
        /// on the same buffer is a GL error. Later uploads must go through the SubData form below
        /// or through mapping. The flags decide which of those is allowed.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLNAMEDBUFFERSTORAGEPROC(uint buffer, nint size, void* data, uint flags);
        /// <summary>
        /// Writes size bytes starting offset bytes into the existing store and leaves its size
        /// unchanged. For example, offset 16 and size 32 overwrite bytes 16 through 47. The range
        /// must fit inside the buffer, or GL raises an error and writes nothing.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLNAMEDBUFFERSUBDATAPROC(uint buffer, nint offset, nint size, void* data);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLNAMEDFRAMEBUFFERDRAWBUFFERPROC(uint framebuffer, uint buf);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLNAMEDFRAMEBUFFERDRAWBUFFERSPROC(uint framebuffer, uint n, uint* bufs);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLNAMEDFRAMEBUFFERPARAMETERIPROC(uint framebuffer, uint pname, int param);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLNAMEDFRAMEBUFFERREADBUFFERPROC(uint framebuffer, uint src);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLNAMEDFRAMEBUFFERRENDERBUFFERPROC(uint framebuffer, uint attachment, uint renderbuffertarget, uint renderbuffer);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLNAMEDFRAMEBUFFERTEXTURELAYERPROC(uint framebuffer, uint attachment, uint texture, int level, int layer);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLNAMEDFRAMEBUFFERTEXTUREPROC(uint framebuffer, uint attachment, uint texture, int level);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLNAMEDRENDERBUFFERSTORAGEMULTISAMPLEPROC(uint renderbuffer, uint samples, uint internalformat, uint width, uint height);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLNAMEDRENDERBUFFERSTORAGEPROC(uint renderbuffer, uint internalformat, uint width, uint height);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLOBJECTLABELPROC(uint identifier, uint name, uint length, byte* label);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLOBJECTPTRLABELPROC(void* ptr, uint length, byte* label);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPATCHPARAMETERFVPROC(uint pname, float* values);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPATCHPARAMETERIPROC(uint pname, int value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPAUSETRANSFORMFEEDBACKPROC();
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPOLYGONOFFSETCLAMPPROC(float factor, float units, float clamp);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPOPDEBUGGROUPPROC();
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPRIMITIVERESTARTINDEXPROC(uint index);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMBINARYPROC(uint program, uint binaryFormat, void* binary, uint length);
        public delegate void PFNGLPROGRAMPARAMETERIARBPROC(uint program, uint pname, int value);
        /// <summary>
        /// Sets a program parameter such as binary-retrievable or separable; it has to be set
        /// before the program is linked to affect that link.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMPARAMETERIPROC(uint program, uint pname, int value);
        /// <summary>
        /// The ProgramUniform forms name the target program directly, so they work without making
        /// that program current. The scalar forms set a single value at location.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM1DPROC(uint program, int location, double v0);
        /// <summary>
        /// In the vector forms, count counts uniform elements, not scalars. For a 1dv call with
        /// count 3, value must hold three doubles for location and the next two array elements.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM1DVPROC(uint program, int location, uint count, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM1FPROC(uint program, int location, float v0);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM1FVPROC(uint program, int location, uint count, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM1IPROC(uint program, int location, int v0);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM1IVPROC(uint program, int location, uint count, int* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM1UIPROC(uint program, int location, uint v0);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM1UIVPROC(uint program, int location, uint count, uint* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM2DPROC(uint program, int location, double v0, double v1);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM2DVPROC(uint program, int location, uint count, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM2FPROC(uint program, int location, float v0, float v1);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM2FVPROC(uint program, int location, uint count, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM2IPROC(uint program, int location, int v0, int v1);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM2IVPROC(uint program, int location, uint count, int* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM2UIPROC(uint program, int location, uint v0, uint v1);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM2UIVPROC(uint program, int location, uint count, uint* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM3DPROC(uint program, int location, double v0, double v1, double v2);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM3DVPROC(uint program, int location, uint count, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM3FPROC(uint program, int location, float v0, float v1, float v2);
        /// <summary>
        /// Each element here is a vec3, so value must hold count times 3 floats. With count 2, six
        /// floats are read: elements 0 and 1 of a vec3 array.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM3FVPROC(uint program, int location, uint count, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM3IPROC(uint program, int location, int v0, int v1, int v2);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM3IVPROC(uint program, int location, uint count, int* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM3UIPROC(uint program, int location, uint v0, uint v1, uint v2);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM3UIVPROC(uint program, int location, uint count, uint* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM4DPROC(uint program, int location, double v0, double v1, double v2, double v3);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM4DVPROC(uint program, int location, uint count, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM4FPROC(uint program, int location, float v0, float v1, float v2, float v3);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM4FVPROC(uint program, int location, uint count, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM4IPROC(uint program, int location, int v0, int v1, int v2, int v3);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM4IVPROC(uint program, int location, uint count, int* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROGRAMUNIFORM4UIPROC(uint program, int location, uint v0, uint v1, uint v2, uint v3);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORM4UIVPROC(uint program, int location, uint count, uint* value);
        /// <summary>
        /// transpose false means value is read column by column. A 2x2 matrix uses four doubles per
        /// element, so count 3 reads twelve.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX2DVPROC(uint program, int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX2FVPROC(uint program, int location, uint count, bool transpose, float* value);
        /// <summary>
        /// In GL naming, 2x3 means two columns of three rows, so each matrix uses six values; count
        /// 2 reads twelve doubles.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX2X3DVPROC(uint program, int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX2X3FVPROC(uint program, int location, uint count, bool transpose, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX2X4DVPROC(uint program, int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX2X4FVPROC(uint program, int location, uint count, bool transpose, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX3DVPROC(uint program, int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX3FVPROC(uint program, int location, uint count, bool transpose, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX3X2DVPROC(uint program, int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX3X2FVPROC(uint program, int location, uint count, bool transpose, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX3X4DVPROC(uint program, int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX3X4FVPROC(uint program, int location, uint count, bool transpose, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX4DVPROC(uint program, int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX4FVPROC(uint program, int location, uint count, bool transpose, float* value);
        /// <summary>
        /// A 4x2 matrix has four columns of two rows, eight values per element. With transpose
        /// true, the same eight values are read row by row instead.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX4X2DVPROC(uint program, int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX4X2FVPROC(uint program, int location, uint count, bool transpose, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX4X3DVPROC(uint program, int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPROGRAMUNIFORMMATRIX4X3FVPROC(uint program, int location, uint count, bool transpose, float* value);
        /// <summary>
        /// mode selects whether the first or last vertex of each primitive supplies flat-shaded
        /// outputs.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLPROVOKINGVERTEXPROC(uint mode);
        /// <summary>
        /// message points to length bytes naming the group. Every push must be matched by a pop,
        /// PopDebugGroup above, on the same context, and the nesting depth is limited.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLPUSHDEBUGGROUPPROC(uint source, uint id, uint length, byte* message);
        /// <summary>
        /// target must be the timestamp target. The GPU writes its time into query id once earlier
        /// commands finish, and the result is read back later.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLQUERYCOUNTERPROC(uint id, uint target);
        /// <summary>
        /// bufSize is the byte capacity of data. If width, height, format and type need more than
        /// that, GL reports an error instead of writing past the buffer. For example, 4 by 4 RGBA
        /// unsigned-byte pixels need 64 bytes.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLREADNPIXELSPROC(int x, int y, uint width, uint height, uint format, uint type, uint bufSize, void* data);
        /// <summary>
        /// Only lets the driver free compiler resources; a later shader compile still works.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLRELEASESHADERCOMPILERPROC();
        /// <summary>
        /// Acts on the renderbuffer bound to target, unlike the Named forms above, which take the
        /// renderbuffer name directly.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLRENDERBUFFERSTORAGEMULTISAMPLEPROC(uint target, uint samples, uint internalformat, uint width, uint height);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLRENDERBUFFERSTORAGEPROC(uint target, uint internalformat, uint width, uint height);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLRESUMETRANSFORMFEEDBACKPROC();
        /// <summary>
        /// value is a coverage fraction clamped to 0 to 1, and invert flips the mask it makes.
        /// </summary>
        public delegate void PFNGLSAMPLECOVERAGEPROC(float value, bool invert);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLSAMPLEMASKIPROC(uint maskNumber, uint mask);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLSAMPLERPARAMETERFPROC(uint sampler, uint pname, float param);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLSAMPLERPARAMETERFVPROC(uint sampler, uint pname, float* param);
        /// <summary>
        /// The Iiv and Iuiv forms keep values as signed or unsigned integers rather than
        /// normalizing them, for example the border color of integer textures.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLSAMPLERPARAMETERIIVPROC(uint sampler, uint pname, int* param);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLSAMPLERPARAMETERIPROC(uint sampler, uint pname, int param);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLSAMPLERPARAMETERIUIVPROC(uint sampler, uint pname, uint* param);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLSAMPLERPARAMETERIVPROC(uint sampler, uint pname, int* param);
        /// <summary>
        /// v holds four ints per viewport: left, bottom, width, height. Setting first 1 and count 2
        /// reads eight ints for viewports 1 and 2.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLSCISSORARRAYVPROC(uint first, uint count, int* v);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLSCISSORINDEXEDPROC(uint index, int left, int bottom, uint width, uint height);
        /// <summary>
        /// v points to the same four ints as the indexed form above, for a single viewport.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLSCISSORINDEXEDVPROC(uint index, int* v);
        /// <summary>
        /// shaders points to count shader names that all receive the same binary of length bytes in
        /// binaryformat.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLSHADERBINARYPROC(uint count, uint* shaders, uint binaryformat, void* binary, uint length);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLSHADERSOURCEPROC(uint shader, uint count, byte** @string, int* length);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLSHADERSTORAGEBLOCKBINDINGPROC(uint program, uint storageBlockIndex, uint storageBlockBinding);
        /// <summary>
        /// pEntryPoint is a zero-terminated name. pConstantIndex and pConstantValue are parallel
        /// arrays of numSpecializationConstants entries, so entry i sets constant pConstantIndex[i]
        /// to the bits in pConstantValue[i].
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLSPECIALIZESHADERPROC(uint shader, byte* pEntryPoint, uint numSpecializationConstants, uint* pConstantIndex, uint* pConstantValue);
        /// <summary>
        /// The @ prefix allows ref as a parameter name. face selects front, back or both, so the
        /// two faces can use different stencil tests.
        /// </summary>
        public delegate void PFNGLSTENCILFUNCSEPARATEPROC(uint face, uint func, int @ref, uint mask);
        public delegate void PFNGLSTENCILMASKSEPARATEPROC(uint face, uint mask);
        public delegate void PFNGLSTENCILOPSEPARATEPROC(uint face, uint sfail, uint dpfail, uint dppass);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXBUFFERPROC(uint target, uint internalformat, uint buffer);
        /// <summary>
        /// Exposes only bytes offset through offset+size-1 of buffer as texels. offset must meet
        /// the implementation's alignment rule, or GL raises an error.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXBUFFERRANGEPROC(uint target, uint internalformat, uint buffer, nint offset, nint size);
        /// <summary>
        /// When fixedsamplelocations is true, every texel uses the same sample count and sample
        /// positions.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXIMAGE2DMULTISAMPLEPROC(uint target, uint samples, uint internalformat, uint width, uint height, bool fixedsamplelocations);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXIMAGE3DMULTISAMPLEPROC(uint target, uint samples, uint internalformat, uint width, uint height, uint depth, bool fixedsamplelocations);
        public unsafe delegate void PFNGLTEXIMAGE3DPROC(uint target, int level, int internalformat, int width, int height, int depth, int border, uint format, uint type, void* pixels);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTEXPARAMETERIIVPROC(uint target, uint pname, int* @params);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTEXPARAMETERIUIVPROC(uint target, uint pname, uint* @params);
        /// <summary>
        /// TexStorage allocates all levels at once as immutable storage. levels must be at least 1
        /// and no more than a full mip chain; a 256-wide texture allows up to 9 levels.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXSTORAGE1DPROC(uint target, uint levels, uint internalformat, uint width);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXSTORAGE2DMULTISAMPLEPROC(uint target, uint samples, uint internalformat, uint width, uint height, bool fixedsamplelocations);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXSTORAGE2DPROC(uint target, uint levels, uint internalformat, uint width, uint height);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXSTORAGE3DMULTISAMPLEPROC(uint target, uint samples, uint internalformat, uint width, uint height, uint depth, bool fixedsamplelocations);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXSTORAGE3DPROC(uint target, uint levels, uint internalformat, uint width, uint height, uint depth);
        /// <summary>
        /// Replaces a box of texels at the given offsets within one level; the target's storage
        /// must already hold that whole box.
        /// </summary>
        public unsafe delegate void PFNGLTEXSUBIMAGE3DPROC(uint target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, uint format, uint type, void* pixels);
        /// <summary>
        /// Makes earlier writes to textures visible to later reads in draws, for rendering that
        /// samples a texture it also renders into.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTUREBARRIERPROC();
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTUREBUFFERPROC(uint texture, uint internalformat, uint buffer);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTUREBUFFERRANGEPROC(uint texture, uint internalformat, uint buffer, nint offset, nint size);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTUREPARAMETERFPROC(uint texture, uint pname, float param);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTEXTUREPARAMETERFVPROC(uint texture, uint pname, float* param);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTEXTUREPARAMETERIIVPROC(uint texture, uint pname, int* @params);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTUREPARAMETERIPROC(uint texture, uint pname, int param);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTEXTUREPARAMETERIUIVPROC(uint texture, uint pname, uint* @params);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTEXTUREPARAMETERIVPROC(uint texture, uint pname, int* param);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTURESTORAGE1DPROC(uint texture, uint levels, uint internalformat, uint width);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTURESTORAGE2DMULTISAMPLEPROC(uint texture, uint samples, uint internalformat, uint width, uint height, bool fixedsamplelocations);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTURESTORAGE2DPROC(uint texture, uint levels, uint internalformat, uint width, uint height);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTURESTORAGE3DMULTISAMPLEPROC(uint texture, uint samples, uint internalformat, uint width, uint height, uint depth, bool fixedsamplelocations);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTURESTORAGE3DPROC(uint texture, uint levels, uint internalformat, uint width, uint height, uint depth);
        /// <summary>
        /// The Texture forms take a texture name directly rather than a bound target. pixels holds
        /// width texels in the given format and type, written starting at xoffset.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTEXTURESUBIMAGE1DPROC(uint texture, int level, int xoffset, uint width, uint format, uint type, void* pixels);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTEXTURESUBIMAGE2DPROC(uint texture, int level, int xoffset, int yoffset, uint width, uint height, uint format, uint type, void* pixels);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTEXTURESUBIMAGE3DPROC(uint texture, int level, int xoffset, int yoffset, int zoffset, uint width, uint height, uint depth, uint format, uint type, void* pixels);
        /// <summary>
        /// Creates texture as a view on the levels minlevel to minlevel+numlevels-1 and layers
        /// minlayer to minlayer+numlayers-1 of origtexture. Both textures share storage, so writes
        /// through one are seen through the other. origtexture must have immutable storage.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTEXTUREVIEWPROC(uint texture, uint target, uint origtexture, uint internalformat, uint minlevel, uint numlevels, uint minlayer, uint numlayers);
        /// <summary>
        /// Binds the whole buffer to capture slot index of transform feedback object xfb. The Range
        /// form below binds only size bytes starting at offset.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTRANSFORMFEEDBACKBUFFERBASEPROC(uint xfb, uint index, uint buffer);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLTRANSFORMFEEDBACKBUFFERRANGEPROC(uint xfb, uint index, uint buffer, nint offset, nint size);
        /// <summary>
        /// varyings points to count zero-terminated output names. The list takes effect only when
        /// program is next linked.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLTRANSFORMFEEDBACKVARYINGSPROC(uint program, uint count, byte** varyings, uint bufferMode);
        /// <summary>
        /// The Uniform forms have no program parameter and write to the program currently in use,
        /// so one must be made current first.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM1DPROC(int location, double x);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM1DVPROC(int location, uint count, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM1FPROC(int location, float v0);
        /// <summary>
        /// count counts floats here, since each element is one float. count 4 sets a float array of
        /// four starting at location.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM1FVPROC(int location, uint count, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM1IPROC(int location, int v0);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM1IVPROC(int location, uint count, int* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM1UIPROC(int location, uint v0);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM1UIVPROC(int location, uint count, uint* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM2DPROC(int location, double x, double y);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM2DVPROC(int location, uint count, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM2FPROC(int location, float v0, float v1);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM2FVPROC(int location, uint count, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM2IPROC(int location, int v0, int v1);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM2IVPROC(int location, uint count, int* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM2UIPROC(int location, uint v0, uint v1);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM2UIVPROC(int location, uint count, uint* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM3DPROC(int location, double x, double y, double z);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM3DVPROC(int location, uint count, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM3FPROC(int location, float v0, float v1, float v2);
        /// <summary>
        /// Reads three floats per element, so count 3 reads nine floats for vec3 elements 0 through
        /// 2.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM3FVPROC(int location, uint count, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM3IPROC(int location, int v0, int v1, int v2);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM3IVPROC(int location, uint count, int* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM3UIPROC(int location, uint v0, uint v1, uint v2);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM3UIVPROC(int location, uint count, uint* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM4DPROC(int location, double x, double y, double z, double w);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM4DVPROC(int location, uint count, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM4FPROC(int location, float v0, float v1, float v2, float v3);
        /// <summary>
        /// Reads four floats per element, so a vec4 array of five elements needs count 5 and twenty
        /// floats.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM4FVPROC(int location, uint count, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM4IPROC(int location, int v0, int v1, int v2, int v3);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM4IVPROC(int location, uint count, int* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORM4UIPROC(int location, uint v0, uint v1, uint v2, uint v3);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORM4UIVPROC(int location, uint count, uint* value);
        /// <summary>
        /// Points uniform block uniformBlockIndex of program at binding point uniformBlockBinding.
        /// The buffer bound at that point then feeds the block.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLUNIFORMBLOCKBINDINGPROC(uint program, uint uniformBlockIndex, uint uniformBlockBinding);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORMMATRIX2DVPROC(int location, uint count, bool transpose, double* value);
        /// <summary>
        /// A 2x2 matrix reads four floats per element, column by column unless transpose is true.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORMMATRIX2FVPROC(int location, uint count, bool transpose, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORMMATRIX2X3DVPROC(int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORMMATRIX2X3FVPROC(int location, uint count, bool transpose, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORMMATRIX2X4DVPROC(int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORMMATRIX2X4FVPROC(int location, uint count, bool transpose, float* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORMMATRIX3DVPROC(int location, uint count, bool transpose, double* value);
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORMMATRIX3FVPROC(int location, uint count, bool transpose, float* value);
        /// <summary>
        /// Three columns of two rows, six doubles per matrix; count 2 reads twelve doubles from
        /// value.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLUNIFORMMATRIX3X2DVPROC(int location, uint count, bool transpose, double* value);
    }
}
