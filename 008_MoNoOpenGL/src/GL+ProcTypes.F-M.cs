/*
 * Declares managed delegate types whose signatures mirror the OpenGL entry points from
 * FramebufferTexture through MultTransposeMatrix, all nested in the partial static class GL.
 * Nothing here loads, stores or calls a function pointer. The types only fix the parameter and
 * return layout that a native pointer must match when it is invoked through one of them. Enums,
 * bitfields and most counts travel as uint, GLintptr-sized values as nint or IntPtr, and output
 * arrays and strings as raw pointers, so most of these types need an unsafe context and
 * caller-owned buffers. Most carry SuppressUnmanagedCodeSecurity, which on runtimes that enforce
 * code access security skips the per-call stack walk for unmanaged code; the rest keep that check.
 */
using System;
using MoNo;

namespace MoNo.OpenGL
{
	public static partial class GL
	{
		// Delegates
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLFRAMEBUFFERTEXTURE3DPROC (uint target, uint attachment, uint textarget, uint texture, int level, int zoffset);
		/// <summary>
		/// This ARB-suffixed type and the two after it have no SuppressUnmanagedCodeSecurity
		/// attribute. The core-named FramebufferTexture and FramebufferTextureLayer types below
		/// have the same parameter lists and do carry it.
		/// </summary>
		public delegate void PFNGLFRAMEBUFFERTEXTUREARBPROC (uint target, uint attachment, uint texture, int level);
		/// <summary>
		/// Adds face to the plain attach parameters; it selects one cube-map face by its enum value
		/// at the given mip level.
		/// </summary>
		public delegate void PFNGLFRAMEBUFFERTEXTUREFACEARBPROC (uint target, uint attachment, uint texture, int level, uint face);
		public delegate void PFNGLFRAMEBUFFERTEXTURELAYERARBPROC (uint target, uint attachment, uint texture, int level, int layer);
		/// <summary>
		/// Here level is the mip level and layer is the slice of an array or 3D texture, so level 2
		/// with layer 5 attaches the sixth slice of the third mip.
		/// </summary>
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLFRAMEBUFFERTEXTURELAYERPROC (uint target, uint attachment, uint texture, int level, int layer);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLFRAMEBUFFERTEXTUREPROC (uint target, uint attachment, uint texture, int level);
		/// <summary>
		/// Acts on whatever texture is bound to the target, so a bind must come first. The type
		/// below takes the texture name directly and needs no prior bind.
		/// </summary>
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLGENERATEMIPMAPPROC (uint target);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLGENERATETEXTUREMIPMAPPROC (uint texture);
		/// <summary>
		/// n is a count, and the pointer must address room for at least n uints, which GL fills
		/// with new names; with n = 3 that is 12 bytes. GL reads the count as signed GLsizei, so a
		/// uint above int.MaxValue arrives there as negative. The generator types that follow share
		/// this count-plus-buffer shape.
		/// </summary>
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGENFRAMEBUFFERSPROC (uint n, uint* framebuffers);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGENPROGRAMPIPELINESPROC (uint n, uint* pipelines);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGENRENDERBUFFERSPROC (uint n, uint* renderbuffers);
		/// <summary>
		/// Same shape as the generators above, with the count named count instead of n.
		/// </summary>
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGENSAMPLERSPROC (uint count, uint* samplers);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGENTRANSFORMFEEDBACKSPROC (uint n, uint* ids);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGENVERTEXARRAYSPROC (uint n, uint* arrays);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETACTIVEATOMICCOUNTERBUFFERIVPROC (uint program, uint bufferIndex, uint pname, int* @params);
		/// <summary>
		/// The name buffer is bounded by maxLength, which counts the terminator, while length
		/// receives the count without it. For an attribute called "pos" with maxLength 16, four
		/// bytes are written and length becomes 3. size and type each receive a single value.
		/// </summary>
		public unsafe delegate void PFNGLGETACTIVEATTRIBPROC (uint program, uint index, int maxLength, int* length, int* size, uint* type, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETACTIVESUBROUTINENAMEPROC (uint program, uint shadertype, uint index, uint bufsize, uint* length, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETACTIVESUBROUTINEUNIFORMIVPROC (uint program, uint shadertype, uint index, uint pname, int* values);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETACTIVESUBROUTINEUNIFORMNAMEPROC (uint program, uint shadertype, uint index, uint bufsize, uint* length, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETACTIVEUNIFORMBLOCKIVPROC (uint program, uint uniformBlockIndex, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETACTIVEUNIFORMBLOCKNAMEPROC (uint program, uint uniformBlockIndex, uint bufSize, uint* length, byte* uniformBlockName);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETACTIVEUNIFORMNAMEPROC (uint program, uint uniformIndex, uint bufSize, uint* length, byte* uniformName);
		public unsafe delegate void PFNGLGETACTIVEUNIFORMPROC (uint program, uint index, int maxLength, int* length, int* size, uint* type, byte* name);
		/// <summary>
		/// uniformIndices points to uniformCount indices, and params must hold uniformCount ints,
		/// one per index, for the single property named by pname.
		/// </summary>
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETACTIVEUNIFORMSIVPROC (uint program, uint uniformCount, uint* uniformIndices, uint pname, int* @params);
		/// <summary>
		/// out int lets the marshaler pass the address of a managed int, so the caller gets the
		/// number of shader names written without taking a pointer. shaders still needs room for
		/// maxCount uints.
		/// </summary>
		public unsafe delegate void PFNGLGETATTACHEDSHADERSPROC (uint program, int maxCount, out int count, uint* shaders);
		/// <summary>
		/// name must point to null-terminated bytes. GL returns -1 when it does not name an active
		/// attribute of the linked program.
		/// </summary>
		public unsafe delegate int PFNGLGETATTRIBLOCATIONPROC (uint program, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETBOOLEANI_VPROC (uint target, uint index, bool* data);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETBUFFERPARAMETERI64VPROC (uint target, uint pname, long* @params);
		/// <summary>
		/// This form has no size bound, so img must already be as large as the compressed image.
		/// The robust form further down adds bufSize.
		/// </summary>
		public unsafe delegate void PFNGLGETCOMPRESSEDTEXIMAGEPROC (uint target, int lod, void* img);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETCOMPRESSEDTEXTUREIMAGEPROC (uint texture, int level, uint bufSize, void* pixels);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETCOMPRESSEDTEXTURESUBIMAGEPROC (uint texture, int level, int xoffset, int yoffset, int zoffset, uint width, uint height, uint depth, uint bufSize, void* pixels);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate uint PFNGLGETDEBUGMESSAGELOGPROC (uint count, uint bufSize, uint* sources, uint* types, uint* ids, uint* severities, uint* lengths, byte* messageLog);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETDOUBLEI_VPROC (uint target, uint index, double* data);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETFLOATI_VPROC (uint target, uint index, float* data);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate int PFNGLGETFRAGDATAINDEXPROC (uint program, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate int PFNGLGETFRAGDATALOCATIONPROC (uint program, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETFRAMEBUFFERATTACHMENTPARAMETERIVPROC (uint target, uint attachment, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETFRAMEBUFFERPARAMETERIVPROC (uint target, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate uint PFNGLGETGRAPHICSRESETSTATUSPROC ();
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETINTEGER64I_VPROC (uint target, uint index, long* data);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETINTEGER64VPROC (uint pname, long* data);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETINTEGERI_VPROC (uint target, uint index, int* data);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETINTERNALFORMATI64VPROC (uint target, uint internalformat, uint pname, uint bufSize, long* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETINTERNALFORMATIVPROC (uint target, uint internalformat, uint pname, uint bufSize, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETMULTISAMPLEFVPROC (uint pname, uint index, float* val);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNAMEDBUFFERPARAMETERI64VPROC (uint buffer, uint pname, long* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNAMEDBUFFERPARAMETERIVPROC (uint buffer, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNAMEDBUFFERPOINTERVPROC (uint buffer, uint pname, void** @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNAMEDBUFFERSUBDATAPROC (uint buffer, System.IntPtr offset, System.IntPtr size, void* data);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNAMEDFRAMEBUFFERATTACHMENTPARAMETERIVPROC (uint framebuffer, uint attachment, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNAMEDFRAMEBUFFERPARAMETERIVPROC (uint framebuffer, uint pname, int* param);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNAMEDRENDERBUFFERPARAMETERIVPROC (uint renderbuffer, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNCOMPRESSEDTEXIMAGEPROC (uint target, int lod, uint bufSize, void* pixels);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNTEXIMAGEPROC (uint target, int level, uint format, uint type, uint bufSize, void* pixels);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNUNIFORMDVPROC (uint program, int location, uint bufSize, double* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNUNIFORMFVPROC (uint program, int location, uint bufSize, float* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNUNIFORMIVPROC (uint program, int location, uint bufSize, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETNUNIFORMUIVPROC (uint program, int location, uint bufSize, uint* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETOBJECTLABELPROC (uint identifier, uint name, uint bufSize, uint* length, byte* label);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETOBJECTPTRLABELPROC (void* ptr, uint bufSize, uint* length, byte* label);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETPROGRAMBINARYPROC (uint program, uint bufSize, uint* length, uint* binaryFormat, void* binary);
		/// <summary>
		/// Like the attached-shaders query, this reports the written length through an out int.
		/// infoLog still needs bufSize bytes, including the terminator.
		/// </summary>
		public unsafe delegate void PFNGLGETPROGRAMINFOLOGPROC (uint program, int bufSize, out int length, byte* infoLog);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETPROGRAMINTERFACEIVPROC (uint program, uint programInterface, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETPROGRAMIVPROC (uint program, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETPROGRAMPIPELINEINFOLOGPROC (uint pipeline, uint bufSize, uint* length, byte* infoLog);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETPROGRAMPIPELINEIVPROC (uint pipeline, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate uint PFNGLGETPROGRAMRESOURCEINDEXPROC (uint program, uint programInterface, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETPROGRAMRESOURCEIVPROC (uint program, uint programInterface, uint index, uint propCount, uint* props, uint bufSize, uint* length, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate int PFNGLGETPROGRAMRESOURCELOCATIONINDEXPROC (uint program, uint programInterface, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate int PFNGLGETPROGRAMRESOURCELOCATIONPROC (uint program, uint programInterface, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETPROGRAMRESOURCENAMEPROC (uint program, uint programInterface, uint index, uint bufSize, uint* length, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETPROGRAMSTAGEIVPROC (uint program, uint shadertype, uint pname, int* values);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLGETQUERYBUFFEROBJECTI64VPROC (uint id, uint buffer, uint pname, nint offset);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLGETQUERYBUFFEROBJECTIVPROC (uint id, uint buffer, uint pname, nint offset);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLGETQUERYBUFFEROBJECTUI64VPROC (uint id, uint buffer, uint pname, nint offset);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLGETQUERYBUFFEROBJECTUIVPROC (uint id, uint buffer, uint pname, nint offset);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETQUERYINDEXEDIVPROC (uint target, uint index, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETQUERYOBJECTI64VPROC (uint id, uint pname, long* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETQUERYOBJECTUI64VPROC (uint id, uint pname, ulong* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETRENDERBUFFERPARAMETERIVPROC (uint target, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETSAMPLERPARAMETERFVPROC (uint sampler, uint pname, float* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETSAMPLERPARAMETERIIVPROC (uint sampler, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETSAMPLERPARAMETERIUIVPROC (uint sampler, uint pname, uint* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETSAMPLERPARAMETERIVPROC (uint sampler, uint pname, int* @params);
		/// <summary>
		/// Has no security attribute and returns the log length through an out int, matching the
		/// program info-log type above.
		/// </summary>
		public unsafe delegate void PFNGLGETSHADERINFOLOGPROC (uint shader, int bufSize, out int length, byte* infoLog);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETSHADERIVPROC (uint shader, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETSHADERPRECISIONFORMATPROC (uint shadertype, uint precisiontype, int* range, int* precision);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETSHADERSOURCEPROC (uint shader, uint bufSize, uint* length, byte* source);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate byte* PFNGLGETSTRINGIPROC (uint name, uint index);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate uint PFNGLGETSUBROUTINEINDEXPROC (uint program, uint shadertype, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate int PFNGLGETSUBROUTINEUNIFORMLOCATIONPROC (uint program, uint shadertype, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETSYNCIVPROC (GLsync* sync, uint pname, uint bufSize, uint* length, int* values);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXPARAMETERIIVPROC (uint target, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXPARAMETERIUIVPROC (uint target, uint pname, uint* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXTUREIMAGEPROC (uint texture, int level, uint format, uint type, uint bufSize, void* pixels);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXTURELEVELPARAMETERFVPROC (uint texture, int level, uint pname, float* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXTURELEVELPARAMETERIVPROC (uint texture, int level, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXTUREPARAMETERFVPROC (uint texture, uint pname, float* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXTUREPARAMETERIIVPROC (uint texture, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXTUREPARAMETERIUIVPROC (uint texture, uint pname, uint* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXTUREPARAMETERIVPROC (uint texture, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTEXTURESUBIMAGEPROC (uint texture, int level, int xoffset, int yoffset, int zoffset, uint width, uint height, uint depth, uint format, uint type, uint bufSize, void* pixels);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTRANSFORMFEEDBACKI64_VPROC (uint xfb, uint pname, uint index, long* param);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTRANSFORMFEEDBACKIVPROC (uint xfb, uint pname, int* param);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTRANSFORMFEEDBACKI_VPROC (uint xfb, uint pname, uint index, int* param);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETTRANSFORMFEEDBACKVARYINGPROC (uint program, uint index, uint bufSize, uint* length, uint* size, uint* type, byte* name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate uint PFNGLGETUNIFORMBLOCKINDEXPROC (uint program, byte* uniformBlockName);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETUNIFORMDVPROC (uint program, int location, double* @params);
		public unsafe delegate void PFNGLGETUNIFORMFVPROC (uint program, int location, float* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETUNIFORMINDICESPROC (uint program, uint uniformCount, byte** uniformNames, uint* uniformIndices);
		public unsafe delegate void PFNGLGETUNIFORMIVPROC (uint program, int location, int* @params);
		/// <summary>
		/// Takes a managed string, which the default marshaling rules convert to a null-terminated
		/// narrow string. The byte* lookups above need caller-supplied terminated bytes instead.
		/// Returns -1 when the name is not an active uniform.
		/// </summary>
		public delegate int PFNGLGETUNIFORMLOCATIONPROC (uint program, string name);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETUNIFORMSUBROUTINEUIVPROC (uint shadertype, int location, uint* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETUNIFORMUIVPROC (uint program, int location, uint* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETVERTEXARRAYINDEXED64IVPROC (uint vaobj, uint index, uint pname, long* param);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETVERTEXARRAYINDEXEDIVPROC (uint vaobj, uint index, uint pname, int* param);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETVERTEXARRAYIVPROC (uint vaobj, uint pname, int* param);
		/// <summary>
		/// This type and its float and int siblings below have no security attribute. The IIV and
		/// IUIV types between them have it.
		/// </summary>
		public unsafe delegate void PFNGLGETVERTEXATTRIBDVPROC (uint index, uint pname, double* @params);
		public unsafe delegate void PFNGLGETVERTEXATTRIBFVPROC (uint index, uint pname, float* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETVERTEXATTRIBIIVPROC (uint index, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETVERTEXATTRIBIUIVPROC (uint index, uint pname, uint* @params);
		public unsafe delegate void PFNGLGETVERTEXATTRIBIVPROC (uint index, uint pname, int* @params);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLGETVERTEXATTRIBLDVPROC (uint index, uint pname, double* @params);
		public unsafe delegate void PFNGLGETVERTEXATTRIBPOINTERVPROC (uint index, uint pname, void* pointer);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLINVALIDATEBUFFERDATAPROC (uint buffer);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLINVALIDATEBUFFERSUBDATAPROC (uint buffer, nint offset, nint length);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLINVALIDATEFRAMEBUFFERPROC (uint target, uint numAttachments, uint* attachments);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLINVALIDATENAMEDFRAMEBUFFERDATAPROC (uint framebuffer, uint numAttachments, uint* attachments);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLINVALIDATENAMEDFRAMEBUFFERSUBDATAPROC (uint framebuffer, uint numAttachments, uint* attachments, int x, int y, uint width, uint height);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLINVALIDATESUBFRAMEBUFFERPROC (uint target, uint numAttachments, uint* attachments, int x, int y, uint width, uint height);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLINVALIDATETEXIMAGEPROC (uint texture, int level);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLINVALIDATETEXSUBIMAGEPROC (uint texture, int level, int xoffset, int yoffset, int zoffset, uint width, uint height, uint depth);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate bool PFNGLISENABLEDIPROC (uint target, uint index);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate bool PFNGLISFRAMEBUFFERPROC (uint framebuffer);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate bool PFNGLISPROGRAMPIPELINEPROC (uint pipeline);
		public delegate bool PFNGLISPROGRAMPROC (uint program);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate bool PFNGLISRENDERBUFFERPROC (uint renderbuffer);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate bool PFNGLISSAMPLERPROC (uint sampler);
		public delegate bool PFNGLISSHADERPROC (uint shader);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate bool PFNGLISSYNCPROC (GLsync* sync);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate bool PFNGLISTRANSFORMFEEDBACKPROC (uint id);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate bool PFNGLISVERTEXARRAYPROC (uint array);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLLINKPROGRAMPROC (uint program);
		/// <summary>
		/// Arrays of blittable types marshal as a pointer to their first element. GL reads 16
		/// values as a row-major 4×4 matrix, so the array needs at least 16 elements.
		/// </summary>
		public delegate void PFNGLLOADTRANSPOSEMATRIXDPROC (double[] m);
		public delegate void PFNGLLOADTRANSPOSEMATRIXFPROC (float[] m);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void* PFNGLMAPBUFFERRANGEPROC (uint target, nint offset, nint length, uint access);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void* PFNGLMAPNAMEDBUFFERPROC (uint buffer, uint access);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void* PFNGLMAPNAMEDBUFFERRANGEPROC (uint buffer, nint offset, nint length, uint access);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLMEMORYBARRIERBYREGIONPROC (uint barriers);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLMEMORYBARRIERPROC (uint barriers);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public delegate void PFNGLMINSAMPLESHADINGPROC (float value);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLMULTIDRAWARRAYSINDIRECTCOUNTPROC (uint mode, void* indirect, nint drawcount, uint maxdrawcount, uint stride);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLMULTIDRAWARRAYSINDIRECTPROC (uint mode, void* indirect, uint drawcount, uint stride);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLMULTIDRAWELEMENTSBASEVERTEXPROC (uint mode, uint* count, uint type, void** indices, uint drawcount, int* basevertex);
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLMULTIDRAWELEMENTSINDIRECTCOUNTPROC (uint mode, uint type, void* indirect, nint drawcount, uint maxdrawcount, uint stride);
		/// <summary>
		/// With stride 0, the commands at indirect are read as packed 20-byte records of five
		/// uints, one per draw.
		/// </summary>
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public unsafe delegate void PFNGLMULTIDRAWELEMENTSINDIRECTPROC (uint mode, uint type, void* indirect, uint drawcount, uint stride);
		/// <summary>
		/// target selects a texture unit. Components left out take their defaults, t = 0, r = 0 and
		/// q = 1, so the 2F form with s and t yields (s, t, 0, 1).
		/// </summary>
		public delegate void PFNGLMULTITEXCOORD1DPROC (uint target, double s);
		/// <summary>
		/// Each pointer form reads as many elements as the digit in its name. This one reads one
		/// double, and the 3SV form reads three shorts.
		/// </summary>
		public unsafe delegate void PFNGLMULTITEXCOORD1DVPROC (uint target, double* v);
		public delegate void PFNGLMULTITEXCOORD1FPROC (uint target, float s);
		public unsafe delegate void PFNGLMULTITEXCOORD1FVPROC (uint target, float* v);
		public delegate void PFNGLMULTITEXCOORD1IPROC (uint target, int s);
		public unsafe delegate void PFNGLMULTITEXCOORD1IVPROC (uint target, int* v);
		public delegate void PFNGLMULTITEXCOORD1SPROC (uint target, short s);
		public unsafe delegate void PFNGLMULTITEXCOORD1SVPROC (uint target, short* v);
		public delegate void PFNGLMULTITEXCOORD2DPROC (uint target, double s, double t);
		public unsafe delegate void PFNGLMULTITEXCOORD2DVPROC (uint target, double* v);
		public delegate void PFNGLMULTITEXCOORD2FPROC (uint target, float s, float t);
		public unsafe delegate void PFNGLMULTITEXCOORD2FVPROC (uint target, float* v);
		public delegate void PFNGLMULTITEXCOORD2IPROC (uint target, int s, int t);
		public unsafe delegate void PFNGLMULTITEXCOORD2IVPROC (uint target, int* v);
		public delegate void PFNGLMULTITEXCOORD2SPROC (uint target, short s, short t);
		public unsafe delegate void PFNGLMULTITEXCOORD2SVPROC (uint target, short* v);
		public delegate void PFNGLMULTITEXCOORD3DPROC (uint target, double s, double t, double r);
		public unsafe delegate void PFNGLMULTITEXCOORD3DVPROC (uint target, double* v);
		public delegate void PFNGLMULTITEXCOORD3FPROC (uint target, float s, float t, float r);
		public unsafe delegate void PFNGLMULTITEXCOORD3FVPROC (uint target, float* v);
		public delegate void PFNGLMULTITEXCOORD3IPROC (uint target, int s, int t, int r);
		public unsafe delegate void PFNGLMULTITEXCOORD3IVPROC (uint target, int* v);
		public delegate void PFNGLMULTITEXCOORD3SPROC (uint target, short s, short t, short r);
		public unsafe delegate void PFNGLMULTITEXCOORD3SVPROC (uint target, short* v);
		/// <summary>
		/// Supplies all four components, so none of the defaults used by the shorter forms apply.
		/// </summary>
		public delegate void PFNGLMULTITEXCOORD4DPROC (uint target, double s, double t, double r, double q);
		public unsafe delegate void PFNGLMULTITEXCOORD4DVPROC (uint target, double* v);
		public delegate void PFNGLMULTITEXCOORD4FPROC (uint target, float s, float t, float r, float q);
		public unsafe delegate void PFNGLMULTITEXCOORD4FVPROC (uint target, float* v);
		public delegate void PFNGLMULTITEXCOORD4IPROC (uint target, int s, int t, int r, int q);
		public unsafe delegate void PFNGLMULTITEXCOORD4IVPROC (uint target, int* v);
		public delegate void PFNGLMULTITEXCOORD4SPROC (uint target, short s, short t, short r, short q);
		public unsafe delegate void PFNGLMULTITEXCOORD4SVPROC (uint target, short* v);
		/// <summary>
		/// Multiplies the current matrix by the 16 row-major values in m rather than replacing it.
		/// As with the load forms, m needs at least 16 elements.
		/// </summary>
		public delegate void PFNGLMULTTRANSPOSEMATRIXDPROC (double[] m);
		public delegate void PFNGLMULTTRANSPOSEMATRIXFPROC (float[] m);
	}
}
