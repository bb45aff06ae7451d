/*
 * Holds the shared current-context field and the scope types that undo GL state on Dispose.
 * MatrixPop pops the matrix stack. VertexArrayScope turns on client vertex arrays as their
 * pointers are set, and on Dispose turns off those it turned on. All attribute pointers in one
 * scope share its stride, and draws go through the scope.
 */
using System;
using System.Runtime.ExceptionServices;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Private members --

        /// <summary>
        /// Only Context.MakeCurrent sets this field, and every MGL call that needs the current
        /// context reads it.
        /// </summary>
        private static IContext _current;

        #endregion // -- Private members --

        #region Matrix

        private class MatrixPop : IDisposable
        {
            public void Dispose() { GL.glPopMatrix(); }
        }

        #endregion // Matrix

        #region -- Vertex arrays --

        #region VertexArrayScope

        public class VertexArrayScope : IDisposable
        {
            #region Private members

            /// <summary>
            /// 0 means tightly packed; for interleaved records it is the record size.
            /// </summary>
            private readonly int _stride;
            /// <summary>
            /// Each flag records that this scope enabled that array, so Dispose disables exactly
            /// those. An array that was already enabled before the scope is still disabled at the
            /// end if the scope set its pointer.
            /// </summary>
            private bool _vertex;
            private bool _normal;
            private bool _color;
            private bool _uv;

            #endregion // Private members

            public VertexArrayScope(int stride) { _stride = stride; }

            public VertexArrayScope() : this(0) { }

            public void Dispose()
            {
                if (_vertex) GL.glDisableClientState((uint)GLEnableCap.VertexArray);
                if (_normal) GL.glDisableClientState((uint)GLEnableCap.NormalArray);
                if (_color) GL.glDisableClientState((uint)GLEnableCap.ColorArray);
                if (_uv) GL.glDisableClientState((uint)GLEnableCap.TextureCoordArray);
            }

            /// <summary>
            /// The array is enabled once per scope, but the pointer is updated on every call, so a
            /// second call moves the array without another enable.
            /// </summary>
            public unsafe void EnableVertex(int size, uint type, void* ptr) { if (!_vertex) { GL.glEnableClientState((uint)GLEnableCap.VertexArray); } GL.glVertexPointer(size, type, _stride, ptr); _vertex = true; }
            /// <summary>
            /// Normal and color arrays are skipped in color-map selection mode, so only positions
            /// and the current selection color reach GL.
            /// </summary>
            public unsafe void EnableNormal(uint type, void* ptr) { if (IsColorMapSelectionMode) return; if (!_normal) { GL.glEnableClientState((uint)GLEnableCap.NormalArray); } GL.glNormalPointer(type, _stride, ptr); _normal = true; }
            public unsafe void EnableColor(int size, uint type, void* ptr) { if (IsColorMapSelectionMode) return; if (!_color) { GL.glEnableClientState((uint)GLEnableCap.ColorArray); } GL.glColorPointer(size, type, _stride, ptr); _color = true; }
            public unsafe void EnableUV(int size, uint type, void* ptr) { if (!_uv) { GL.glEnableClientState((uint)GLEnableCap.TextureCoordArray); } GL.glTexCoordPointer(size, type, _stride, ptr); _uv = true; }

            public unsafe void EnableVertex(int size, uint type, IntPtr ptr) { EnableVertex(size, type, (void*)ptr); }
            public unsafe void EnableNormal(uint type, IntPtr ptr) { EnableNormal(type, (void*)ptr); }
            public unsafe void EnableColor(int size, uint type, IntPtr ptr) { EnableColor(size, type, (void*)ptr); }
            public unsafe void EnableUV(int size, uint type, IntPtr ptr) { EnableUV(size, type, (void*)ptr); }

            public unsafe void EnableVertex(Point3f *ptr) { EnableVertex(3, (uint)GLDataType.Float, ptr); }
            public unsafe void EnableVertex(Point3d *ptr) { EnableVertex(3, (uint)GLDataType.Double, ptr); }
            public unsafe void EnableVertex(HmCod3f *ptr) { EnableVertex(4, (uint)GLDataType.Float, ptr); }
            public unsafe void EnableVertex(HmCod3d *ptr) { EnableVertex(4, (uint)GLDataType.Double, ptr); }
            public unsafe void EnableNormal(Vector3f *ptr) { EnableNormal((uint)GLDataType.Float, ptr); }
            public unsafe void EnableNormal(Vector3d *ptr) { EnableNormal((uint)GLDataType.Double, ptr); }
            public unsafe void EnableColor(Color4b *ptr) { EnableColor(4, (uint)GLDataType.UByte, ptr); }
            public unsafe void EnableUV(Point2f *ptr) { EnableUV(2, (uint)GLDataType.Float, ptr); }

            /// <summary>
            /// The attribute lets the catch block receive corrupted-state exceptions, such as an
            /// access violation inside the driver; these are logged and rethrown only when
            /// ThrowsGLExceptions is set. Drawing starts at vertex 0.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            public void DrawArrays(GLPrimType type, int count) { try { GL.glDrawArrays((uint)type, 0, count); } catch (Exception e) { HandleGLException("MGL.VertexArrayScope", e); } }
            /// <summary>
            /// Indices go to GL as unsigned 32-bit integers from client memory, and count is the
            /// number of indices, not of primitives.
            /// </summary>
            public unsafe void DrawElements(GLPrimType type, int count, uint* indices)
            {
                if (UseDrawElements)
                {
                    GL.glDrawElements((uint)type, count, (uint)GLDataType.UInt, indices);
                }
                else
                {
                    Console.WriteLine("MoNo.OpenGL.MGL: DrawElements() is disabled.");
                }
            }

            public unsafe void DrawElements(GLPrimType type, uint[] indices) { fixed (uint* ptr = indices) { DrawElements(type, indices.Length, ptr); } }
            /// <summary>
            /// The int indices are reinterpreted as uint in place, so a negative index becomes a
            /// very large one.
            /// </summary>
            public unsafe void DrawElements(GLPrimType type, int[] indices) { fixed (int* ptr = indices) { DrawElements(type, indices.Length, (uint*)ptr); } }

            /// <summary>
            /// Draws one vertex from the enabled arrays at index i; GL takes it between glBegin and
            /// glEnd.
            /// </summary>
            public void ArrayElement(int i) { GL.glArrayElement(i); }
        }

        #endregion // VertexArrayScope

        #endregion // -- Vertex arrays --
    }
}
