/*
 * Checks the core geometry types: vector and point arithmetic, rotations and coordinate systems,
 * bounding boxes and spheres, null ranges, string converters, and the licence check on the core
 * assembly. Near accepts results whose difference has length under 1e-9, for values that pass
 * through trigonometry or division.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xunit;

namespace MoNo.Tests
{
    public class Part010Tests
    {
        static void Near(Vector3d expected, Vector3d actual) { Assert.True((expected - actual).Length < 1e-9, $"{expected} != {actual}"); }
        /// <summary>
        /// A point is compared as its vector from the origin, so both overloads share the one
        /// tolerance check.
        /// </summary>
        static void Near(Point3d expected, Point3d actual) { Near(expected - Point3d.Zero, actual - Point3d.Zero); }

        [Fact]
        public void VectorArithmetic()
        {
            // The * operator on two vectors is the cross product: Ex times Ey is Ez, and swapping
            // the order flips the sign.
            Assert.Equal(Vector3d.Ez, Vector3d.Ex * Vector3d.Ey);
            Assert.Equal(-Vector3d.Ez, Vector3d.Ey * Vector3d.Ex);
            // 1*4 + 2*5 + 3*6 = 32.
            Assert.Equal(32.0, Vector3d.Dot(new Vector3d(1, 2, 3), new Vector3d(4, 5, 6)));
            Near(new Vector3d(0.6, 0.8, 0), new Vector3d(3, 4, 0).Normalize());
            // Normalizing the zero vector gives zero back instead of failing.
            Assert.Equal(Vector3d.Zero, Vector3d.Zero.Normalize());
            Assert.Equal(Math.PI / 2, Vector3d.AngleOf(Vector3d.Ex, Vector3d.Ey), 9);
            Assert.Equal(Math.PI / 2, Vector2d.AngleOf(Vector2d.Ex, Vector2d.Ey), 9);
            // The 2D AngleOf is signed: Ex to Ey gives +π/2 and the reverse gives -π/2.
            Assert.Equal(-Math.PI / 2, Vector2d.AngleOf(Vector2d.Ey, Vector2d.Ex), 9);
            Assert.Equal(new Vector3d(3, 3, 3), new Point3d(4, 5, 6) - new Point3d(1, 2, 3));
            Assert.Equal(5.0, (new Point2i(3, 4) - new Point2i(0, 0)).Length);
            // With two points Interpolate gives their midpoint: (0,0,0) and (2,4,6) give (1,2,3).
            Assert.Equal(new Point3d(1, 2, 3), Point3d.Interpolate(new Point3d(0, 0, 0), new Point3d(2, 4, 6)));
        }

        [Fact]
        public void TransformsMovePoints()
        {
            Near(Vector3d.Ey, new Rotation3d(Vector3d.Ez, Math.PI / 2).Rotate(Vector3d.Ex));
            // The local x axis is Ey and the local y axis is -Ex, with origin (1, 2, 3), so local
            // (1, 0, 0) is the origin plus Ey, (1, 3, 3).
            var cs = new CodSys3d(Vector3d.Ey, -Vector3d.Ex, new Point3d(1, 2, 3));
            Near(new Point3d(1, 3, 3), cs.Globalize(new Point3d(1, 0, 0)));
            Near(new Point3d(5, -6, 7), cs.Globalize(cs.Localize(new Point3d(5, -6, 7))));
            Near(new Point3d(1, 3, 3), new CodSysTransform(cs).Apply(new Point3d(1, 0, 0)));
            Near(new Point3d(2, 2, 3), new Translate3d(1, 0, 0).Apply(new Point3d(1, 2, 3)));
            // The basis axes are neither unit length nor perpendicular, so Localize must truly
            // undo Globalize for the round trip to hold.
            var basis = new Basis3d(new Vector3d(2, 0, 0), new Vector3d(1, 1, 0), Vector3d.Ez, Point3d.Zero);
            Near(new Vector3d(1, 2, 3), basis.Localize(basis.Globalize(new Vector3d(1, 2, 3))));
        }

        [Fact]
        public void BoundsOfPoints()
        {
            var points = new[] { new Point3d(0, 0, 0), new Point3d(2, 2, 1), new Point3d(1, -1, 0) };
            // Lower takes the least of each coordinate over the points and Upper the greatest: x 0
            // to 2, y -1 to 2, z 0 to 1.
            var box = points.GetBoundingBox();
            Assert.Equal(new Point3d(0, -1, 0), box.Lower);
            Assert.Equal(new Point3d(2, 2, 1), box.Upper);
            Assert.True(points.All(p => box.BoundingSphere.Includes(p)));
            // The sphere starts from Null and grows with each Add until every point lies inside
            // it.
            var sphere = Sphere3d.Null;
            foreach (var p in points) sphere.Add(p);
            Assert.True(points.All(p => sphere.Includes(p)));
        }

        [Fact]
        public void NullBoundsStayNullAndHashAlike()
        {
            Assert.True(((Box3d)Box3f.Null).IsNull);
            Assert.True(new Box3d(Box3f.Null).IsNull);
            // The angular ranges 0..1 and 2..3 do not overlap, so their intersection is null.
            Assert.True((new AngularRange(Angular.FromRadian(0), Angular.FromRadian(1)) & new AngularRange(Angular.FromRadian(2), Angular.FromRadian(3))).IsNull);
            // A null interval from disjoint ranges equals the static Null, so a set holding Null finds it.
            Assert.Contains(new Range(0, 1) & new Range(2, 3), new System.Collections.Generic.HashSet<Range> { Range.Null });
            Assert.Contains(new Rangef(0, 1) & new Rangef(2, 3), new System.Collections.Generic.HashSet<Rangef> { Rangef.Null });
            Assert.Contains(new Rangei(0, 1) & new Rangei(5, 6), new System.Collections.Generic.HashSet<Rangei> { Rangei.Null });
            // Such a null interval adds nothing to a union, and stays null in another precision.
            Assert.Equal(new Range(5, 6), new Range(5, 6) | (new Range(0, 1) & new Range(2, 3)));
            Assert.Equal(new Rangef(5, 6), (new Rangef(0, 1) & new Rangef(2, 3)) | new Rangef(5, 6));
            Assert.Equal(new Rangei(5, 6), new Rangei(5, 6) | (new Rangei(0, 1) & new Rangei(2, 3)));
            Assert.True((Rangei.Null | Rangei.Null).IsNull);
            // Casting a null range between Rangei, Rangef and Range keeps it null in each
            // direction.
            Assert.True(((Rangef)Rangei.Null).IsNull);
            Assert.True(((Range)Rangei.Null).IsNull);
            Assert.True(((Rangef)Range.Null).IsNull);
            Assert.True(((Range)Rangef.Null).IsNull);
        }

        [Fact]
        public void TypeConvertersReadBackToString()
        {
            object[] values = { new Vector3d(1.5, -2, 3), new Vector2d(0.25, 4), new Vector3i(1, 2, -3),
                                new Point3d(7, 8, 9), new Range(1, 2.5), new HmCod3d(1, 2, 3, 0.5) };
            foreach (var v in values)
            {
                // Each value's ToString output is parsed back by its type's converter and must
                // equal the original, so the two must agree on format.
                var converter = TypeDescriptor.GetConverter(v.GetType());
                Assert.True(converter.CanConvertFrom(typeof(string)));
                Assert.Equal(v, converter.ConvertFrom(v.ToString()));
            }
        }

        [Fact]
        public void UnlicensedWithoutLicenceAssembly()
        {
            // Without a licence assembly the check reports false, and AssertAssemblyLicense throws
            // exactly System.Exception for the core assembly.
            Assert.False(Licensing.IsLicensedAssembly());
            Assert.Throws<Exception>(() => Licensing.AssertAssemblyLicense(typeof(Vector3d).Assembly));
        }
    }
}
