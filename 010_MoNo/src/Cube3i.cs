/*
 * An integer cube given by its lower corner and edge length, with the same offset-based
 * containment and overlap tests as the double version and a conversion to Box3i. It has no
 * distance or bounding-shape members. A negative size marks a null cube, and Null uses
 * int.MinValue.
 */
using System;
using System.ComponentModel;

namespace MoNo {
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Cube3i {
        Point3i _lower;
        int _size;

        public static Cube3i Null
        {
            get { return new Cube3i(Point3i.Zero, int.MinValue); }
        }

        public Cube3i(Point3i lower, int size) {
            _lower = lower;
            _size = size;
        }

        public Point3i Lower {
            get { return _lower; }
            set { _lower = value; }
        }

        public Point3i Upper {
            get { return _lower + _size*Vector3i.One; }
            set { _lower += value - Upper; }
        }

        public Point3i Center {
            // Integer division truncates the half edge: size 5 gives offset 2, so lower corner (0,
            // 0, 0) has center (2, 2, 2). The setter uses the same rounding.
            get { return _lower + _size/2*Vector3i.One; }
            set { _lower += value - Center; }
        }

        public int Size {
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

        public Box3i ToBox3i() {
            return new Box3i(_lower, new Size3i(_size));
        }
        
        public static bool operator ==(Cube3i a, Cube3i b)
        {
            return a._lower == b._lower && a._size == b._size;
        }

        public static bool operator !=(Cube3i a, Cube3i b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Goes through ToBox3i, keeping the same lower corner and size.
        /// </summary>
        public static implicit operator Box3i(Cube3i cube)
        {
            return cube.ToBox3i();
        }

        /// <summary>
        /// Half-open: lower faces count as inside and upper faces do not.
        /// </summary>
        public bool Includes(Point3i p) {
            var v = p - _lower;
            return 0 <= v.X && v.X < _size && 0 <= v.Y && v.Y < _size && 0 <= v.Z && v.Z < _size;
        }


        /// <summary>
        /// Closed fit: the other cube may touch this cube's faces.
        /// </summary>
        public bool Includes(Cube3i box) {
            var v = box._lower - _lower;
            return 0 <= v.X && v.X <= _size - box._size && 0 <= v.Y && v.Y <= _size - box._size &&
                   0 <= v.Z && v.Z <= _size - box._size;
        }


        public bool Interior(Point3i p) {
            var v = p - _lower;
            return 0 < v.X && v.X < _size && 0 < v.Y && v.Y < _size && 0 < v.Z && v.Z < _size;
        }


        public bool Interior(Cube3i box) {
            var v = box._lower - _lower;
            return 0 < v.X && v.X < _size - box._size && 0 < v.Y && v.Y < _size - box._size &&
                   0 < v.Z && v.Z < _size - box._size;
        }


        /// <summary>
        /// Points on a face count as neither Interior nor Exterior.
        /// </summary>
        public bool Exterior(Point3i p) {
            var v = p - _lower;
            return v.X < 0 || _size < v.X || v.Y < 0 || _size < v.Y || v.Z < 0 || _size < v.Z;
        }


        /// <summary>
        /// Needs a gap on some axis, so touching cubes are neither Exterior nor Interferes.
        /// </summary>
        public bool Exterior(Cube3i box) {
            var v = box._lower - _lower;
            return v.X < -box._size || _size < v.X || v.Y < -box._size || _size < v.Y || v.Z < -box._size ||
                   _size < v.Z;
        }


        /// <summary>
        /// Open overlap on all three axes; a shared face alone does not count.
        /// </summary>
        public bool Interferes(Cube3i box) {
            var v = box._lower - _lower;
            return (-box._size < v.X && v.X < _size && -box._size < v.Y && v.Y < _size && -box._size < v.Z &&
                    v.Z < _size);
        }


        /// <summary>
        /// Mutates in place; on a copy of the struct the original does not move.
        /// </summary>
        public void Move(Vector3i v) {
            _lower += v;
        }

        /// <summary>
        /// Grows each side by delta. A negative delta shrinks the cube and can drive the size
        /// negative, which makes it null.
        /// </summary>
        public Cube3i Expand(int delta) {
            return new Cube3i(_lower - delta * Vector3i.One, _size + 2 * delta);
        }

        public override bool Equals(object o) {
            if (!(o is Cube3i)) return false;
            else return this == (Cube3i)o;
        }

        public override int GetHashCode() {
            return _lower.GetHashCode() + _size.GetHashCode();
        }

    }
}
