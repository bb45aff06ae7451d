using System;
using Constants = System.Math;

namespace MoNo {
    /// <summary>
    /// A structure that represents a quaternion
    /// </summary>
    [Serializable]
    public struct Quaternion {
        /// <summary>
        /// Real part
        /// </summary>
        private double w;
        /// <summary>
        /// i imaginary part
        /// </summary>
        private double x;
        /// <summary>
        /// j imaginary part
        /// </summary>
        private double y;
        /// <summary>
        /// k imaginary part
        /// </summary>
        private double z;

        /// <summary>
        /// Real part
        /// </summary>
        public Double W {
            get { return w; }
        }
        /// <summary>
        /// i imaginary part
        /// </summary>
        public Double X {
            get { return x; }
        }
        /// <summary>
        /// j imaginary part
        /// </summary>
        public Double Y {
            get { return y; }
        }
        /// <summary>
        /// k imaginary part
        /// </summary>
        public Double Z {
            get { return z; }
        }

        /// <summary>
        /// Quaternion with specifying only real part is created
        /// </summary>
        public Quaternion(double w) {
            this.w = w;
            this.x = this.y = this.z = 0;
        }
        /// <summary>
        /// Create a quaternion by specifying each component
        /// </summary>
        public Quaternion(double w, double x, double y, double z) {
            this.w = w;
            this.x = x;
            this.y = y;
            this.z = z;
        }
        /// <summary>
        /// Creates a quaternion by specifying each element as an array of 4
        /// </summary>
        public Quaternion(Double[] q) : this(q[0], q[1], q[2], q[3]) { }

        /// <summary>
        /// Returns the norm of the quaternion
        /// </summary>
        public Double Norm() {
            // This is the squared magnitude, not the absolute value; Abs takes its square root.
            return w * w + x * x + y * y + z * z;
        }

        /// <summary>
        /// Returns the absolute value of a quaternion
        /// </summary>
        public Double Abs() {
            return Constants.Sqrt(Norm());
        }

        /// <summary>
        /// Normalize the quaternion so that its absolute value becomes 1
        /// </summary>
        public Quaternion Normalize() {
            // A zero quaternion divides by zero and every component becomes NaN.
            var a = Abs();
            return new Quaternion(W / a, X / a, Y / a, Z / a);
        }

        /// <summary>
        /// Returns the inverse quaternion of the quaternion
        /// </summary>
        public Quaternion Inverse() {
            // Uses the squared norm: q * conj(q) = |q|^2, so conj(q) / |q|^2 is the inverse. A
            // zero quaternion yields NaN components.
            var n = Norm();
            var q = ~this;
            q.w /= n;
            q.x /= n;
            q.y /= n;
            q.z /= n;
            return q;
        }

        /// <summary>
        /// Returns the exponential of the quaternion
        /// </summary>
        public Quaternion Exp() {
            // t is the length of the vector part; exp(w + v) = e^w (cos t + v/t sin t).
            var t = Constants.Sqrt(x * x + y * y + z * z);
            var ct = Constants.Cos(t);
            var st = Constants.Sin(t);
            // When the vector part is zero, sin(t)/t is 0/0 = NaN, and the limit reduces the
            // result to the real number e^w.
            if(Double.IsNaN(st / t)) {
                return new Quaternion(Constants.Exp(w));
            }
            return Constants.Exp(w) * new Quaternion(ct,
                x * st / t,
                y * st / t,
                z * st / t);
        }

        /// <summary>
        /// Returns the logarithm of the quaternion
        /// </summary>
        public Quaternion Log() {
            var a = Abs();
            var ut = w / a;
            var st = Constants.Sqrt(1 - ut * ut);
            // For a pure real quaternion st is 0 and ut is ±1, so the ratio becomes NaN, which
            // selects the real-only branch. Negative reals therefore lose the pi term.
            var t = Constants.Acos(ut) / (a * st);
            if(Double.IsNaN(t)) {
                return new Quaternion(Constants.Log(a));
            }
            // Scales the vector part by acos(w/|q|) / |v|, giving an angle-weighted vector; e.g. q
            // = (0,1,0,0) gives log = (0, pi/2, 0, 0).
            var v = t * new Vector3d(x, y, z);
            return new Quaternion(Constants.Log(a), v.X, v.Y, v.Z);
        }

        public override bool Equals(object o) {
            if(!(o is Quaternion)) {
                return false;
            }
            return this == (Quaternion) o;
        }
        public override int GetHashCode() {
            // Summing components means permutations and pairs such as (1,-1,0,0) and zero collide
            // in the hash.
            return(w + x + y + z).GetHashCode();
        }

        /// <summary>
        /// Returns the value of the quaternion with a string of w + xi + yj + zk
        /// </summary>
        public override string ToString() {
            return String.Format("{0} + {1} i + {2} j + {3} k", w, x, y, z);
        }

        /// <summary>
        /// Returns the complex conjugate of a quaternion
        /// </summary>
        public static Quaternion operator ~(Quaternion q) {
            // Conjugation negates only the vector part; for unit quaternions it equals the
            // inverse.
            return new Quaternion(q.w, -q.X, -q.Y, -q.Z);
        }
        /// <summary>
        /// Returns the negated quaternion
        /// </summary>
        public static Quaternion operator -(Quaternion q) {
            return new Quaternion(-q.w, -q.X, -q.Y, -q.Z);
        }

        /// <summary>
        /// Returns true if each component of the quaternion is equal
        /// </summary>
        public static bool operator ==(Quaternion q1, Quaternion q2) {
            return q1.w == q2.w && q1.X == q2.X && q1.Y == q2.Y && q1.Z == q2.Z;
        }
        /// <summary>
        /// Returns false if each component of the quaternion is equal
        /// </summary>
        public static bool operator !=(Quaternion q1, Quaternion q2) {
            return !(q1 == q2);
        }

        /// <summary>
        /// Returns the result of addition for two quaternions
        /// </summary>
        public static Quaternion operator +(Quaternion q1, Quaternion q2) {
            return new Quaternion(q1.w + q2.w,
                q1.X + q2.X, q1.Y + q2.Y, q1.Z + q2.Z);
        }
        /// <summary>
        /// Returns the result of subtracting two quaternions
        /// </summary>
        public static Quaternion operator -(Quaternion q1, Quaternion q2) {
            return new Quaternion(q1.w - q2.w,
                q1.X - q2.X, q1.Y - q2.Y, q1.Z - q2.Z);
        }

        /// <summary>
        /// Returns the quaternion lengthened s times
        /// </summary>
        public static Quaternion operator *(Double s, Quaternion q) {
            return new Quaternion(s * q.w,
                s * q.X, s * q.Y, s * q.Z);
        }
        /// <summary>
        /// Returns the result of lengthening a quaternion by s times
        /// </summary>
        public static Quaternion operator *(Quaternion q, Double s) {
            return new Quaternion(s * q.w,
                s * q.X, s * q.Y, s * q.Z);
        }
        /// <summary>
        /// Returns the result of shortening the quaternion by 1 / s times
        /// </summary>
        public static Quaternion operator /(Quaternion q, Double s) {
            return new Quaternion(q.w / s,
                q.X / s, q.Y / s, q.Z / s);
        }

        /// <summary>
        /// Returns the product of two quaternions
        /// </summary>
        public static Quaternion operator *(Quaternion q1, Quaternion q2) {
            // Hamilton product, which is not commutative: q1 * q2 generally differs from q2 * q1.
            return new Quaternion(
                q1.w * q2.w - q1.X * q2.X - q1.Y * q2.Y - q1.Z * q2.Z,
                q1.w * q2.X + q1.X * q2.w + q1.Y * q2.Z - q1.Z * q2.Y,
                q1.w * q2.Y - q1.X * q2.Z + q1.Y * q2.w + q1.Z * q2.X,
                q1.w * q2.Z + q1.X * q2.Y - q1.Y * q2.X + q1.Z * q2.w);
        }

        /// <summary>
        /// The combination of quaternions is regarded as a four-dimensional Euclidean coordinate information; returns the inner product of two vectors
        /// </summary>
        public static Double Dot(Quaternion q1, Quaternion q2) {
            return q1.W * q2.W + q1.X * q2.X + q1.Y * q2.Y + q1.Z * q2.Z;
        }

        /// <summary>
        ///  A linear interpolation between two quaternions is returned, and a result close to the quaternion set with proximity weight is obtained.
        /// </summary>
        /// <remarks>Output is proportional to weight after normalization</remarks>
        public static Quaternion Lerp(Quaternion q1, Double w1, Quaternion q2, Double w2) {
            // Weights need not sum to one; the result is not renormalised, so it is generally not
            // a unit quaternion. A zero weight sum gives NaN or infinite components.
            return (1 / (w1 + w2)) * ((w1 * q1) + w2 * q2);
        }

        /// <summary>
        /// Linear interpolation between the two quaternions.
        /// </summary>
        public static Quaternion Lerp(Quaternion q1, Quaternion q2, Double w2) {
            // Unlike Slerp, this does not flip q2 when the dot product is negative, so it may
            // follow the longer arc.
            return (1 - w2) * q1 + w2 * q2;
        }

        /// <summary>
        /// It can be regarded as a combination of quaternions as points on the spherical surface, and it associates both points on the shortest path on the spherical surface and returns spherical linear interpolation with weights
        /// </summary>
        /// <remarks>Output is proportional to weight after normalization.</remarks>
        public static Quaternion Slerp(Quaternion q1, Double w1, Quaternion q2, Double w2) {
            // Assumes unit-length inputs; otherwise dot can leave -1..1 and Acos and the square
            // root return NaN.
            var dot = Dot(q1, q2);
            // n equals sin(theta) for unit inputs, because sin(acos(|d|)) = sqrt(1 - d^2).
            var n = Constants.Sqrt(1 - dot * dot);
            // q and -q are the same rotation; taking the sign of dot flips q2 onto the hemisphere
            // of q1 so interpolation takes the shorter arc.
            int s = (dot >= 0) ? 1 : -1;
            var theta = Constants.Acos(s * dot);
            var wp = Constants.Sin(theta * w1 / (w1 + w2)) / n;
            // Nearly identical or opposite inputs make n zero; q1 is then returned instead of
            // dividing by zero.
            if(Double.IsNaN(wp) || Double.IsInfinity(wp)) {
                return q1;
            }
            var wq = Constants.Sin(theta * w2 / (w1 + w2)) / n;
            if(Double.IsNaN(wq) || Double.IsInfinity(wq)) {
                return q1;
            }
            // Normalising removes drift when the weights do not sum to one; e.g. w1 = w2 = 1 gives
            // the arc midpoint.
            return (wp * q1 + s * wq * q2).Normalize();
        }

        /// <summary>
        /// Returns the spherical linear interpolation between two quaternions
        /// </summary>
        public static Quaternion Slerp(Quaternion q1, Quaternion q2, Double w2) {
            // w2 = 0 yields q1 and w2 = 1 yields q2 (or -q2 if flipped to the near hemisphere).
            return Slerp(q1, 1 - w2, q2, w2);
        }
    }
}
