/*
 * Scales each axis independently by X, Y and Z, either directly on points, vectors and homogeneous
 * coordinates or as a diagonal homogeneous matrix; Unit changes nothing.
 */
using System.ComponentModel;

namespace MoNo {
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Scale3d : ITransform3d, ITuple3d, ITuple3<double> {
        public Scale3d(double x, double y, double z)
            : this() {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public HmMatrix3d ToMatrix() {
            return new HmMatrix3d(
                X, 0.0, 0.0, 0.0,
                0.0, Y, 0.0, 0.0,
                0.0, 0.0, Z, 0.0,
                0.0, 0.0, 0.0, 1.0
            );
        }

        /// <summary>
        /// W passes through unscaled, matching a multiplication by ToMatrix, whose corner entry is
        /// 1.
        /// </summary>
        public HmCod3d Apply(HmCod3d c) {
            return new HmCod3d(X * c.X, Y * c.Y, Z * c.Z, c.W);
        }

        public Point3d Apply(Point3d p) {
            return new Point3d(X * p.X, Y * p.Y, Z * p.Z);
        }

        public Vector3d Apply(Vector3d v) {
            return new Vector3d(X * v.X, Y * v.Y, Z * v.Z);
        }

        public static readonly Scale3d Unit = new Scale3d(1.0, 1.0, 1.0);
    }
}
