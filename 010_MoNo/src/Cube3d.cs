/*
 * Represents an axis-aligned cube by its lower corner and one edge length, with containment,
 * overlap and distance tests against points and other cubes. Each test works on the offset from
 * this cube's lower corner, so every axis reduces to comparing a number against 0 and the size. A
 * negative size marks a null cube. The corner and center setters move the cube without resizing
 * it.
 */
using System;
using System.ComponentModel;

namespace MoNo
{
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Cube3d : IBoundary3d {
        Point3d _lower;
        double _size;

        public static Cube3d Null
        {
            // A size of negative infinity makes IsNull true, and expanding by any finite amount
            // keeps it null.
            get { return new Cube3d(Point3d.Zero, double.NegativeInfinity); }
        }

        /// <summary>
        /// The edge is the largest box dimension, centered on the box center. Size is set before
        /// Center because the Center setter offsets from the current center, which depends on the
        /// size. Example: a box of size (2, 4, 1) centered at the origin gives size 4 and lower
        /// corner (−2, −2, −2).
        /// </summary>
        public static Cube3d GetBoundingCube(Box3d box) {
            var s = box.Size;
            return new Cube3d() {Size = Math.Max(s.X, Math.Max(s.Y, s.Z)), Center = box.Center};
        }

        public static Cube3d GetBoundingCube(IBoundary3d boundary) {
            return GetBoundingCube(boundary.BoundingBox);
        }

        public Cube3d(Point3d lower, double size) {
            _lower = lower;
            _size = size;
        }

        public Point3d Lower {
            get { return _lower; }
            set { _lower = value; }
        }

        public Point3d Upper {
            get { return _lower + _size*Vector3d.One; }
            // Translates the cube so its upper corner lands on value; the size stays the same.
            set { _lower += value - Upper; }
        }

        public Point3d Center
        {
            get { return _lower + 0.5 * _size * Vector3d.One; }
            set { _lower += value - Center; }
        }

        public double Size {
            get { return _size; }
            set { _size = value; }
        }

        public bool IsNull
        {
            get
            {
                return _size < 0;
            }
        }

        public static bool operator ==(Cube3d a, Cube3d b)
        {
            return a._lower == b._lower && a._size == b._size;
        }

        public static bool operator !=(Cube3d a, Cube3d b)
        {
            return !(a == b);
        }

        public static implicit operator Box3d(Cube3d cube)
        {
            return cube.BoundingBox;
        }


        public Box3d BoundingBox {
            get { return new Box3d(_lower, new Size3d(_size)); }
        }

        public Sphere3d BoundingSphere {
            get {
                // The radius is half the space diagonal, so a cube of size 2 gets radius √3 ≈
                // 1.732.
                var r = _size*Math.Sqrt(3)/2;
                return new Sphere3d(Center, r);
            }
        }

        /// <summary>
        /// Half-open test: lower faces are inside and upper faces are not. A point on the face
        /// shared by two equal adjacent cubes is therefore included by only one of them.
        /// </summary>
        public bool Includes(Point3d p) {
            var v = p - _lower;
            return 0 <= v.X && v.X < _size && 0 <= v.Y && v.Y < _size && 0 <= v.Z && v.Z < _size;
        }


        /// <summary>
        /// Closed test: the other cube fits inside even if it touches this cube's faces.
        /// </summary>
        public bool Includes(Cube3d box) {
            var v = box._lower - _lower;
            return 0 <= v.X && v.X <= _size - box._size && 0 <= v.Y && v.Y <= _size - box._size &&
                   0 <= v.Z && v.Z <= _size - box._size;
        }


        /// <summary>
        /// Strict on both sides, so points on any face are excluded.
        /// </summary>
        public bool Interior(Point3d p) {
            var v = p - _lower;
            return 0 < v.X && v.X < _size && 0 < v.Y && v.Y < _size && 0 < v.Z && v.Z < _size;
        }


        public bool Interior(Cube3d box) {
            var v = box._lower - _lower;
            return 0 < v.X && v.X < _size - box._size && 0 < v.Y && v.Y < _size - box._size &&
                   0 < v.Z && v.Z < _size - box._size;
        }


        /// <summary>
        /// True only outside the closed cube; a point on a face is neither Interior nor Exterior.
        /// </summary>
        public bool Exterior(Point3d p) {
            var v = p - _lower;
            return v.X < 0 || _size < v.X || v.Y < 0 || _size < v.Y || v.Z < 0 || _size < v.Z;
        }


        /// <summary>
        /// Requires a gap on at least one axis, so cubes that merely touch are neither Exterior nor
        /// Interferes.
        /// </summary>
        public bool Exterior(Cube3d box) {
            var v = box._lower - _lower;
            return v.X < -box._size || _size < v.X || v.Y < -box._size || _size < v.Y || v.Z < -box._size ||
                   _size < v.Z;
        }


        /// <summary>
        /// Open overlap on all three axes; a shared face alone does not count.
        /// </summary>
        public bool Interferes(Cube3d box) {
            var v = box._lower - _lower;
            return (-box._size < v.X && v.X < _size && -box._size < v.Y && v.Y < _size && -box._size < v.Z &&
                    v.Z < _size);
        }


        /// <summary>
        /// Per axis, the gap to the interval [0, size] is taken, which is zero inside it. Example:
        /// lower corner at the origin, size 2, p = (3, −1, 1) gives gaps 1, 1, 0 and a distance of
        /// √2 ≈ 1.414.
        /// </summary>
        public double Distance(Point3d p) {
            var v = p - _lower;
            double x = 0, y = 0, z = 0;
            if (v.X < 0) {
                x = -v.X;
            }
            else if (v.X > _size) {
                x = v.X - _size;
            }
            if (v.Y < 0) {
                y = -v.Y;
            }
            else if (v.Y > _size) {
                y = v.Y - _size;
            }
            if (v.Z < 0) {
                z = -v.Z;
            }
            else if (v.Z > _size) {
                z = v.Z - _size;
            }
            return (new Vector3d(x, y, z)).Length;
        }


        /// <summary>
        /// Per axis, the gap between the other cube's span [v, v + box.size] and [0, size] is
        /// taken. It is zero when the spans overlap or touch.
        /// </summary>
        public double Distance(Cube3d box) {
            var v = box._lower - _lower;
            double x = 0, y = 0, z = 0;
            if (v.X < -box._size) {
                x = -v.X - box._size;
            }
            else if (v.X > _size) {
                x = v.X - _size;
            }
            if (v.Y < -box._size) {
                y = -v.Y - box._size;
            }
            else if (v.Y > _size) {
                y = v.Y - _size;
            }
            if (v.Z < -box._size) {
                z = -v.Z - box._size;
            }
            else if (v.Z > _size) {
                z = v.Z - _size;
            }
            return (new Vector3d(x, y, z)).Length;
        }

        /// <summary>
        /// Mutates in place; on a copy of the struct the original does not move.
        /// </summary>
        public void Move(Vector3d v) {
            _lower += v;
        }

        /// <summary>
        /// Grows each side by delta. A negative delta shrinks the cube and can make it null: size 2
        /// with delta −2 gives size −2.
        /// </summary>
        public Cube3d Expand(double delta) {
            return new Cube3d(_lower - delta*Vector3d.One, _size + 2*delta);
        }

        public override bool Equals(object o) {
            if (!(o is Cube3d)) return false;
            else return this == (Cube3d)o;
        }

        public override int GetHashCode() {
            return _lower.GetHashCode() + _size.GetHashCode();
        }

    }
}
