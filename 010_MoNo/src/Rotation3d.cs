/*
 * Represents a 3D rotation as a quaternion Q and applies it to points, vectors, directions and
 * homogeneous coordinates through the product Q·c·~Q. Every constructor except the one taking Q
 * directly builds Q through MakeQuaternion. The three ways in are an axis and angle, the turn
 * carrying one vector onto another, or the turn about a fixed axis. Rotations compose by
 * multiplying quaternions, and ToMatrix gives the homogeneous matrix form. The Apply methods
 * forward to Rotate so the struct can act as an ITransform3d.
 */
using System;
using System.Diagnostics;

namespace MoNo {
    [DebuggerDisplay("Axis = {Axis}; Radian = {Radian}")]
    [Serializable]
    public struct Rotation3d : ITransform3d {
        public static Rotation3d Unit {
            get {
                return new Rotation3d(new Quaternion(1.0));
            }
        }
        public Quaternion Q { get; private set; }
        public Rotation3d(Quaternion q)
            : this() {
            Q = q;
        }
        /// <summary>
        /// Builds (cos(rad/2), sin(rad/2)·axis/|axis|), so the axis need not be unit length. For
        /// axis (0, 0, 2) and rad π, w is cos(π/2) ≈ 0 and ct is 1/2, giving about (0, 0, 0, 1).
        /// </summary>
        public static Quaternion MakeQuaternion(Vector3d axis, double rad) {
            var w = Math.Cos(0.5 * rad);
            var ct = (Math.Sin(0.5 * rad) / axis.Length);
            // A zero-length axis makes the division NaN or infinite, and zeroing ct then leaves
            // only the scalar part cos(rad/2).
            if (double.IsNaN(ct) || double.IsInfinity(ct)) {
                ct = 0.0;
            }
            var x = ct * axis.X;
            var y = ct * axis.Y;
            var z = ct * axis.Z;
            return new Quaternion(w, x, y, z);
        }
        public Rotation3d(Vector3d axis, double rad) :
            this(MakeQuaternion(axis, rad)) {
        }
        /// <summary>
        /// Rotates about from * to, which the code uses as the cross product whose length is the
        /// sine term. Atan2 needs neither input normalized because sine and cosine share the factor
        /// |from|·|to|.
        /// </summary>
        public Rotation3d(Vector3d from, Vector3d to)
            : this() {
            var axis = from * to;
            var cos = Vector3d.Dot(from, to);
            var sin = axis.Length;
            var rad = Math.Atan2(sin, cos);
            // Parallel or opposite vectors give no usable axis, so one perpendicular to from is
            // built instead; each choice below has zero dot product with from and keeps its
            // largest component, and rad is then 0 or π.
            if (Math.Abs(sin / cos) < double.Epsilon) {
                if (Math.Abs(from.X) > Math.Abs(from.Y)) {
                    if (Math.Abs(from.X) > Math.Abs(from.Z)) {
                        axis = new Vector3d(from.Y, -from.X, 0.0);
                    } else {
                        axis = new Vector3d(-from.Z, 0.0, from.X);
                    }
                } else {
                    if (Math.Abs(from.Y) > Math.Abs(from.Z)) {
                        axis = new Vector3d(0.0, from.Z, -from.Y);
                    } else {
                        axis = new Vector3d(-from.Z, 0.0, from.X);
                    }
                }
            }
            Q = MakeQuaternion(axis, rad);
        }
        /// <summary>
        /// Uses the signed angle between the parts of from and to perpendicular to axis. v1 and v2
        /// are those projections scaled by |axis|², which leaves the angle unchanged. For axis (0,
        /// 0, 1), from (1, 0, 0) and to (0, 1, 0) the angle is +π/2, since cross points along the
        /// axis.
        /// </summary>
        public Rotation3d(Vector3d from, Vector3d to, Vector3d axis)
            : this() {
            var b = axis.LengthSquared;
            var v1 = b * from - Vector3d.Dot(from, axis) * axis;
            var v2 = b * to - Vector3d.Dot(to, axis) * axis;
            var cross = v1 * v2;
            var rad = Math.Atan2(cross.Length, Vector3d.Dot(v1, v2));
            if (Vector3d.Dot(cross, axis) < 0) {
                rad = -rad;
            }
            Q = MakeQuaternion(axis, rad);
        }
        public Vector3d Axis {
            get {
                return new Vector3d(Q.X, Q.Y, Q.Z).Normalize();
            }
        }
        /// <summary>
        /// 2·atan2(|vector part|, w) lies in [0, 2π] and does not need Q to be unit length.
        /// </summary>
        public double Radian {
            get {
                var norm = Math.Sqrt(Q.X * Q.X + Q.Y * Q.Y + Q.Z * Q.Z);
                return 2.0 * Math.Atan2(norm, Q.W);
            }
        }
        /// <summary>
        /// W of exactly 0 or 1 is routed to the vector or point overload. Any other W rides as the
        /// quaternion's scalar part, and the result is not divided by Q.Norm().
        /// </summary>
        public HmCod3d Rotate(HmCod3d c) {
            if (c.W == 0.0) {
                return (HmCod3d)Rotate(new Vector3d(c.X, c.Y, c.Z));
            } else if (c.W == 1.0) {
                return (HmCod3d)Rotate(new Point3d(c.X, c.Y, c.Z));
            }
            var cq = new Quaternion(c.W, c.X, c.Y, c.Z);
            var q = (Q * cq) * ~Q;
            return new HmCod3d(q.X, q.Y, q.Z, q.W);
        }
        /// <summary>
        /// The point enters as a quaternion with scalar 1; only the vector part of the product
        /// divided by Q.Norm() is kept.
        /// </summary>
        public Point3d Rotate(Point3d c) {
            var cq = new Quaternion(1.0, c.X, c.Y, c.Z);
            var q = (Q * cq) * ~Q / Q.Norm();
            return new Point3d(q.X, q.Y, q.Z);
        }
        public Vector3d Rotate(Vector3d c) {
            var cq = new Quaternion(0.0, c.X, c.Y, c.Z);
            var q = (Q * cq) * ~Q / Q.Norm();
            return new Vector3d(q.X, q.Y, q.Z);
        }
        public Direction3d Rotate(Direction3d dir) {
            return Direction3d.FromVector(Rotate((Vector3d)dir));
        }
        public Rotation3d Inverse() {
            return new Rotation3d(~Q);
        }
        public Rotation3d Normalize() {
            return new Rotation3d(Q.Normalize());
        }
        /// <summary>
        /// Uses the quaternion-to-matrix formula without normalizing. The 3×3 block equals |Q|²
        /// times the rotation and the corner holds |Q|², so a non-unit Q still yields a rotation
        /// once the homogeneous coordinate is divided out.
        /// </summary>
        public HmMatrix3d ToMatrix() {
            var w2 = Q.W * Q.W;
            var x2 = Q.X * Q.X;
            var y2 = Q.Y * Q.Y;
            var z2 = Q.Z * Q.Z;
            var xw = Q.W * Q.X;
            var yw = Q.W * Q.Y;
            var zw = Q.W * Q.Z;
            var xy = Q.X * Q.Y;
            var yz = Q.Y * Q.Z;
            var zx = Q.Z * Q.X;
            return new HmMatrix3d(
                (w2 + x2 - y2 - z2), 2.0 * (xy - zw), 2.0 * (zx + yw), 0.0,
                2.0 * (xy + zw), (w2 - x2 + y2 - z2), 2.0 * (yz - xw), 0,
                2.0 * (zx - yw), 2.0 * (yz + xw), (w2 - x2 - y2 + z2), 0.0,
                0.0, 0.0, 0.0, (w2 + x2 + y2 + z2)
            );
        }
        public override bool Equals(object o) {
            if (!(o is Rotation3d)) {
                return false;
            }
            return this == (Rotation3d)o;
        }
        public override int GetHashCode() {
            return Q.GetHashCode();
        }
        public static bool operator ==(Rotation3d r1, Rotation3d r2) {
            return r1.Q == r2.Q;
        }
        public static bool operator !=(Rotation3d r1, Rotation3d r2) {
            return !(r1 == r2);
        }
        /// <summary>
        /// Given the Q·c·~Q form in Rotate, applying r1 * r2 performs r2 first and then r1.
        /// </summary>
        public static Rotation3d operator *(Rotation3d r1, Rotation3d r2) {
            return new Rotation3d(r1.Q * r2.Q);
        }
        public static Rotation3d Slerp(Rotation3d r1, double w1, Rotation3d r2, double w2) {
            return new Rotation3d(Quaternion.Slerp(r1.Q, w1, r2.Q, w2));
        }
        public static Rotation3d Slerp(Rotation3d r1, Rotation3d r2, double w2) {
            return new Rotation3d(Quaternion.Slerp(r1.Q, r2.Q, w2));
        }
        public HmCod3d Apply(HmCod3d c) { return Rotate(c); }
        public Point3d Apply(Point3d p) { return Rotate(p); }
        public Vector3d Apply(Vector3d v) { return Rotate(v); }
    }
}
