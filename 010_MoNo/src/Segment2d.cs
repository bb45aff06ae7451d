/*
 * A plane segment between P1 and P2 offering length, midpoint, bounding rectangle and point
 * distance. Distance starts from the infinite line through the ends. When the nearest point of
 * that line falls outside the segment, it uses the nearer endpoint instead.
 */
using System;
using System.Diagnostics;

namespace MoNo {
    [Serializable]
    [DebuggerDisplay("P1 = {P1}; P2 = {P2}")]
    public struct Segment2d : IBoundary2d {
        public Point2d P1;
        public Point2d P2;
        public Segment2d(Point2d p1, Point2d p2) {
            P1 = p1;
            P2 = p2;
        }
        public Point2d Interpolate(double t) {
            return Point2d.Interpolate(P1, P2, t);
        }
        public Point2d Center {
            get {
                return Interpolate(0.5);
            }
        }
        public Vector2d Vector {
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
        public double Distance(Point2d p) {
            var t = default(double);
            return this.Distance(p, out t);
        }
        /// <summary>
        /// t comes back as the position along the segment, 0 at P1 and 1 at P2, as the clamping
        /// below treats it. Example: P1 (0, 0), P2 (2, 0) and p (3, 1) give a line parameter of
        /// 1.5, so t becomes 1 and the result is the distance to P2, √2.
        /// </summary>
        public double Distance(Point2d p, out double t) {
            var dist = ToLine2d().Distance(p, out t);
            // A NaN from the line, as when the ends coincide, falls back to the distance from
            // Center with t set to 0.5.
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
        public Segment2d Reverse() {
            return new Segment2d(P2, P1);
        }
        public Line2d ToLine2d() {
            return new Line2d(P1, P2);
        }
        public Segment3d To3d() {
            return new Segment3d(P1.To3d(), P2.To3d());
        }
        public override string ToString() {
            return string.Format("Segment2d {{ P1 = {0}, P2 = {1} }}", P1, P2);
        }
        /// <summary>
        /// The sum gives a segment and its Reverse the same hash, while == tells them apart because
        /// it compares endpoints in order.
        /// </summary>
        public override int GetHashCode() {
            return P1.GetHashCode() + P2.GetHashCode();
        }
        public override bool Equals(object obj) {
            return (obj is Segment2d) && (this == (Segment2d)obj);
        }
        public static bool operator ==(Segment2d s1, Segment2d s2) {
            return s1.P1 == s2.P1 && s1.P2 == s2.P2;
        }
        public static bool operator !=(Segment2d s1, Segment2d s2) {
            return !(s1 == s2);
        }
        public Box2d BoundingRect {
            get {
                return new Box2d(new[] { P1, P2 });
            }
        }
    }
}
