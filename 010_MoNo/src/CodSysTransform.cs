/*
 * Wraps a frame as a transform from local to global coordinates. ToMatrix and every Apply overload
 * delegate to the frame's globalizing side.
 */
using System.ComponentModel;

namespace MoNo {
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct CodSysTransform : ITransform3d {
        public CodSys3d CodSys { get; set; }

        /// <summary>
        /// Calling this() zeroes the struct first, so the auto-property may be assigned in the
        /// constructor.
        /// </summary>
        public CodSysTransform(CodSys3d codsys) : this() {
            CodSys = codsys;
        }

        public HmMatrix3d ToMatrix() {
            return CodSys.ToGlobalizeMatrix();
        }

        public HmCod3d Apply(HmCod3d c) {
            return CodSys.Globalize(c);
        }

        public Point3d Apply(Point3d p) {
            return CodSys.Globalize(p);
        }

        public Vector3d Apply(Vector3d v) {
            return CodSys.Globalize(v);
        }
    }
}
