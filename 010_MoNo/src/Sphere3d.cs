/*
 * A center and radius sphere used as a growable bounding volume. Null, with radius −∞, is the
 * empty start, and the Add overloads enlarge the sphere in place to cover a point or another
 * sphere. The predicates compare center distance with radii. Includes counts a touching boundary,
 * Interior and Exterior exclude it. Being a mutable struct, Add on a copy, such as a value
 * returned by a property, leaves the original unchanged.
 */
using System;
using System.ComponentModel;

namespace MoNo {
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Sphere3d : IBoundary3d {
        private Point3d _center;
        private double _radius;

        public Point3d Center {
            get { return _center; }
            set { _center = value; }
        }

        public double Radius {
            get { return _radius; }
            set { _radius = value; }
        }

        public static Sphere3d Null {
            get { return new Sphere3d(Point3d.Zero, double.NegativeInfinity); }
        }
        public static Sphere3d Unit {
            get { return new Sphere3d(Point3d.Zero, 1.0); }
        }
        public static Sphere3d Infinity {
            get { return new Sphere3d(Point3d.Zero, double.PositiveInfinity); }
        }
        public Sphere3d(Point3d center, double radius) {
            _center = center;
            _radius = radius;
        }
        public Sphere3d(double radius) : this(Point3d.Zero, radius) { }
        /// <summary>
        /// Any negative or NaN radius counts as empty, not only the −∞ used by Null.
        /// </summary>
        public bool IsNull {
            get {
                return double.IsNaN(_radius) || _radius < 0.0;
            }
        }
        public bool IsInfinity {
            get {
                return Point3d.IsInfinity(_center) || double.IsPositiveInfinity(_radius);
            }
        }
        /// <summary>
        /// An infinite radius of either sign counts, so Null reports invalid as well as empty.
        /// </summary>
        public bool IsInvalid {
            get {
                return Point3d.IsInvalid(_center) || double.IsInfinity(_radius) || double.IsNaN(_radius);
            }
        }
        public override string ToString() {
            return string.Format("{0}, {1}", _center, _radius);
        }
        public override bool Equals(object o) {
            if (!(o is Sphere3d)) {
                return false;
            }
            return this == (Sphere3d)o;
        }
        public override int GetHashCode() {
            return _center.GetHashCode() + _radius.GetHashCode();
        }
        public static bool operator ==(Sphere3d sph1, Sphere3d sph2) {
            return sph1._center == sph2._center && sph1._radius == sph2._radius;
        }
        public static bool operator !=(Sphere3d sph1, Sphere3d sph2) {
            return !(sph1 == sph2);
        }
        public static explicit operator Sphere3f(Sphere3d sph) {
            return new Sphere3f((Point3f)sph.Center, (float)sph.Radius);
        }
        public bool Includes(Point3d p) {
            return (p - _center).Length <= _radius;
        }
        public bool Interior(Point3d p) {
            return (p - _center).Length < _radius;
        }
        public bool Exterior(Point3d p) {
            return (p - _center).Length > _radius;
        }
        /// <summary>
        /// Holds when the far side of sph, its center distance plus its radius, stays within this
        /// radius.
        /// </summary>
        public bool Includes(Sphere3d sph) {
            return (sph._center - _center).Length + sph._radius <= _radius;
        }
        public bool Interior(Sphere3d sph) {
            return (sph._center - _center).Length + sph._radius < _radius;
        }
        public bool Exterior(Sphere3d sph) {
            return (sph._center - _center).Length > sph._radius + _radius;
        }
        /// <summary>
        /// Strictly less, so spheres that only touch do not interfere.
        /// </summary>
        public bool Interferes(Sphere3d sph) {
            return (sph._center - _center).Length < sph._radius + _radius;
        }
        /// <summary>
        /// Grows to the smallest sphere covering the old one and p. q is the point of the old
        /// surface opposite p, and p and q become the ends of the new diameter. Example: center at
        /// origin, radius 1, p (3, 0, 0) gives q (−1, 0, 0) and radius 2. A point already inside
        /// changes nothing.
        /// </summary>
        public void Add(Point3d p) {
            if (this.IsNull) {
                _center = p;
                _radius = 0;
            } else if (Exterior(p)) {
                var q = _center + _radius * (_center - p).Normalize();   // intersection
                _center = Point3d.Interpolate(p, q);
                _radius = (p - q).Length / 2.0;
            }
        }
        /// <summary>
        /// An empty sph changes nothing, and sph is copied when this is empty or lies inside it.
        /// Otherwise p and q are the farthest points of the two spheres along the line of centers.
        /// They become the new diameter, so this radius 1 at origin and sph radius 1 at (3, 0, 0)
        /// give radius 2.5.
        /// </summary>
        public void Add(Sphere3d sph) {
            if (sph.IsNull) { return; }
            if (this.IsNull || sph.Includes(this)) {
                _center = sph._center;
                _radius = sph._radius;
            } else if (!this.Includes(sph)) {
                var d = (sph._center - _center).Normalize();
                var p = _center - _radius * d;
                var q = sph._center + sph._radius * d;
                _center = Point3d.Interpolate(p, q);
                _radius = (p - q).Length / 2.0;
            }
        }

        [Browsable(false)]
        public Box3d BoundingBox {
            // An empty sphere gives Box3d.Null; otherwise Box3d receives the two corners at Center
            // ± Radius on every axis.
            get {
                if (IsNull) { return Box3d.Null; }
                var max = Center - Radius * Vector3d.One;
                var min = Center + Radius * Vector3d.One;
                return new Box3d(new[] { max, min });
            }
        }

        [Browsable(false)]
        public Sphere3d BoundingSphere {
            get { return this; }
        }
    }
}
