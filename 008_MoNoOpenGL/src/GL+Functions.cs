/*
 * Declares the OpenGL 1.0 and 1.1 functions as P/Invoke calls into opengl32. They take pointer,
 * array or out parameters where GL reads or fills memory, and two glGetBooleanv helpers widen GL's
 * byte booleans into uint. Each extern is looked up by name in opengl32 on its first call, so an
 * entry point the library lacks fails only then, with EntryPointNotFoundException. All of these
 * calls act on the GL context that is current on the calling thread, and none of them makes a
 * context current.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace MoNo.OpenGL
{
    /// <summary>
    /// The GL 1.0/1.1 entry points that opengl32 exports itself, called directly. Later entry
    /// points are the delegate fields bound by the static constructor.
    /// </summary>
    public static partial class GL
    {
        /// <summary>
        /// SuppressUnmanagedCodeSecurity drops the code-access security check that would otherwise
        /// run on every one of these small calls.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glAlphaFunc(uint func, float @ref);

        /// <summary>
        /// Sends the vertex at index i of every enabled client array, as a vertex call inside
        /// glBegin and glEnd would.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glArrayElement(int i);

        /// <summary>
        /// glBegin must be matched by glEnd; between the two, GL accepts only vertex-level calls
        /// such as glVertex, glNormal, glColor and glTexCoord.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glBegin(uint mode);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glBindTexture(uint target, uint texture);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glBlendFunc(uint sfactor, uint dfactor);

        /// <summary>
        /// Runs the commands that glNewList recorded under list.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glCallList(uint list);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glClear(uint mask);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glClearColor(float red, float green, float blue, float alpha);

        /// <summary>
        /// glClear uses this value for the depth buffer; GL clamps it to the range 0 to 1.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glClearDepth(double depth);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glClearStencil(int s);

        /// <summary>
        /// equation points to four doubles, the plane coefficients; glGetClipPlane fills the same
        /// four.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glClipPlane(uint plane, double* equation);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glColor3ub(byte red, byte green, byte blue);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glColor4f(float red, float green, float blue, float alpha);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glColor4ub(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// U1 marshals each bool as one byte, the size of GLboolean; the default marshalling would
        /// pass a four-byte Win32 BOOL.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glColorMask([MarshalAs(UnmanagedType.U1)] bool red, [MarshalAs(UnmanagedType.U1)] bool green, [MarshalAs(UnmanagedType.U1)] bool blue, [MarshalAs(UnmanagedType.U1)] bool alpha);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glColorMaterial(uint face, uint mode);

        /// <summary>
        /// The pointer functions only record the address, and GL reads the memory when glDrawArrays
        /// or glDrawElements runs. The array must therefore stay pinned until then, not just for
        /// this call.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glColorPointer(int size, uint type, int stride, void* pointer);

        /// <summary>
        /// Copies a rectangle of the buffer chosen by glReadBuffer into the texture bound to
        /// target.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glCopyTexImage2D(uint target, int level, uint internalFormat, int x, int y, int width, int height, int border);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glCullFace(uint mode);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glDeleteLists(uint list, int range);

        /// <summary>
        /// textures must point to n names; glGenTextures fills n new names in the same way.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glDeleteTextures(int n, uint* textures);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glDepthFunc(uint func);

        /// <summary>
        /// flag is a raw GLboolean byte: 0 turns depth writes off and any other value turns them
        /// on.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glDepthMask(byte flag);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glDisable(uint cap);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glDisableClientState(uint array);

        /// <summary>
        /// Draws count vertices from the enabled client arrays, starting at index first.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glDrawArrays(uint mode, int first, int count);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glDrawBuffer(uint mode);

        /// <summary>
        /// indices points to count indices of the given type, each an index into the arrays set by
        /// the pointer functions.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glDrawElements(uint mode, int count, uint type, void* indices);

        /// <summary>
        /// pixels points to width times height pixels, laid out by format, type and the unpack
        /// settings made with glPixelStorei.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glDrawPixels(int width, int height, uint format, uint type, void* pixels);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glEnable(uint cap);

        /// <summary>
        /// An array set with a pointer function takes part in drawing only while its client state
        /// is enabled.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glEnableClientState(uint array);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glEnd();

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glEndList();

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glFinish();

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glFlush();

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glFrustum(double left, double right, double bottom, double top, double zNear, double zFar);

        /// <summary>
        /// Returns the first of range consecutive list names, or 0 when none could be reserved;
        /// glDeleteLists frees them with the same base and range.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern uint glGenLists(int range);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glGenTextures(int n, uint* textures);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glGetBooleanv(uint pname, byte* @params);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glGetClipPlane(uint plane, double* equation);

        /// <summary>
        /// The out overloads suit states with one value; the pointer overloads need room for every
        /// component, for example 16 for a matrix.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glGetDoublev(uint pname, out double @params);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glGetDoublev(uint pname, double* @params);

        /// <summary>
        /// Returns one stored error flag and clears it, so calling until it returns 0 drains them
        /// all.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern uint glGetError();

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glGetFloatv(uint pname, out float @params);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glGetFloatv(uint pname, float* @params);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glGetIntegerv(uint pname, out int @params);

        /// <summary>
        /// The int[] is pinned only for this call and must be at least as long as the state that is
        /// queried.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glGetIntegerv(uint pname, int[] @params);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glGetLightfv(uint light, uint pname, float* @params);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glGetMaterialfv(uint face, uint pname, out float @params);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glGetMaterialfv(uint face, uint pname, float* @params);

        /// <summary>
        /// Returns a pointer to a static string that GL owns; read it with Marshal.PtrToStringAnsi
        /// and never free it. It is IntPtr.Zero on error or when no context is current.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr glGetString(uint name);

        /// <summary>
        /// pixels must hold the whole level of the bound texture in the given format and type.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glGetTexImage(uint target, int level, uint format, uint type, void* pixels);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glInitNames();

        /// <summary>
        /// Returns the raw GLboolean, which is 0 when the capability is off.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern byte glIsEnabled(uint cap);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glLightModeli(uint pname, int param);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glLightf(uint light, uint pname, float param);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glLightfv(uint light, uint pname, float* @params);

        /// <summary>
        /// The array is pinned for this call only, and GL copies the values, for example four for a
        /// position or a colour.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glLightfv(uint light, uint pname, float[] @params);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glLineStipple(int factor, ushort pattern);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glLineWidth(float width);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glLoadIdentity();

        /// <summary>
        /// m points to 16 floats in column-major order.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glLoadMatrixf(float* m);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glLogicOp(uint opcode);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glMaterialf(uint face, uint pname, float param);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glMaterialfv(uint face, uint pname, float* @params);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glMatrixMode(uint mode);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glMultMatrixd(double* m);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glMultMatrixf(float* m);

        /// <summary>
        /// Commands up to glEndList are recorded into list, and depending on mode they may also run
        /// at once.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glNewList(uint list, uint mode);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glNormal3d(double nx, double ny, double nz);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glNormal3dv(double[] v);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glNormal3f(float nx, float ny, float nz);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glNormal3fv(float[] v);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glNormalPointer(uint type, int stride, void* pointer);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar);

        /// <summary>
        /// Sets row alignment and similar packing used by glReadPixels, glDrawPixels and
        /// glTexImage2D; the default alignment of 4 matters for rows of RGB bytes.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPixelStorei(uint pname, int param);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPointSize(float size);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPolygonMode(uint face, uint mode);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPolygonOffset(float factor, float units);

        /// <summary>
        /// glPopAttrib restores the groups saved by the last glPushAttrib, so each push needs its
        /// pop in the same context.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPopAttrib();

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPopMatrix();

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPopName();

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPushAttrib(uint mask);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPushMatrix();

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glPushName(uint name);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glReadBuffer(uint mode);

        /// <summary>
        /// Reads from the buffer chosen by glReadBuffer into pixels, which must hold width times
        /// height pixels as format, type and the pack alignment lay them out.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glReadPixels(int x, int y, int width, int height, uint format, uint type, void* pixels);

        /// <summary>
        /// Leaving selection mode returns the number of hits written to the select buffer, or -1 if
        /// the buffer overflowed.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern int glRenderMode(uint mode);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glScaled(double x, double y, double z);

        /// <summary>
        /// GL keeps this pointer and writes hits into it until glRenderMode leaves selection mode.
        /// The buffer must stay pinned across those calls; a fixed block that ends with this call
        /// is not enough.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glSelectBuffer(int size, uint* buffer);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glStencilFunc(uint func, int @ref, uint mask);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glStencilMask(uint mask);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glStencilOp(uint fail, uint zfail, uint zpass);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glTexCoord2d(double s, double t);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glTexCoord2f(float s, float t);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glTexCoordPointer(int size, uint type, int stride, void* pointer);

        /// <summary>
        /// With EYE_PLANE, params holds four doubles, the plane coefficients.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glTexGendv(uint coord, uint pname, double[] @params);

        /// <summary>
        /// param is an int, so int constants such as EYE_LINEAR fit without a cast; coord and pname
        /// still take uint.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glTexGeni(uint coord, uint pname, int param);

        /// <summary>
        /// Passing IntPtr.Zero as pixels reserves the texture storage without uploading any data.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glTexImage2D(uint target, int level, int internalformat, int width, int height, int border, uint format, uint type, IntPtr pixels);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glTexParameteri(uint target, uint pname, int param);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glTranslated(double x, double y, double z);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glTranslatef(float x, float y, float z);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glVertex2d(double x, double y);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glVertex2f(float x, float y);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glVertex2i(int x, int y);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glVertex3d(double x, double y, double z);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glVertex3f(float x, float y, float z);

        /// <summary>
        /// v points to three floats.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glVertex3fv(float* v);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glVertex4d(double x, double y, double z, double w);

        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glVertex4f(float x, float y, float z, float w);

        /// <summary>
        /// size is the number of components per vertex, 2 to 4. A stride of 0 means the items are
        /// tightly packed; for example, three floats per vertex give a stride of 12 bytes.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe void glVertexPointer(int size, uint type, int stride, void* pointer);

        /// <summary>
        /// Maps normalized device coordinates to window pixels, with x and y giving the lower left
        /// corner.
        /// </summary>
        [DllImport("opengl32"), SuppressUnmanagedCodeSecurity]
        public static extern void glViewport(int x, int y, int width, int height);

        /// <summary>
        /// GL writes one byte per boolean; each is widened to a uint here, so values must hold as
        /// many entries as the state has components (4 for the colour write mask).
        /// </summary>
        public static unsafe void glGetBooleanv(uint pname, uint[] values)
        {
            // GL writes one byte per component into this 16-byte stack block, so only states of at
            // most 16 components fit; the block is freed when the method returns.
            byte* buf = stackalloc byte[16];
            glGetBooleanv(pname, buf);
            // Copies as many entries as the smaller of values.Length and 16. For a colour mask
            // with only red and alpha set, values becomes 1, 0, 0, 1, and any further array
            // entries keep what they held.
            for (int i = 0; i < values.Length && i < 16; i++) values[i] = buf[i];
        }

        public static unsafe void glGetBooleanv(uint pname, out uint value)
        {
            byte* buf = stackalloc byte[16];
            glGetBooleanv(pname, buf);
            // Only the first component is returned, which suits single-value states such as the
            // depth write mask.
            value = buf[0];
        }
    }
}
