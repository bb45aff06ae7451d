/*
 * Uploads vertex arrays into GL buffer objects and draws from them. GenBuffer creates a buffer
 * only when the ARB buffer entry point is loaded and UseVertexBuffer is set, and returns 0
 * otherwise; VBO<T> keeps the buffer name together with the element count. Drawing opens a
 * VertexBufferScope, which binds the buffer to the array target, and sets each attribute pointer
 * as a byte offset into that buffer. The offsets must therefore match the field order of the
 * vertex struct. Every draw returns at once when the buffer name is 0.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Vertex Buffer Object --

        #region VBO Available

        public static bool VBOIsAvailable { get { return GL.glBindBufferARB != null; } }

        #endregion // VBO Available

        #region VBO operations

        /// <summary>
        /// With UseVertexBuffer at its default of false, no buffer is generated and 0 is returned,
        /// so each DrawBuffer call then returns without drawing.
        /// </summary>
        public static unsafe uint GenBuffer()
        {
            uint id = 0;
            if (VBOIsAvailable && UseVertexBuffer)
            {
                GL.glGenBuffersARB(1, &id);
            }
            return id;
        }

        /// <summary>
        /// A name of 0 is skipped, so a 0 from GenBuffer can be passed here without a GL call.
        /// </summary>
        public static unsafe void DeleteBuffer(uint buf) { if (buf != 0) GL.glDeleteBuffersARB(1, &buf); }

        /// <summary>
        /// Binding 0 leaves no buffer on the array target, so later vertex pointers are treated as
        /// client memory addresses again.
        /// </summary>
        public static void BindBuffer(uint buf) { GL.glBindBufferARB((int)GLBufferTargetARB.ARRAY_BUFFER, buf); }

        /// <summary>
        /// size is in bytes; glBufferData copies the data into GL memory, and STATIC_DRAW marks it
        /// as written once and drawn many times.
        /// </summary>
        public static unsafe void BufferData(int size, void* data) { GL.glBufferDataARB((int)GLBufferTargetARB.ARRAY_BUFFER, size, data, (int)GLBufferUsageARB.STATIC_DRAW); }

        /// <summary>
        /// Binds, uploads and then unbinds, so the array target is left at 0 whatever was bound
        /// before.
        /// </summary>
        public static unsafe uint GenBuffer(int size, void* data)
        {
            uint id = GenBuffer();
            if (id != 0)
            {
                BindBuffer(id);
                BufferData(size, data);
                BindBuffer(0);
            }
            return id;
        }

        /// <summary>
        /// The byte size is element size × length; 100 Point3f records of 12 bytes upload 1,200
        /// bytes. When buffers are off, the VBO has ID 0 and a nonzero Length.
        /// </summary>
        public static unsafe VBO<T> GenBuffer<T>(int length, void* data) where T : struct { return new VBO<T>(GenBuffer(Marshal.SizeOf(typeof(T)) * length, data), length); }

        /// <summary>
        /// data is pinned only for the upload, which copies it, so the managed array can move or
        /// change afterwards without affecting the buffer.
        /// </summary>
        public static unsafe VBO<T> GenBuffer<T>(T[] data) where T : unmanaged { fixed (T* p = data) { return GenBuffer<T>(data.Length, p); } }

        #endregion // VBO operations

        #region VBO Array

        /// <summary>
        /// A plain value: copying it copies only the name, and nothing here deletes the buffer;
        /// DeleteBuffer(ID) does that.
        /// </summary>
        public struct VBO<T>
        {
            public readonly uint ID;

            public readonly int Length;

            /// <summary>
            /// One record's size, used as the stride for every attribute pointer.
            /// </summary>
            public int Stride
            {
                get { return Marshal.SizeOf(typeof(T)); }
            }

            public VBO(uint id, int length)
            {
                ID = id;
                Length = length;
            }

            public VertexBufferScope<T> Begin() { return new VertexBufferScope<T>(this); }
        }

        /// <summary>
        /// Listing IDisposable again maps the interface to this class's own Dispose, so a using
        /// block calls it. The base first disables the client arrays, and then the array buffer is
        /// unbound.
        /// </summary>
        public class VertexBufferScope<T> : VertexArrayScope, IDisposable
        {
            private readonly VBO<T> _vbo;

            public VertexBufferScope(VBO<T> vbo) : base(vbo.Stride)
            {
                _vbo = vbo; BindBuffer(vbo.ID);
            }

            public new void Dispose()
            {
                base.Dispose(); BindBuffer(0);
            }

            /// <summary>
            /// Draws all Length records in the buffer, starting at record 0.
            /// </summary>
            public void DrawArrays(GLPrimType type) { DrawArrays(type, _vbo.Length); }
        }

        #endregion // VBO Array

        #region Draw buffer

        public static unsafe void DrawBuffer(GLPrimType mode, VBO<Point3f> vbo)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<Point3f> r = vbo.Begin())
            {
                // With a buffer bound, the pointer is an offset; here it is 0, so positions start
                // at the buffer's first byte.
                r.EnableVertex((Point3f*)0);
                r.DrawArrays(mode);
            }
        }

        public static unsafe void DrawBuffer(GLPrimType mode, VBO<Point3d> vbo)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<Point3d> r = vbo.Begin())
            {
                r.EnableVertex((Point3d*)0);
                r.DrawArrays(mode);
            }
        }

        public static unsafe void DrawBuffer(GLPrimType mode, VBO<PointNormal3f> vbo)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<PointNormal3f> r = vbo.Begin())
            {
                // The offsets follow the struct layout: the normal comes first at offset 0, and
                // the position follows at sizeof(Vector3f), for example 12 for three floats.
                r.EnableVertex((Point3f*)sizeof(Vector3f));
                r.EnableNormal((Vector3f*)0);
                r.DrawArrays(mode);
            }
        }

        public static unsafe void DrawBuffer(GLPrimType mode, VBO<PointNormal3d> vbo)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<PointNormal3d> r = vbo.Begin())
            {
                // The double version: the normal is at 0 and the position at sizeof(Vector3d), for
                // example 24.
                r.EnableVertex((Point3d*)sizeof(Vector3d));
                r.EnableNormal((Vector3d*)0);
                r.DrawArrays(mode);
            }
        }

        public static unsafe void DrawBuffer(GLPrimType mode, VBO<PointNormalUV3f> vbo)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<PointNormalUV3f> r = vbo.Begin())
            {
                // The layout is normal, position, UV; with 12-byte vectors and points, UVs start
                // at byte 24.
                int size1 = Marshal.SizeOf(typeof(Vector3f));
                int size2 = size1 + Marshal.SizeOf(typeof(Point3f));

                r.EnableNormal((Vector3f*)0);
                r.EnableVertex((Point3f*)size1);
                r.EnableUV((Point2f*)size2);
                r.DrawArrays(mode);
            }
        }

        public static unsafe void DrawBuffer(GLPrimType mode, VBO<PointUV3f> vbo)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<PointUV3f> r = vbo.Begin())
            {
                // The position is at offset 0, and the UV starts right after it.
                int size1 = Marshal.SizeOf(typeof(Point3f));
                r.EnableVertex((Point3f*)0);
                r.EnableUV((Point2f*)size1);
                r.DrawArrays(mode);
            }
        }

        public static unsafe void DrawBuffer(GLPrimType mode, VBO<ColoredPoint3f> vbo)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<ColoredPoint3f> r = vbo.Begin())
            {
                // The color bytes come first at offset 0, and the position follows at
                // sizeof(Color4b).
                r.EnableVertex((Point3f*)sizeof(Color4b));
                r.EnableColor((Color4b*)0);
                r.DrawArrays(mode);
            }
        }

        public static unsafe void DrawBuffer(GLPrimType mode, VBO<ColoredPointNormal3f> vbo)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<ColoredPointNormal3f> r = vbo.Begin())
            {
                // The order is color, normal, position, at offsets 0, sizeof(Color4b), and
                // sizeof(Color4b) plus sizeof(Vector3f).
                int size1 = Marshal.SizeOf(typeof(Color4b));
                int size2 = size1 + Marshal.SizeOf(typeof(Vector3f));
                r.EnableColor((Color4b*)0);
                r.EnableNormal((Vector3f*)size1);
                r.EnableVertex((Point3f*)size2);
                r.DrawArrays(mode);
            }
        }

        /// <summary>
        /// Single-set indexed forms wrap the indices in a pinned Array&lt;int&gt; and draw them
        /// through the element overloads below.
        /// </summary>
        public static void DrawBuffer(GLPrimType mode, VBO<Point3f> vbo, int[] indices) { DrawBuffer(vbo, new Array<int>(mode, indices)); }
        public static void DrawBuffer(GLPrimType mode, VBO<PointNormal3f> vbo, int[] indices) { DrawBuffer(vbo, new Array<int>(mode, indices)); }
        public static void DrawBuffer(GLPrimType mode, VBO<PointNormalUV3f> vbo, int[] indices) { DrawBuffer(vbo, new Array<int>(mode, indices)); }
        public static void DrawBuffer(GLPrimType mode, VBO<ColoredPoint3f> vbo, int[] indices) { DrawBuffer(vbo, new Array<int>(mode, indices)); }
        public static void DrawBuffer(GLPrimType mode, VBO<ColoredPointNormal3f> vbo, int[] indices) { DrawBuffer(vbo, new Array<int>(mode, indices)); }

        public static unsafe void DrawBuffer(VBO<Point3f> vbo, params Array<int>[] elements)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<Point3f> r = vbo.Begin())
            {
                r.EnableVertex((Point3f*)0);
                // Indices are read from client memory, because only the array target has a buffer
                // bound; each element set keeps its own primitive type.
                foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
            }
        }

        public static unsafe void DrawBuffer(VBO<Point3d> vbo, params Array<int>[] elements)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<Point3d> r = vbo.Begin())
            {
                r.EnableVertex((Point3d*)0);
                foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
            }
        }

        public static unsafe void DrawBuffer(VBO<PointNormal3f> vbo, params Array<int>[] elements)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<PointNormal3f> r = vbo.Begin())
            {
                r.EnableVertex((Point3f*)sizeof(Vector3f));
                r.EnableNormal((Vector3f*)0);
                foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
            }
        }

        public static unsafe void DrawBuffer(VBO<PointNormal3d> vbo, params Array<int>[] elements)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<PointNormal3d> r = vbo.Begin())
            {
                r.EnableVertex((Point3d*)sizeof(Vector3d));
                r.EnableNormal((Vector3d*)0);
                foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
            }
        }

        public static unsafe void DrawBuffer(VBO<PointNormalUV3f> vbo, params Array<int>[] elements)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<PointNormalUV3f> r = vbo.Begin())
            {
                int size1 = Marshal.SizeOf(typeof(Vector3f));
                int size2 = size1 + Marshal.SizeOf(typeof(Point3f));

                r.EnableNormal((Vector3f*)0);
                r.EnableVertex((Point3f*)size1);
                r.EnableUV((Point2f*)size2);
                foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
            }
        }

        public static unsafe void DrawBuffer(VBO<PointUV3f> vbo, params Array<int>[] elements)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<PointUV3f> r = vbo.Begin())
            {
                int size1 = Marshal.SizeOf(typeof(Point3f));
                r.EnableVertex((Point3f*)0);
                r.EnableUV((Point2f*)size1);
                foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
            }
        }

        public static unsafe void DrawBuffer(VBO<ColoredPoint3f> vbo, params Array<int>[] elements)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<ColoredPoint3f> r = vbo.Begin())
            {
                r.EnableVertex((Point3f*)sizeof(Color4b));
                r.EnableColor((Color4b*)0);
                foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
            }
        }

        public static unsafe void DrawBuffer(VBO<ColoredPointNormal3f> vbo, params Array<int>[] elements)
        {
            if (vbo.ID == 0) return;
            using (VertexBufferScope<ColoredPointNormal3f> r = vbo.Begin())
            {
                int size1 = Marshal.SizeOf(typeof(Color4b));
                int size2 = size1 + Marshal.SizeOf(typeof(Vector3f));
                r.EnableColor((Color4b*)0);
                r.EnableNormal((Vector3f*)size1);
                r.EnableVertex((Point3f*)size2);
                foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
            }
        }

        /// <summary>
        /// Off by default, so no buffers are created unless a caller sets this before calling
        /// GenBuffer.
        /// </summary>
        public static bool UseVertexBuffer = false;

        /// <summary>
        /// When false, DrawElements prints a note and draws nothing, which affects every indexed
        /// draw in MGL.
        /// </summary>
        public static bool UseDrawElements = true;

        #endregion // Draw buffer

        #endregion // -- Vertex Buffer Object --
    }
}
