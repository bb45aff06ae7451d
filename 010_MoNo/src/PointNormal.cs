using System;

namespace MoNo {
    /// <summary>
    /// A structure that combines the normal vector and the point
    /// </summary>
    [Serializable]
    public struct PointNormal3d : IPoint3d, IBoundary3d {
        /// <summary>
        /// Normal vector
        /// </summary>
        public Vector3d Normal;
        /// <summary>
        /// Point
        /// </summary>
        public Point3d Point;

        /// <summary>
        /// Create a pair by specifying a normal vector and a point
        /// </summary>
        public PointNormal3d(Vector3d nrm, Point3d pnt) {
            // The fields are public and mutable, so the pair can change after construction;
            // nothing normalises the normal here.
            Normal = nrm;
            Point = pnt;
        }

        #region IPoint3 メンバ

        public Point3d Position {
            // Bounds depend on the point alone; the normal contributes nothing.
            get { return Point; }
        }
        public Box3d BoundingBox {
            get { return Position.BoundingBox; }
        }
        public Sphere3d BoundingSphere {
            get { return Position.BoundingSphere; }
        }

        #endregion
    }

    /// <summary>
    /// A structure that combines a normal vector and a point with float precision
    /// </summary>
    [Serializable]
    public struct PointNormal3f : IPoint3d, IBoundary3d {
        /// <summary>
        /// Normal vector
        /// </summary>
        public Vector3f Normal;

        /// <summary>
        /// Point
        /// </summary>
        public Point3f Point;

        /// <summary>
        /// The normal is stored exactly as given; it is not normalised or checked against the
        /// point.
        /// </summary>
        public PointNormal3f(Vector3f nrm, Point3f pnt) {
            Normal = nrm;
            Point = pnt;
        }

        #region IPoint3d 成员

        public Point3d Position {
            // Widens the float point to double so the bounds match the double-precision interface.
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

    /// <summary>
    /// It is a structure that combines normal vector, point and two dimensional texture coordinates with float precision
    /// </summary>
    [Serializable]
    public struct PointNormalUV3f : IPoint3d, IBoundary3d {
        /// <summary>
        /// Normal vector
        /// </summary>
        public Vector3f Normal;

        /// <summary>
        /// Point
        /// </summary>
        public Point3f Point;

        /// <summary>
        /// Two-dimensional texture coordinates
        /// </summary>
        public Point2f UV;

        /// <summary>
        /// UV is stored as given, with no clamping to 0..1.
        /// </summary>
        public PointNormalUV3f(Vector3f nrm, Point3f pnt, Point2f uv) {
            Normal = nrm;
            Point = pnt;
            UV = uv;
        }

        #region IPoint3d 成员

        public Point3d Position {
            // Bounds come from the point only; normal and UV are ignored.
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
