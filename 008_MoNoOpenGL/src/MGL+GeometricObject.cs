/*
 * Builds render objects that draw either from a display list or from vertex arrays, through a
 * renderer that a factory creates. For vertex data, the array is pinned as soon as the object is
 * made. The action that frees that pin is handed to the render object together with the factory.
 */
using System;
using Impl = MoNo.OpenGL.Impl;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Render Object --

        #region Display Lists

        /// <summary>
        /// The display list is not built here; RenderObject gets a factory that builds it from
        /// render when invoked.
        /// </summary>
        public static IRenderObject CreateDisplayList(Action render)
        {
            return new Impl.RenderObject(() => new Impl.DisplayList(render));
        }

        /// <summary>
        /// Same as above, except the caller's function supplies the list name.
        /// </summary>
        public static IRenderObject CreateDisplayList(Func<uint> createDisplayList)
        {
            return new Impl.RenderObject(() => new Impl.DisplayList(createDisplayList));
        }

        #endregion // Display Lists

        #region Vertex drawing

        /// <summary>
        /// Pinning keeps data at one address for as long as the render object holds the handle, so
        /// a renderer keeping raw pointers into it stays valid across frames. The second delegate
        /// frees the pin; a GCHandle may be freed only once.
        /// </summary>
        private static IRenderObject CreateObjectImpl<T>(T[] data, Func<Impl.IRenderer> generateRenderer)
        {
            System.Runtime.InteropServices.GCHandle pinnedHandle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);

            return new Impl.RenderObject(generateRenderer, () => { pinnedHandle.Free(); });
        }

        /// <summary>
        /// Each overload captures type and data in the factory, so the renderer draws the whole
        /// array as one primitive run.
        /// </summary>
        public static IRenderObject CreateObject(GLPrimType type, Point3f[] data) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(type, data)); }
        public static IRenderObject CreateObject(GLPrimType type, Point3d[] data) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(type, data)); }
        public static IRenderObject CreateObject(GLPrimType type, PointNormal3f[] data) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(type, data)); }
        public static IRenderObject CreateObject(GLPrimType type, PointNormal3d[] data) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(type, data)); }
        public static IRenderObject CreateObject(GLPrimType type, PointNormalUV3f[] data) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(type, data)); }
        public static IRenderObject CreateObject(GLPrimType type, PointUV3f[] data) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(type, data)); }
        public static IRenderObject CreateObject(GLPrimType type, ColoredPoint3f[] data) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(type, data)); }
        public static IRenderObject CreateObject(GLPrimType type, ColoredPointNormal3f[] data) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(type, data)); }

        #endregion // Vertex drawing

        #region Element drawing

        /// <summary>
        /// Indexed variants: each Array&lt;int&gt; carries its own pinned index array and primitive
        /// type, so several index sets can share one pinned vertex array.
        /// </summary>
        public static IRenderObject CreateObject(Point3f[] data, params Array<int>[] elements) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(data, elements)); }
        public static IRenderObject CreateObject(Point3d[] data, params Array<int>[] elements) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(data, elements)); }
        public static IRenderObject CreateObject(PointNormal3f[] data, params Array<int>[] elements) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(data, elements)); }
        public static IRenderObject CreateObject(PointNormal3d[] data, params Array<int>[] elements) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(data, elements)); }
        public static IRenderObject CreateObject(PointNormalUV3f[] data, params Array<int>[] elements) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(data, elements)); }
        public static IRenderObject CreateObject(PointUV3f[] data, params Array<int>[] elements) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(data, elements)); }
        public static IRenderObject CreateObject(ColoredPoint3f[] data, params Array<int>[] elements) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(data, elements)); }
        public static IRenderObject CreateObject(ColoredPointNormal3f[] data, params Array<int>[] elements) { return CreateObjectImpl(data, () => Impl.VertexRenderer.NewInstance(data, elements)); }

        #endregion // Element drawing

        #region Interface

        public interface IRenderObject : IObject
        {
            void Render();
        }

        #endregion // Interface

        #endregion // -- Render Object --
    }
}
