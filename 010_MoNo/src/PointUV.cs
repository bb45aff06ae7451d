using System;

namespace MoNo {
    /// <summary>
    /// It is a structure that combines a two-dimensional point and texture coordinates with float precision
    /// </summary>
    [Serializable]
    public struct PointUV2f {
        /// <summary>
        /// Point
        /// </summary>
        public Point2f Point;

        /// <summary>
        /// Two-dimensional texture coordinate
        /// </summary>
        public Point2f UV;

        /// <summary>
        /// Creates an pair consisting of points and two-dimensional texture coordinates
        /// </summary>
        public PointUV2f(Point2f pnt, Point2f uv) {
            // Both members are plain 2D points; nothing limits UV to the unit square.
            Point = pnt;
            UV = uv;
        }
    }

    /// <summary>
    /// It is a structure that combines point and two-dimensional texture coordinates with float precision
    /// </summary>
    [Serializable]
    public struct PointUV3f : IPoint3d, IBoundary3d {
        /// <summary>
        /// Point
        /// </summary>
        public Point3f Point;

        /// <summary>
        /// Two-dimensional texture coordinates
        /// </summary>
        public Point2f UV;

        /// <summary>
        /// Create a pair by specifying a point and a two dimensional texture coordinates
        /// </summary>
        public PointUV3f(Point3f pnt, Point2f uv) {
            // UV is stored as given; bounds below depend only on the point.
            Point = pnt;
            UV = uv;
        }
        #region IPoint3d 成員

        public Point3d Position {
            get { return Point.To3d(); }
        }
        public Box3d BoundingBox {
            get { return Position.BoundingBox; }
        }
        public Sphere3d BoundingSphere {
            get { return Position.BoundingSphere; }
        }

        #endregion
    }


}
