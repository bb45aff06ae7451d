/*
 * Draws vertex data held in managed arrays through GL client-side vertex arrays, and offers an
 * immediate-mode Begin/End entry point. Each DrawArrays overload pins the array with fixed, opens
 * a VertexArrayScope, points GL at the fields it needs and draws inside the fixed block. That
 * order is required because GL reads client arrays at draw time and the pin ends with the block.
 * Overloads taking Array<int> elements draw each index set in turn over the same vertex pointers,
 * and disposing the scope turns off the arrays it turned on.
 */
using System;
using System.Runtime.ExceptionServices;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Rendering primitive methods --

        #region Vertex arrays

        /// <summary>
        /// Point3f positions: three floats per vertex, drawn from index 0 for points.Length
        /// vertices.
        /// </summary>
        public static unsafe void DrawArrays(GLPrimType type, Point3f[] points)
        {
            // A null or empty array draws nothing and makes no GL call.
            if (points == null || points.Length == 0)
            {
                return;
            }

            // The parameterless scope uses stride 0, which GL reads as tightly packed; that fits
            // arrays holding only positions.
            using (VertexArrayScope r = new VertexArrayScope())
            {
                fixed (Point3f* p = points)
                {
                    r.EnableVertex(p);
                    r.DrawArrays(type, points.Length);
                }
            }
        }

        /// <summary>
        /// Point3d positions are passed to GL as three doubles per vertex.
        /// </summary>
        public static unsafe void DrawArrays(GLPrimType type, Point3d[] points)
        {
            if (points == null || points.Length == 0)
            {
                return;
            }

            using (VertexArrayScope r = new VertexArrayScope())
            {
                fixed (Point3d* p = points)
                {
                    r.EnableVertex(p);
                    r.DrawArrays(type, points.Length);
                }
            }
        }

        /// <summary>
        /// HmCod3f points are four floats each, so EnableVertex gives GL a size of 4 and w takes
        /// part in the transform.
        /// </summary>
        public static unsafe void DrawArrays(GLPrimType type, HmCod3f[] points)
        {
            if (points == null || points.Length == 0)
            {
                return;
            }

            using (VertexArrayScope r = new VertexArrayScope())
            {
                fixed (HmCod3f* p = points)
                {
                    r.EnableVertex(p);
                    r.DrawArrays(type, points.Length);
                }
            }
        }

        public static unsafe void DrawArrays(GLPrimType type, HmCod3d[] points)
        {
            if (points == null || points.Length == 0)
            {
                return;
            }

            using (VertexArrayScope r = new VertexArrayScope())
            {
                fixed (HmCod3d* p = points)
                {
                    r.EnableVertex(p);
                    r.DrawArrays(type, points.Length);
                }
            }
        }

        /// <summary>
        /// Wraps the indices in Array&lt;int&gt;, which pins them until the wrapper is finalized,
        /// and forwards to the element overload; with UseDrawElements false nothing is drawn.
        /// </summary>
        public static void DrawArrays(GLPrimType type, Point3f[] points, int[] indices) { DrawArrays(points, new Array<int>(type, indices)); }
        public static void DrawArrays(GLPrimType type, PointNormal3f[] points, int[] indices) { DrawArrays(points, new Array<int>(type, indices)); }
        public static void DrawArrays(GLPrimType type, PointNormalUV3f[] points, int[] indices) { DrawArrays(points, new Array<int>(type, indices)); }
        public static void DrawArrays(GLPrimType type, PointUV3f[] points, int[] indices) { DrawArrays(points, new Array<int>(type, indices)); }
        public static void DrawArrays(GLPrimType type, ColoredPoint3f[] points, int[] indices) { DrawArrays(points, new Array<int>(type, indices)); }
        public static void DrawArrays(GLPrimType type, ColoredPointNormal3f[] points, int[] indices) { DrawArrays(points, new Array<int>(type, indices)); }

        public static unsafe void DrawArrays(Point3f[] points, params Array<int>[] elements)
        {
            if (points == null || points.Length == 0)
            {
                return;
            }

            // For a record that holds only a position, the record size is the same stride that 0
            // would imply, for example 12 bytes for three floats.
            int stride = sizeof(Point3f);

            using (VertexArrayScope r = new VertexArrayScope(stride))
            {
                fixed (Point3f* p = points)
                {
                    r.EnableVertex(p);

                    // Each element set is drawn with its own primitive type, so one vertex array
                    // can serve, for example, triangles and lines in a single call.
                    foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
                }
            }
        }

        public static unsafe void DrawArrays(Point3d[] points, params Array<int>[] elements)
        {
            if (points == null || points.Length == 0)
            {
                return;
            }

            int stride = sizeof(Point3d);

            using (VertexArrayScope r = new VertexArrayScope(stride))
            {
                fixed (Point3d* p = points)
                {
                    r.EnableVertex(p);

                    foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); }
                }
            }
        }


        /// <summary>
        /// Interleaved vertex types: every array points into the same pinned records, with the
        /// record size as stride.
        /// </summary>
        public static unsafe void DrawArrays(GLPrimType type, PointNormal3f[] points)
        {
            // Vertex k's normal and position are both read from record k; for k = 2 they start at
            // p + 2 × sizeof(PointNormal3f) plus each field's offset.
            if (points == null || points.Length == 0) return;
            using (VertexArrayScope r = new VertexArrayScope(sizeof(PointNormal3f)))
            fixed (PointNormal3f* p = points) { r.EnableNormal(&p->Normal); r.EnableVertex(&p->Point); r.DrawArrays(type, points.Length); }
        }

        public static unsafe void DrawArrays(GLPrimType type, PointNormal3d[] points)
        {
            if (points == null || points.Length == 0) return;
            using (VertexArrayScope r = new VertexArrayScope(sizeof(PointNormal3d)))
            fixed (PointNormal3d* p = points) { r.EnableNormal(&p->Normal); r.EnableVertex(&p->Point); r.DrawArrays(type, points.Length); }
        }

        public static unsafe void DrawArrays(GLPrimType type, PointNormalUV3f[] points)
        {
            if (points == null || points.Length == 0) return;
            // Texture coordinates come from the UV field, two floats per vertex.
            using (VertexArrayScope r = new VertexArrayScope(sizeof(PointNormalUV3f)))
            fixed (PointNormalUV3f* p = points) { r.EnableNormal(&p->Normal); r.EnableVertex(&p->Point); r.EnableUV(&p->UV); r.DrawArrays(type, points.Length); }
        }

        public static unsafe void DrawArrays(GLPrimType type, PointUV3f[] points)
        {
            if (points == null || points.Length == 0) return;
            using (VertexArrayScope r = new VertexArrayScope(sizeof(PointUV3f)))
            fixed (PointUV3f* p = points) { r.EnableVertex(&p->Point); r.EnableUV(&p->UV); r.DrawArrays(type, points.Length); }
        }

        public static unsafe void DrawArrays(GLPrimType type, ColoredPoint3f[] points)
        {
            if (points == null || points.Length == 0) return;
            // The color field supplies four unsigned bytes per vertex. In color-map selection mode
            // EnableColor and EnableNormal return without enabling anything, so the color set by
            // SetSelectionColor covers the whole draw.
            using (VertexArrayScope r = new VertexArrayScope(sizeof(ColoredPoint3f)))
            fixed (ColoredPoint3f* p = points) { r.EnableColor(&p->Color); r.EnableVertex(&p->Point); r.DrawArrays(type, points.Length); }
        }

        /// <summary>
        /// Enables color, normal and position; in selection mode only the position array reaches
        /// GL.
        /// </summary>
        public static unsafe void DrawArrays(GLPrimType type, ColoredPointNormal3f[] points)
        {
            if (points == null || points.Length == 0) return;
            using (VertexArrayScope r = new VertexArrayScope(sizeof(ColoredPointNormal3f)))
            fixed (ColoredPointNormal3f* p = points) { r.EnableColor(&p->Color); r.EnableNormal(&p->Normal); r.EnableVertex(&p->Point); r.DrawArrays(type, points.Length); }
        }

        public static unsafe void DrawArrays(PointNormal3f[] points, params Array<int>[] elements)
        {
            if (points == null || points.Length == 0) return;
            // The vertex pointers are set once, and then each element set is drawn over them.
            using (VertexArrayScope r = new VertexArrayScope(sizeof(PointNormal3f)))
            fixed (PointNormal3f* p = points) { r.EnableNormal(&p->Normal); r.EnableVertex(&p->Point); foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); } }
        }

        public static unsafe void DrawArrays(PointNormal3d[] points, params Array<int>[] elements)
        {
            if (points == null || points.Length == 0) return;
            using (VertexArrayScope r = new VertexArrayScope(sizeof(PointNormal3d)))
            fixed (PointNormal3d* p = points) { r.EnableNormal(&p->Normal); r.EnableVertex(&p->Point); foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); } }
        }

        public static unsafe void DrawArrays(PointNormalUV3f[] points, params Array<int>[] elements)
        {
            if (points == null || points.Length == 0) return;
            using (VertexArrayScope r = new VertexArrayScope(sizeof(PointNormalUV3f)))
            fixed (PointNormalUV3f* p = points) { r.EnableNormal(&p->Normal); r.EnableVertex(&p->Point); r.EnableUV(&p->UV); foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); } }
        }

        public static unsafe void DrawArrays(PointUV3f[] points, params Array<int>[] elements)
        {
            if (points == null || points.Length == 0) return;
            using (VertexArrayScope r = new VertexArrayScope(sizeof(PointUV3f)))
            fixed (PointUV3f* p = points) { r.EnableVertex(&p->Point); r.EnableUV(&p->UV); foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); } }
        }

        public static unsafe void DrawArrays(ColoredPoint3f[] points, params Array<int>[] elements)
        {
            if (points == null || points.Length == 0) return;
            using (VertexArrayScope r = new VertexArrayScope(sizeof(ColoredPoint3f)))
            fixed (ColoredPoint3f* p = points) { r.EnableColor(&p->Color); r.EnableVertex(&p->Point); foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); } }
        }

        public static unsafe void DrawArrays(ColoredPointNormal3f[] points, params Array<int>[] elements)
        {
            if (points == null || points.Length == 0) return;
            using (VertexArrayScope r = new VertexArrayScope(sizeof(ColoredPointNormal3f)))
            fixed (ColoredPointNormal3f* p = points) { r.EnableColor(&p->Color); r.EnableNormal(&p->Normal); r.EnableVertex(&p->Point); foreach (Array<int> e in elements) { r.DrawElements(e.Type, e.Data); } }
        }

        #endregion // Vertex arrays

        #region MGL.IBeginEnd

        /// <summary>
        /// Returns a new immediate-mode drawer for the primitive type; BeginEnd below is the form
        /// that always disposes it.
        /// </summary>
        public static IBeginEnd Begin(GLPrimType type) { return new MoNo.OpenGL.Impl.BeginEnd(type); }

        /// <summary>
        /// The using block disposes the drawer even when draw throws, so disposal is never skipped.
        /// </summary>
        public static void BeginEnd(GLPrimType type, Action<IBeginEnd> draw) { using (IBeginEnd pe = Begin(type)) { draw(pe); } }

        #endregion // MGL.BeginEnd

        #endregion // -- Rendering primitive methods --
    }
}
