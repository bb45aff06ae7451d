/*
 * Tests reading point clouds from text with Formats.readCloud. It returns a Result: the Ok case
 * holds either a cloud of point-normals (first choice) or a cloud of plain points (second choice),
 * and the Error case holds the exception. Each test passes its text through Read, unwraps the Ok
 * case with Ok, and then asserts which choice came back. Other tests write clouds to a temporary
 * file and read them back, and turn a one-triangle soup into a depth mesh in an offscreen GL
 * context.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Core;
using MoNo.Geometries;
using MoNo.Graphics;
using MoNo.OpenGL;
using MoNo.Studio.StdPlugin;
using SceneActions;
using Xunit;
using CloudImport = MoNo.Result<Microsoft.FSharp.Core.FSharpChoice<MoNo.Geometries.Cloud<MoNo.PointNormal3d>, MoNo.Geometries.Cloud<MoNo.Point3d>>, System.Exception>;
using CloudChoice = Microsoft.FSharp.Core.FSharpChoice<MoNo.Geometries.Cloud<MoNo.PointNormal3d>, MoNo.Geometries.Cloud<MoNo.Point3d>>;

namespace MoNo.Tests
{
    public class Part011Tests
    {
        /// <summary>
        /// Parses text held in memory, so no file is needed, and returns the result unchecked so
        /// error tests can inspect the Error case.
        /// </summary>
        static CloudImport Read(string text)
        {
            return Formats.readCloud(new StringReader(text));
        }

        /// <summary>
        /// Fails the test when the import did not succeed; otherwise returns the chosen cloud.
        /// </summary>
        static CloudChoice Ok(CloudImport result)
        {
            return Assert.IsType<CloudImport.Ok>(result).Item;
        }

        [Fact]
        public void ReadCloudOfXyzLinesGivesPoints()
        {
            // Space, comma and tab separate values; lines of fewer than three values are skipped.
            var cloud = Assert.IsType<CloudChoice.Choice2Of2>(Ok(Read("# header\n1 2 3\n\n4,5\t6\n"))).Item;
            // The header and blank lines add nothing, so two data lines give exactly these two
            // points in file order.
            Assert.Equal(new[] { new Point3d(1, 2, 3), new Point3d(4, 5, 6) }, cloud.Points.ToArray());

            // Dot decimals read alike under a comma-decimal culture.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // German formatting uses a comma as decimal separator, so a culture-sensitive parse
            // would misread "1.5"; this checks that parsing ignores the thread culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                cloud = Assert.IsType<CloudChoice.Choice2Of2>(Ok(Read("1.5 2 3\n"))).Item;
                Assert.Equal(new[] { new Point3d(1.5, 2, 3) }, cloud.Points.ToArray());
            }
            finally
            {
                // Restoring in finally keeps later tests on this thread off de-DE even when an
                // assertion above fails.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ReadCloudOfXyzNormalLinesGivesPointNormals()
        {
            // Six values give the point, then the normal: "1 2 3 0 0 1" becomes point (1,2,3) with
            // normal (0,0,1).
            var cloud = Assert.IsType<CloudChoice.Choice1Of2>(Ok(Read("1 2 3 0 0 1\n4 5 6 1 0 0\n"))).Item;
            Assert.Equal(new[] { new Point3d(1, 2, 3), new Point3d(4, 5, 6) }, cloud.Points.Select(p => p.Point));
            Assert.Equal(new[] { new Vector3d(0, 0, 1), new Vector3d(1, 0, 0) }, cloud.Points.Select(p => p.Normal));
        }

        [Fact]
        public void WrittenCloudsReadBackEqual()
        {
            // GetTempFileName creates an empty file, which the finally block deletes whatever the
            // asserts do.
            string path = Path.GetTempFileName();
            try
            {
                // 1/3, -2e-9 and 1e10 need full double precision, so exact equality checks that
                // the written text loses nothing.
                var points = new[] { new Point3d(0.1, 1.0 / 3, -2e-9), new Point3d(1e10, -7, 0) };
                Formats.writeCloud3d(path, new Cloud<Point3d>(new Immutarray<Point3d>(points)));
                var read = Assert.IsType<CloudChoice.Choice2Of2>(Ok(Read(File.ReadAllText(path)))).Item;
                Assert.Equal(points, read.Points.ToArray());

                // The constructor takes the normal first, then the point; (0, 0.6, 0.8) has unit
                // length.
                var normals = new[] { new PointNormal3d(new Vector3d(0, 0.6, 0.8), points[0]), new PointNormal3d(new Vector3d(-1, 0, 0), points[1]) };
                // Overwrites the same file, which should now read back as the point-normal choice.
                Formats.writeCloudNormal3d(path, new Cloud<PointNormal3d>(new Immutarray<PointNormal3d>(normals)));
                var readNormals = Assert.IsType<CloudChoice.Choice1Of2>(Ok(Read(File.ReadAllText(path)))).Item;
                Assert.Equal(points, readNormals.Points.Select(p => p.Point));
                Assert.Equal(normals.Select(p => p.Normal), readNormals.Points.Select(p => p.Normal));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BadLinesGiveError()
        {
            // A non-numeric value comes back as a FormatException inside Error rather than being
            // thrown.
            Assert.IsType<FormatException>(Assert.IsType<CloudImport.Error>(Read("1 2 3\n4 five 6\n")).Item);
            // The first line decides the kind: a later line too short for a normal fails the import.
            Assert.IsType<IndexOutOfRangeException>(Assert.IsType<CloudImport.Error>(Read("1 2 3 0 0 1\n4 5 6\n")).Item);
        }

        [Fact]
        public void DepthImageOfSoupGivesPointsOnIt()
        {
            // SceneFactory takes the soup's scene factory from the container the Part002 tests fill.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Part002SceneFactoryTests).TypeHandle);
            // The triangle lies at height z = 0.5, with its base from (-1,-1) to (1,-1) and its
            // apex at (0,1).
            var soup = new Soup<Triangle<Point3d>>(new[] { new Triangle<Point3d>(new Point3d(-1, -1, 0.5), new Point3d(1, -1, 0.5), new Point3d(0, 1, 0.5)) });
            IntPtr hbitmap;
            using (var con = MGL.CreateOffscreenContext(32, 32, out hbitmap))
            {
                // The camera is the one the scene context fits to the soup; captureDepth renders
                // the soup's scene into depth and returns a mesh of the covered pixels.
                var mesh = TriangleTranslator.captureDepth(con.CreateSceneContext(soup, new Size2i(32, 32)).Camera, SceneFactory.NewInstance(soup));
                Assert.NotEmpty(mesh.Facets);
                Assert.All(mesh.Vertices, p =>
                {
                    // Every vertex lies on the triangle's plane, to three decimals.
                    Assert.Equal(0.5, p.Z, 3);
                    // Inside the triangle: above its base and below its two slanted edges.
                    Assert.InRange(p.Y, -1.01, 1.01);
                    // The slanted edges are x = ±(1 − y)/2, so the half-width is 1 at y = −1 and 0
                    // at y = 1; 0.01 allows for pixel rounding.
                    Assert.InRange(Math.Abs(p.X), 0, (1 - p.Y) / 2 + 0.01);
                });
            }
        }
    }
}
