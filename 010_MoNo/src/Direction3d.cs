/*
 * A unit direction stored as two raw Angle values. As ToVector shows, Theta is the azimuth around
 * Z measured from X and Phi is the polar angle from Z. ToVector and FromVector convert to and from
 * Cartesian form, and negation and scalar multiplication build on them.
 */
using System;

namespace MoNo
{
    [Serializable]
    public struct Direction3d {
        private long _theta;
        private long _phi;


        public Direction3d(long theta, long phi) {
            _theta = theta;
            _phi = phi;
        }

        public Direction3d(Angle theta, Angle phi)
            : this(theta.Data, phi.Data) {
        }

        public Angle Theta {
            get { return new Angle(_theta); }
            set { _theta = value.Data; }
        }

        public Angle Phi {
            get { return new Angle(_phi); }
            set { _phi = value.Data; }
        }

        /// <summary>
        /// The result has unit length: sin²φ(cos²θ + sin²θ) + cos²φ = 1.
        /// </summary>
        public Vector3d ToVector() {
            double x = Math.Sin(Phi.Radian) * Math.Cos(Theta.Radian);
            double y = Math.Sin(Phi.Radian) * Math.Sin(Theta.Radian);
            double z = Math.Cos(Phi.Radian);
            return new Vector3d(x, y, z);
        }

        /// <summary>
        /// Replacing θ by θ − 180° and φ by 180° − φ negates all three components. Example: θ 0, φ
        /// 90 (the X axis) becomes θ −180, φ 90, which is (−1, 0, 0).
        /// </summary>
        public static Direction3d operator -(Direction3d dir) {
            dir.Theta = Angle.FromDegree(dir.Theta.Degree - 180);
            dir.Phi = Angle.FromDegree(180 - dir.Phi.Degree);
            return dir;
        }

        public static Vector3d operator *(double s, Direction3d dir) {
            return s * dir.ToVector();
        }

        public static implicit operator Vector3d(Direction3d dir) {
            return dir.ToVector();
        }

        public static implicit operator Vector3f(Direction3d dir) {
            return (Vector3f)dir.ToVector();
        }

        /// <summary>
        /// The first constructor argument gets the azimuth atan2(y, x) and the second the polar
        /// angle acos(z/|v|). Dividing by the length lets any non-zero vector work; a zero vector
        /// makes the ratio 0/0, which is NaN.
        /// </summary>
        public static Direction3d FromVector(Vector3d v) {
            var phi = Math.Atan2(v.Y, v.X);
            var theta = Math.Acos(v.Z/v.Length);
            return new Direction3d(Angle.FromRadian(phi).Data, Angle.FromRadian(theta).Data);
        }
    }
}
