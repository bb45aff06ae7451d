/*
 * A segment between two 3D points with length, midpoint, bounding box, bounding sphere and point
 * distance. Distance takes the result for the line through both ends and replaces it with an
 * endpoint distance when the parameter leaves [0, 1].
 */
using System;
using System.Diagnostics;

namespace MoNo {
    [Serializable]
    [DebuggerDisplay("P1 = {P1}; P2 = {P2}")]
    public struct Segment3d : IBoundary3d {
        public Point3d P1;
        public Point3d P2;
        public Segment3d(Point3d p1, Point3d p2) {
            P1 = p1;
            P2 = p2;
        }
        public Point3d Interpolate(double t) {
            return Point3d.Interpolate(P1, P2, t);
        }
        public Point3d Center {
            get {
                return Interpolate(0.5);
            }
        }
        public Vector3d Vector {
            get {
                return P2 - P1;
            }
        }
        public double Length {
            get {
                return (P2 - P1).Length;
            }
        }
        public double LengthSquared {
            get {
                return (P2 - P1).LengthSquared;
            }
        }
        public double Distance(Point3d p) {
            var t = default(double);
            return this.Distance(p, out t);
        }
        /// <summary>
        /// Example: P1 (0, 0, 0), P2 (0, 0, 4) and p (1, 0, −2) give a line parameter of −0.5, so t
        /// is clamped to 0 and the distance to P1, √5, is returned. Inside the range the line's own
        /// distance and t are kept.
        /// </summary>
        public double Distance(Point3d p, out double t) {
            var dist = ToLine3d().Distance(p, out t);
            // NaN arises when the line is undefined, as with equal endpoints; the midpoint then
            // stands in, with t = 0.5.
            if (double.IsNaN(dist) || double.IsNaN(t)) {
                t = 0.5;
                return (p - Center).Length;
            } else if (t < 0.0) {
                t = 0.0;
                return (P1 - p).Length;
            } else if (t > 1.0) {
                t = 1.0;
                return (P2 - p).Length;
            } else {
                return dist;
            }
        }
        public Segment3d Reverse() {
            return new Segment3d(P2, P1);
        }
        public Line3d ToLine3d() {
            return new Line3d(P1, P2);
        }
        public Segment2d To2d() {
            return new Segment2d(P1.To2d(), P2.To2d());
        }
        public override int GetHashCode() {
            return P1.GetHashCode() + P2.GetHashCode();
        }
        public override bool Equals(object obj) {
            return (obj is Segment3d) && (this == (Segment3d)obj);
        }
        public override string ToString() {
            return string.Format("Segment3d {{ P1 = {0}, P2 = {1} }}", P1, P2);
        }
        public static bool operator ==(Segment3d s1, Segment3d s2) {
            return s1.P1 == s2.P1 && s1.P2 == s2.P2;
        }
        public static bool operator !=(Segment3d s1, Segment3d s2) {
            return !(s1 == s2);
        }
        public Box3d BoundingBox {
            get {
                return new Box3d(new[] { P1, P2 });
            }
        }
        /// <summary>
        /// The midpoint with half the length is the smallest sphere holding both endpoints.
        /// </summary>
        public Sphere3d BoundingSphere {
            get {
                return new Sphere3d(Center, Length / 2.0);
            }
        }
    }
}
