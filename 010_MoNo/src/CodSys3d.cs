/*
 * Represents a rigid frame as a rotation r plus an origin point o, and converts points, vectors,
 * directions, homogeneous coordinates, rotations and other frames between local and global form.
 * Globalizing rotates a local value by r and then, for positional values, adds o; localizing
 * subtracts o first and then applies the inverse of r, so each undoes the other in reverse order.
 * The local axes U, V and N are the images of Ex, Ey and Ez under r. The same mapping is also
 * offered as homogeneous matrices, and frames can be inverted, compared and interpolated.
 */
using System;
using System.ComponentModel;

namespace MoNo
{
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public struct CodSys3d : IPoint3d, IBoundary3d {
        /// <summary>
        /// Orientation of the local axes; every conversion below goes through r or its inverse.
        /// </summary>
        Rotation3d r;
        Point3d o;

        public static CodSys3d Unit {
            get { return new CodSys3d(Rotation3d.Unit); }
        }

        /// <summary>
        /// Builds the rotation in two stages. r0 is built from Ez and the product w = u*v, and u0
        /// is where r0 sends Ex. A second rotation built from u0, u and w is then composed in front
        /// of r0, so r0 acts first.
        /// </summary>
        public static Rotation3d MakeRotation(Vector3d u, Vector3d v) {
            var w = u*v;
            var r0 = new Rotation3d(Vector3d.Ez, w);
            var u0 = r0.Rotate(Vector3d.Ex);
            return new Rotation3d(u0, u, w)*r0;
        }

        public Rotation3d R {
            get { return r; }
        }
        public Point3d O {
            get { return o; }
        }

        public CodSys3d(Rotation3d r)
            : this(r, default(Point3d)) {
        }

        public CodSys3d(Point3d o)
            : this(Rotation3d.Unit, o) {
        }

        public CodSys3d(Rotation3d r, Point3d o) {
            this.r = r;
            this.o = o;
        }

        /// <summary>
        /// Both fields must be assigned before a struct constructor returns; the order between them
        /// does not matter here.
        /// </summary>
        public CodSys3d(Vector3d u, Vector3d v, Point3d o)
        {
            this.o = o;
            r = MakeRotation(u, v);
        }

        public CodSys3d(Vector3d u, Vector3d v)
            : this(u, v, Point3d.Zero)
        {}

        /// <summary>
        /// Only the normal is given, so the rotation is built from Ez and n alone.
        /// </summary>
        public CodSys3d(Vector3d n, Point3d o)
            : this(new Rotation3d(Vector3d.Ez, n), o)
        {}

        public CodSys3d(Vector3d n)
            : this(n, Point3d.Zero)
        {}

        /// <summary>
        /// Changes the rotation in place and keeps the origin; called on a copy of the struct, it
        /// leaves the original untouched.
        /// </summary>
        public void SetRotation(Vector3d u, Vector3d v)
        {
            r = MakeRotation(u, v);
        }

        public Vector3d U
        {
            get { return r.Rotate(Vector3d.Ex); }
        }

        public Vector3d V
        {
            get { return r.Rotate(Vector3d.Ey); }
        }

        public Vector3d N
        {
            get { return r.Rotate(Vector3d.Ez); }
        }

        /// <summary>
        /// An axis value other than X, Y or Z yields Vector3d.Zero rather than an exception.
        /// </summary>
        public Vector3d GetBaseVector(CodAxis axis)
        {
            switch (axis) {
                case CodAxis.X:
                    return U;
                case CodAxis.Y:
                    return V;
                case CodAxis.Z:
                    return N;
                default:
                    return Vector3d.Zero;
            }
        }

        /// <summary>
        /// The origin is subtracted before rotating, so the rotation acts about this frame's
        /// origin; adding the result to Point3d.Zero turns the vector back into a point.
        /// </summary>
        public Point3d Localize(Point3d global) {
            return Point3d.Zero + Localize(global - o);
        }

        public Point3d Globalize(Point3d local) {
            return o + Globalize(local - Point3d.Zero);
        }

        public Vector3d Localize(Vector3d global) {
            return r.Inverse().Rotate(global);
        }

        public Vector3d Globalize(Vector3d local) {
            return r.Rotate(local);
        }

        public Point3d Globalize(Point2d local) {
            return Globalize(local.To3d());
        }

        public Vector3d Globalize(Vector2d local) {
            return Globalize(local.To3d());
        }

        public Direction3d Localize(Direction3d global) {
            return r.Inverse().Rotate(global);
        }

        public Direction3d Globalize(Direction3d local) {
            return r.Rotate(local);
        }

        /// <summary>
        /// Subtracts W times the origin offset before the inverse rotation, so entries with W = 0
        /// are only rotated and never shifted.
        /// </summary>
        public HmCod3d Localize(HmCod3d global) {
            return r.Inverse().Rotate(global - new HmCod3d(global.W * (o - Point3d.Zero)));
        }

        /// <summary>
        /// Reverses Localize: rotate first, then add W times the origin offset.
        /// </summary>
        public HmCod3d Globalize(HmCod3d local) {
            var c = r.Rotate(local);
            return new HmCod3d(c.W * (o - Point3d.Zero)) + c;
        }

        public Rotation3d Localize(Rotation3d global) {
            return r.Inverse() * global;
        }

        public Rotation3d Globalize(Rotation3d local) {
            return r * local;
        }

        public CodSys3d Localize(CodSys3d global) {
            return new CodSys3d(Localize(global.r), Localize(global.o));
        }

        public CodSys3d Globalize(CodSys3d local) {
            return new CodSys3d(Globalize(local.r), Globalize(local.o));
        }

        /// <summary>
        /// Keeps the inverted rotation and uses the global origin's local position as the new
        /// origin. The new frame's Globalize(p) then expands to r⁻¹(0 − o) + r⁻¹p = r⁻¹(p − o),
        /// which is this frame's Localize(p).
        /// </summary>
        public CodSys3d Inverse() {
            return new CodSys3d(r.Inverse(), Localize(Point3d.Zero));
        }

        /// <summary>
        /// Matches Localize: inverse-rotation matrix with translation column −WW·r⁻¹(o), so the
        /// origin is removed before the rotation. Scaling by WW keeps the result right whatever
        /// weight ToMatrix puts there.
        /// </summary>
        public HmMatrix3d ToLocalizeMatrix() {
            var rinv = r.Inverse();
            var m = rinv.ToMatrix();
            var xyz = m.WW * rinv.Rotate(new Vector3d(o.X, o.Y, o.Z));
            m.XW = -xyz.X;
            m.YW = -xyz.Y;
            m.ZW = -xyz.Z;
            return m;
        }

        /// <summary>
        /// Matches Globalize: rotation matrix with the origin, scaled by WW, as the translation
        /// column.
        /// </summary>
        public HmMatrix3d ToGlobalizeMatrix() {
            var m = r.ToMatrix();
            m.XW = m.WW * o.X;
            m.YW = m.WW * o.Y;
            m.ZW = m.WW * o.Z;
            return m;
        }

        public Plane3d ToPlane3d() {
            return new Plane3d(this);
        }

        /// <summary>
        /// The parameter named o hides the origin field inside this method.
        /// </summary>
        public override bool Equals(object o) {
            if (!(o is CodSys3d)) return false;
            else return this == (CodSys3d) o;
        }

        /// <summary>
        /// Built from the same two fields that == compares, so equal frames hash equally.
        /// </summary>
        public override int GetHashCode() {
            return r.GetHashCode() + o.GetHashCode();
        }

        public override string ToString() {
            return
                string.Format("O = {0}; U = {1}; V = {2}; N = {3}",
                              O, U.Round(2), V.Round(2), N.Round(2));
        }

        public static bool operator ==(CodSys3d c1, CodSys3d c2) {
            return c1.r == c2.r && c1.o == c2.o;
        }

        public static bool operator !=(CodSys3d c1, CodSys3d c2) {
            return !(c1 == c2);
        }

        /// <summary>
        /// Rotation and origin are blended independently with the same weights: the rotation by
        /// slerp, the origin linearly.
        /// </summary>
        public static CodSys3d Interpolate(CodSys3d codsys1, double w1, CodSys3d codsys2, double w2) {
            return new CodSys3d(Rotation3d.Slerp(codsys1.R, w1, codsys2.R, w2),
                                Point3d.Interpolate(codsys1.O, w1, codsys2.O, w2));
        }

        public static CodSys3d Interpolate(CodSys3d codsys1, CodSys3d codsys2, double w2) {
            return new CodSys3d(Rotation3d.Slerp(codsys1.R, codsys2.R, w2),
                                Point3d.Interpolate(codsys1.O, codsys2.O, w2));
        }

        /// <summary>
        /// To bounds code the frame is just its origin point, so its bounding box and sphere are
        /// those of that point.
        /// </summary>
        Point3d IPoint3d.Position {
            get { return o; }
        }

        Box3d IBoundary3d.BoundingBox {
            get { return o.BoundingBox; }
        }

        Sphere3d IBoundary3d.BoundingSphere
        {
            get { return o.BoundingSphere; }
        }

    }
}
