/*
 * A single-precision point paired with a color. Bounds code sees it as a double-precision
 * position, with the bounding box and sphere of that lone point.
 */
using System;

namespace MoNo
{
    [Serializable]
    public struct ColoredPoint3f : IPoint3d, IBoundary3d
    {
        public Color4b Color;
        public Point3f Point;

        public ColoredPoint3f(Color4b color, Point3f point) { Color = color; Point = point; }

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
