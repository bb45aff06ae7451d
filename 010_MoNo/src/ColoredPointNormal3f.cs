/*
 * A single-precision point with a color and a normal. The point, converted to double precision,
 * serves as its position and as the source of its bounding box and sphere.
 */
using System;

namespace MoNo
{
    [Serializable]
    public struct ColoredPointNormal3f : IPoint3d, IBoundary3d
    {
        public Color4b Color;
        public Vector3f Normal;
        public Point3f Point;

        public ColoredPointNormal3f(Color4b color, Vector3f normal, Point3f point) {
            Color = color;
            Normal = normal;
            Point = point;
        }

        /// <summary>
        /// Attaches a normal to an existing colored point; color and point are copied from it.
        /// </summary>
        public ColoredPointNormal3f(Vector3f normal, ColoredPoint3f point)
            : this(point.Color, normal, point.Point) {
        }

        public Point3d Position {
            get { return (Point3d) Point; }
        }

        public Box3d BoundingBox {
            get { return Position.BoundingBox; }
        }

        public Sphere3d BoundingSphere {
            get { return Position.BoundingSphere; }
        }
    }
}
