/*
 * Tests the geometry library's mesh file formats and mesh editing. Files go to the temp folder
 * under unique names, and the STL, OBJ and OFF readers and writers are checked for parsed values,
 * round trips, dot decimals under another culture, and reported errors. Hand-built meshes, an open
 * two-triangle square and a closed octahedron, go through welding, filtering, merging, smoothing,
 * conversion to half-edge shells and back, and edge split, swap and collapse. Facets are compared
 * through sorted keys that ignore the starting corner, so a mesh rebuilt with another facet order
 * or another starting corner still compares equal.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Core;
using MoNo.Geometries;
using Xunit;
using CG = MoNo.Geometries.CG;

namespace MoNo.Tests
{
    public class Part003Tests
    {
        static string TempFile(string ext, string text)
        {
            // A fresh GUID in each name keeps tests from sharing files; a null text leaves the
            // file for a writer to create.
            var path = Path.Combine(Path.GetTempPath(), "p003_" + Guid.NewGuid().ToString("N") + ext);
            if (text != null) File.WriteAllText(path, text);
            return path;
        }

        // A triangle as its three positions, turned to start at the smallest, so the same facet
        // read from another corner compares equal.
        static string Key(Point3d a, Point3d b, Point3d c)
        {
            // Coordinates are printed to at most three decimals, so positions that differ only
            // past that give the same text.
            var ps = new[] { a, b, c }.Select(p => $"{p.X:0.###},{p.Y:0.###},{p.Z:0.###}").ToArray();
            // k is the corner whose text sorts first; corners "1,0,0", "0,0,0", "1,1,0" give k = 1
            // and the key "0,0,0 1,1,0 1,0,0", which keeps the cyclic order and so the facet's
            // winding.
            int k = Array.IndexOf(ps, ps.OrderBy(x => x, StringComparer.Ordinal).First());
            return string.Join(" ", ps[k], ps[(k + 1) % 3], ps[(k + 2) % 3]);
        }

        static string[] Keys<T>(IMesh<T> mesh) where T : IPoint3d
        {
            // Sorting the keys makes the result independent of facet order.
            return mesh.Facets.Select(f => Key(mesh.Vertices[f.Vertex1].Position, mesh.Vertices[f.Vertex2].Position, mesh.Vertices[f.Vertex3].Position)).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        // An open unit square of two triangles, and a closed octahedron.
        static Mesh<Point3d> Square()
        {
            return new Mesh<Point3d>(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0) },
                new[] { new Facet(0, 1, 2), new Facet(0, 2, 3) });
        }

        static Mesh<Point3d> Octahedron()
        {
            var pts = new[] { new Point3d(0, 0, 1), new Point3d(1, 0, 0), new Point3d(0, 1, 0), new Point3d(-1, 0, 0), new Point3d(0, -1, 0), new Point3d(0, 0, -1) };
            // The top four facets share apex 0 and the bottom four apex 5 in reversed order, so
            // every facet is wound to face outward and every edge borders exactly two facets.
            var fs = new[] { new Facet(0, 1, 2), new Facet(0, 2, 3), new Facet(0, 3, 4), new Facet(0, 4, 1),
                             new Facet(5, 2, 1), new Facet(5, 3, 2), new Facet(5, 4, 3), new Facet(5, 1, 4) };
            return new Mesh<Point3d>(pts, fs);
        }

        /// <summary>
        /// The third facet's normal has an x where a number belongs; the test expects the reader to
        /// drop that facet and keep the other two.
        /// </summary>
        const string AsciiStl = "solid two\n" +
            "facet normal 0 0 1\n outer loop\n  vertex 0 0 0\n  vertex 1 0 0\n  vertex 1 1 0\n endloop\nendfacet\n" +
            "facet normal 0 0 1\n outer loop\n  vertex 0 0 0\n  vertex 1 1 0\n  vertex 0 1 0\n endloop\nendfacet\n" +
            "facet normal x 0 1\n outer loop\n  vertex 5 5 5\n  vertex 6 5 5\n  vertex 6 6 5\n endloop\nendfacet\nendsolid\n";

        /// <summary>
        /// Writes an 80-byte header, a facet count that may differ from the facets given, then for
        /// each facet twelve floats (normal, then three corners) and a two-byte attribute.
        /// </summary>
        static string BinaryStl(int claimedCount, float[][] facets)
        {
            var path = TempFile(".stl", null);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[80]);
                w.Write(claimedCount);
                foreach (var f in facets)
                {
                    foreach (var x in f) w.Write(x);
                    w.Write((ushort)0);
                }
            }
            return path;
        }

        [Fact]
        public void StlReadsAsciiAndBinaryAndDropsAFacetWithABadNormal()
        {
            var ascii = STLFormat.read(TempFile(".stl", AsciiStl)).Run();
            Assert.Equal(2, ascii.Length);
            // Point3 is the third corner: (1, 1, 0) in the first ASCII facet and (0, 1, 0) in the
            // second.
            Assert.Equal(new Point3f(1, 1, 0), ascii[0].Point3);
            Assert.Equal(new Point3f(0, 1, 0), ascii[1].Point3);

            var binary = STLFormat.read(BinaryStl(2, new[] {
                new float[] { 0, 0, 1, 0, 0, 0, 1, 0, 0, 1, 1, 0 },
                new float[] { 0, 0, 1, 0, 0, 0, 1, 1, 0, 0, 1, 0 } })).Run();
            Assert.Equal(2, binary.Length);
            // The second binary facet is normal (0, 0, 1) followed by corners (0, 0, 0), (1, 1,
            // 0), (0, 1, 0), so Point2 is (1, 1, 0).
            Assert.Equal(new Vector3f(0, 0, 1), binary[1].Normal);
            Assert.Equal(new Point3f(1, 1, 0), binary[1].Point2);
        }

        [Fact]
        public void StlWrittenReadsBackEqual()
        {
            var tris = new Soup<Triangle<Point3d>>(Mesh.toTris3d(Square()).Items);
            var path = TempFile(".stl", null);
            STLFormat.writeTris3d(path, tris).Run();
            var back = STLFormat.readTris3d(true, path).Run();
            Assert.Equal(tris.Items.ToArray(), back.Items.ToArray());

            // Under a comma-decimal culture the file still has dot decimals, and reads back alike.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var half = new Soup<Triangle<Point3d>>(Mesh.toTris3d(new Mesh<Point3d>(new[] { new Point3d(0.5, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1.5, 0) },
                    new[] { new Facet(0, 1, 2) })).Items);
                STLFormat.writeTris3d(path, half).Run();
                Assert.Contains("vertex 0.5 0 0", File.ReadAllText(path));
                Assert.Equal(half.Items.ToArray(), STLFormat.readTris3d(true, path).Run().Items.ToArray());
            }
            finally
            {
                // Restoring the culture in finally keeps a failing assertion from leaving later
                // tests under de-DE.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MalformedLinesAreReportedAsErrors()
        {
            // A binary STL that claims more facets than it holds, and an OBJ face corner of four fields.
            Assert.Throws<FormatException>(() => STLFormat.read(BinaryStl(3, new[] { new float[12] })).Run());
            var obj = TempFile(".obj", "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1/1/1/1 2 3\n");
            var e = Assert.ThrowsAny<Exception>(() => OBJFormat.read(obj).Run());
            // This error is checked by its message, not by a specific exception type.
            Assert.Equal("invalid format", e.Message);
        }

        [Fact]
        public void ObjReadsGroupMaterialAndNormalsAndWritesBack()
        {
            var dir = Path.Combine(Path.GetTempPath(), "p003_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Tr 0.25 is read as transparency, so the material's alpha becomes 1 - 0.25 = 0.75.
            File.WriteAllText(Path.Combine(dir, "m.mtl"), "newmtl red\nKd 1 0 0\nTr 0.25\n");
            var path = Path.Combine(dir, "a.obj");
            // The normal (0, 0, 2) is not unit length; the assertion below expects it read as (0,
            // 0, 1); the group holds one quad and one triangle.
            File.WriteAllText(path, "mtllib m.mtl\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvn 0 0 2\n" +
                "g box\nusemtl red\nf 1//1 2//1 3//1 4//1\nf 1//1 3//1 2//1\n");

            var mobj = OBJFormat.read(path).Run();
            var part = Assert.Single(mobj.Parts);
            Assert.Equal("box", part.Name);
            Assert.Equal(4, mobj.Points.Length);
            Assert.Single(part.Quads);
            Assert.Single(part.Triangles);
            Assert.Equal(new Color3f(1, 0, 0), part.Material.Value.Diffuse);
            Assert.Equal(0.75f, part.Material.Value.Alpha);
            Assert.All(part.Normals.Value, n => Assert.Equal(new Vector3f(0, 0, 1), n));

            var copy = Path.Combine(dir, "b.obj");
            OBJFormat.write(copy, mobj).Run();
            var back = OBJFormat.read(copy).Run();
            var backPart = Assert.Single(back.Parts);
            Assert.Equal("box", backPart.Name);
            Assert.Equal(4, backPart.Normals.Value.Length);
            // Both are turned into indexed triangle meshes and compared by keys, so facet order
            // and starting corner need not match.
            Assert.Equal(Keys(CG.MeshObjModule.toMesh3d(mobj)), Keys(CG.MeshObjModule.toMesh3d(back)));

            // Faces before a group's first usemtl keep a part of their own.
            File.WriteAllText(path, "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\ng g\nf 1 2 3\nusemtl x\nf 1 3 4\n");
            // Names are sorted first, since the order of the parts is not checked.
            Assert.Equal(new[] { "g", "x" }, OBJFormat.read(path).Run().Parts.Select(p => p.Name).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void OffQuadReadsAsTwoTriangles()
        {
            // One quad over four vertices at x = 2 and 3; the reader fans it from its first corner
            // into (0, 1, 2) and (0, 2, 3).
            var path = TempFile(".off", "OFF\n4 1 0\n2 0 0\n3 0 0\n3 1 0\n2 1 0\n4 0 1 2 3\n");
            var mesh = OffFormat.readMesh3d(path).Run();
            Assert.Equal(new[] { new Point3d(2, 0, 0), new Point3d(3, 0, 0), new Point3d(3, 1, 0), new Point3d(2, 1, 0) }, mesh.Vertices.ToArray());
            Assert.Equal(new[] { new Facet(0, 1, 2), new Facet(0, 2, 3) }, mesh.Facets.ToArray());
        }

        [Fact]
        public void SoupIsWeldedIntoAnIndexedMesh()
        {
            // The square's two triangles share corners 0 and 2, so the soup's six corners weld
            // into four vertices, numbered in the order first seen, giving back the original
            // facets.
            var mesh = Mesh.ofTris3dProgressive(Mesh.toTris3d(Square())).Run();
            Assert.Equal(4, mesh.Vertices.Length);
            Assert.Equal(new[] { new Facet(0, 1, 2), new Facet(0, 2, 3) }, mesh.Facets.ToArray());
        }

        [Fact]
        public void MeshEditsRenumberVertices()
        {
            // Dropping vertex 1 drops the facet that uses it; the others move down one.
            var kept = Mesh.filterByVertex(FSharpFunc<Point3d, bool>.FromConverter(p => p != new Point3d(1, 0, 0)), Square());
            Assert.Equal(3, kept.Vertices.Length);
            // Facet (0, 2, 3) is renumbered to (0, 1, 2).
            Assert.Equal(new[] { new Facet(0, 1, 2) }, kept.Facets.ToArray());

            // Mesh2's vertices 0 and 2 are welded onto mesh1's 0 and 2; its vertex 1 is appended.
            var tri = new Mesh<Point3d>(new[] { new Point3d(0, 0, 0), new Point3d(0, -1, 0), new Point3d(1, 0, 0) }, new[] { new Facet(0, 1, 2) });
            // The map sends tri's vertex 0 to 0 and its vertex 2 to 1, the square's vertices at
            // the same positions, and gives None for vertex 1, which is appended as index 4; so
            // tri's facet (0, 1, 2) becomes (0, 4, 1), and there are 4 + 1 = 5 vertices.
            var merged = Mesh.merge(FSharpFunc<int, FSharpOption<int>>.FromConverter(i => i == 1 ? null : FSharpOption<int>.Some(i == 0 ? 0 : 1)), Square(), tri);
            Assert.Equal(5, merged.Vertices.Length);
            Assert.Equal(new Facet(0, 4, 1), merged.Facets[2]);

            // Every facet of the square lies in z = 0 and faces +z, so each smoothed vertex normal
            // is Ez.
            var smooth = Mesh.toSmooth(Square());
            Assert.All(smooth.Vertices, v => Assert.Equal(Vector3d.Ez, v.Normal));
        }

        [Fact]
        public void ShellRoundTripKeepsFacetsAndFindsTheBoundaryLoop()
        {
            foreach (var mesh in new[] { Square(), Octahedron() })
            {
                // Each test mesh is connected and yields a single shell, which Shell.test checks;
                // converting it back must give the same keyed facets.
                var shells = Shell.fromMesh(mesh).Run().Results;
                var shell = Assert.Single(shells);
                Shell.test(shell);
                Assert.Equal(Keys(mesh), Keys(Shell.convertShellsToMesh(shells).Item1));
            }
            // The square's boundary is one loop through all four vertices; the closed octahedron
            // has none.
            var loop = Assert.Single(Facets.extractBoundaryLoops(Square().Facets));
            Assert.Equal(4, loop.Length);
            Assert.Empty(Facets.extractBoundaryLoops(Octahedron().Facets));
        }

        [Fact]
        public void EdgeSplitCollapseAndSwapKeepTheShellLegal()
        {
            var shell = Shell.fromMesh(Octahedron()).Run().Results.Head;
            // Counts by converting the shell back to a mesh, so each call reflects the shell's
            // current state.
            Func<int> facets = () => Shell.convertShellsToMesh(new[] { shell }).Item1.Facets.Length;

            var he = Shell.edges(shell).First();
            Assert.True(Halfedge.isLegalTriangleEdgeSplit(he));
            // On the closed octahedron every edge has two triangles; splitting it adds a vertex
            // and turns those two into four, so 8 + 2 = 10.
            Shell.splitTriangleEdge(shell, he, new Point3d(9, 9, 9));
            Shell.test(shell);
            Assert.Equal(10, facets());

            he = Shell.edges(shell).First(e => Halfedge.isLegalTriangleSwap(e));
            // A swap replaces the shared edge of two triangles with their other diagonal, so the
            // count stays 10.
            Shell.swapTriangleEdge(shell, he);
            Shell.test(shell);
            Assert.Equal(10, facets());

            he = Shell.edges(shell).First(e => Halfedge.isLegalTriangleEdgeCollapse(e));
            // Collapsing an edge removes the two triangles beside it, 10 - 2 = 8, and the merged
            // vertex takes the given position (7, 7, 7).
            var vtx = Shell.collapseTriangleEdge(shell, he, new Point3d(7, 7, 7));
            Shell.test(shell);
            Assert.Equal(8, facets());
            Assert.Equal(new Point3d(7, 7, 7), HalfedgeVertex.value(vtx));
        }
    }
}
