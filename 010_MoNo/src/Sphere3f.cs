/*
 * Single-precision counterpart of Sphere3d with the same rules for empty spheres, containment and
 * growth. It widens implicitly to Sphere3d, which lets BoundingSphere return itself and
 * BoundingBox answer with a Box3d built from a Box3f.
 */
using System;
using System.ComponentModel;

namespace MoNo {
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Sphere3f : IBoundary3d {
        private Point3f _center;
        private float _radius;

        public Point3f Center {
            get { return _center; }
            set { _center = value; }
        }

        public float Radius {
            get { return _radius; }
            set { _radius = value; }
        }

        public static Sphere3f Null {
            get { return new Sphere3f(Point3f.Zero, float.NegativeInfinity); }
        }
        public static Sphere3f Unit {
            get { return new Sphere3f(Point3f.Zero, 1f); }
        }
        public static Sphere3f Infinity {
            get { return new Sphere3f(Point3f.Zero, float.PositiveInfinity); }
        }
        public Sphere3f(Point3f center, float radius) {
            _center = center;
            _radius = radius;
        }
        /// <summary>
        /// Negative or NaN radii count as empty, so Null and any negative radius behave alike.
        /// </summary>
        public bool IsNull {
            get {
                return float.IsNaN(_radius) || _radius < 0f;
            }
        }
        public bool IsInfinity {
            get {
                return Point3f.IsInfinity(_center) || float.IsPositiveInfinity(_radius);
            }
        }
        /// <summary>
        /// Null's −∞ radius also makes it invalid.
        /// </summary>
        public bool IsInvalid {
            get {
                return Point3f.IsInvalid(_center) || float.IsInfinity(_radius) || float.IsNaN(_radius);
            }
        }
        public override string ToString() {
            return string.Format("{0}, {1}", _center, _radius);
        }
        public override bool Equals(object o) {
            if (!(o is Sphere3f)) {
                return false;
            }
            return this == (Sphere3f)o;
        }
        public override int GetHashCode() {
            return _center.GetHashCode() + _radius.GetHashCode();
        }
        public static bool operator ==(Sphere3f sph1, Sphere3f sph2) {
            return sph1._center == sph2._center && sph1._radius == sph2._radius;
        }
        public static bool operator !=(Sphere3f sph1, Sphere3f sph2) {
            return !(sph1 == sph2);
        }
        /// <summary>
        /// Implicit because float widens to double without loss; the reverse cast on Sphere3d is
        /// explicit.
        /// </summary>
        public static implicit operator Sphere3d(Sphere3f sph) {
            return new Sphere3d((Point3d)sph.Center, (double)sph.Radius);
        }
        public bool Includes(Point3f p) {
            return (p - _center).Length <= _radius;
        }
        public bool Interior(Point3f p) {
            return (p - _center).Length < _radius;
        }
        public bool Exterior(Point3f p) {
            return (p - _center).Length > _radius;
        }
        public bool Includes(Sphere3f sph) {
            return (sph._center - _center).Length + sph._radius <= _radius;
        }
        public bool Interior(Sphere3f sph) {
            return (sph._center - _center).Length + sph._radius < _radius;
        }
        public bool Exterior(Sphere3f sph) {
            return (sph._center - _center).Length > sph._radius + _radius;
        }
        public bool Interferes(Sphere3f sph) {
            return (sph._center - _center).Length < sph._radius + _radius;
        }
        /// <summary>
        /// Same diameter construction as the double version, with the length cast to float before
        /// halving. Example: center at origin, radius 2, p (0, 4, 0) gives q (0, −2, 0) and radius
        /// 3.
        /// </summary>
        public void Add(Point3f p) {
            if (this.IsNull) {
                _center = p;
                _radius = 0f;
            } else if (Exterior(p)) {
                var q = _center + _radius * (_center - p).Normalize();   // intersection
                _center = Point3f.Interpolate(p, q);
                _radius = (float)(p - q).Length / 2f;
            }
        }
        /// <summary>
        /// Merges like Sphere3d.Add: ignore an empty sph, copy it when this is empty or enclosed,
        /// else span from this sphere's far point to sph's far point along the center line.
        /// </summary>
        public void Add(Sphere3f sph) {
            if (sph.IsNull) { return; }
            if (this.IsNull || sph.Includes(this)) {
                _center = sph._center;
                _radius = sph._radius;
            } else if (!this.Includes(sph)) {
                var d = (sph._center - _center).Normalize();
                var p = _center - _radius * d;
                var q = sph._center + sph._radius * d;
                _center = Point3f.Interpolate(p, q);
                _radius = (float)(p - q).Length / 2f;
            }
        }

        [Browsable(false)]
        public Box3d BoundingBox {
            // Corners at Center ± Radius are built as a Box3f and cast to Box3d; an empty sphere
            // maps to Box3f.Null cast the same way.
            get {
                if (IsNull) { return (Box3d)Box3f.Null; }
                var max = Center - Radius * Vector3f.One;
                var min = Center + Radius * Vector3f.One;
                return (Box3d)new Box3f(new[] { max, min });
            }
        }

        [Browsable(false)]
        public Sphere3d BoundingSphere {
            get { return this; }
        }
    }
}
