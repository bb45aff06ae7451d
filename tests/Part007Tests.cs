/*
 * Round-trips geometry through the document serializers, builds scenes through SceneFactory, draws
 * them into an 8x8 offscreen context and turns a depth image into a mesh, then checks values,
 * shared instances and chosen pixels. The static constructor makes sure the set-up of
 * Part002SceneFactoryTests has run before any fact. RoundTrip writes a value to a temporary
 * document and returns what is read back. Drawing facts clear to black and test the red channel of
 * single pixels; pixel index 8 * r + c means row r from the bottom and column c.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Core;
using MoNo.Geometries;
using MoNo.Graphics;
using MoNo.IO;
using MoNo.OpenGL;
using Xunit;
using CG = MoNo.Geometries.CG;

namespace MoNo.Tests
{
    public class Part007Tests
    {
        // SceneFactory and Serialization take their plug-ins from CoreUT.PluginContainer; the
        // Part002 tests fill it with the studio's assemblies that load under Mono.
        static Part007Tests()
        {
            // RunClassConstructor runs that class's static constructor at most once, so it does
            // nothing if those tests have already run it.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Part002SceneFactoryTests).TypeHandle);
        }

        /// <summary>
        /// Writes target to a fresh temporary file and returns what reading it gives, deleting the
        /// file even if writing or reading throws.
        /// </summary>
        private static object RoundTrip(object target)
        {
            var path = Path.GetTempFileName();
            try
            {
                Serialization.WriteDocument(path, target);
                return Serialization.ReadDocument(path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ExportedSerializersHaveDistinctGuids()
        {
            // A MEF container over the assembly of the geometry serializers collects every
            // exported ISerializer. No Guid may be empty and none may repeat.
            var container = new CompositionContainer(new AssemblyCatalog(typeof(Point3dMeshSerializer).Assembly));
            var guids = container.GetExportedValues<ISerializer>().Select(ser => ser.TargetGuid).ToArray();
            Assert.DoesNotContain(Guid.Empty, guids);
            Assert.Equal(guids.Length, guids.Distinct().Count());
        }

        [Fact]
        public void MeshesSharingAVertexArrayReadBackSharingIt()
        {
            // vertices is one instance used by both Point3d meshes, and the two meshes read back
            // are expected to share one vertex array again. The Point3f mesh checks that
            // single-precision points and its facets also survive.
            var vertices = new Immutarray<Point3d>(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0), new Point3d(0, 0, 1) });
            var mesh1 = new Mesh<Point3d>(vertices, new Immutarray<Facet>(new[] { new Facet(0, 1, 2) }));
            var mesh2 = new Mesh<Point3d>(vertices, new Immutarray<Facet>(new[] { new Facet(0, 2, 3), new Facet(1, 2, 3) }));
            var mesh3f = new Mesh<Point3f>(new[] { new Point3f(1, 2, 3), new Point3f(4, 5, 6), new Point3f(7, 8, 9) }, new[] { new Facet(2, 1, 0) });
            var root = (object[])RoundTrip(new object[] { mesh1, mesh2, mesh3f });
            var read1 = (Mesh<Point3d>)root[0];
            var read2 = (Mesh<Point3d>)root[1];
            var read3f = (Mesh<Point3f>)root[2];
            Assert.Same(read1.Vertices, read2.Vertices);
            Assert.Equal(vertices.ToArray(), read1.Vertices.ToArray());
            Assert.Equal(mesh2.Facets.ToArray(), read2.Facets.ToArray());
            Assert.Equal(mesh3f.Vertices.ToArray(), read3f.Vertices.ToArray());
            Assert.Equal(mesh3f.Facets.ToArray(), read3f.Facets.ToArray());
        }

        [Fact]
        public void SmoothedMeshAndPointNormalCloudReadBackEqual()
        {
            var mesh = new Mesh<Point3d>(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0), new Point3d(0, 0, 1) },
                new[] { new Facet(0, 1, 2), new Facet(0, 2, 3) });
            // toSmooth gives a mesh of point-normal vertices, the vertex type the cloud below also
            // holds.
            var smooth = Mesh.toSmooth(mesh);
            // The cloud shares the mesh's vertex array: it is one key in the document.
            var cloud = new Cloud<PointNormal3d>(smooth.Vertices);
            var root = (object[])RoundTrip(new object[] { smooth, cloud });
            var readMesh = (Mesh<PointNormal3d>)root[0];
            var readCloud = (Cloud<PointNormal3d>)root[1];
            Assert.Equal(smooth.Vertices.ToArray(), readMesh.Vertices.ToArray());
            Assert.Equal(smooth.Facets.ToArray(), readMesh.Facets.ToArray());
            Assert.Same(readMesh.Vertices, readCloud.Points);
        }

        [Fact]
        public void TriangleSoupReadsBackItsTriangles()
        {
            var t1 = new Triangle<Point3d>(new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0));
            var t2 = new Triangle<Point3d>(new Point3d(0, 0, 2), new Point3d(1, 0, 2), new Point3d(0, 1, 2));
            // The same triangle twice: it is one key in the document and comes back twice.
            var soup = new Soup<Triangle<Point3d>>(new[] { t1, t2, t1 });
            var read = (Soup<Triangle<Point3d>>)RoundTrip(soup);
            Assert.Equal(soup.Items.ToArray(), read.Items.ToArray());

            // The single-precision triangle takes the same round trip.
            var tf = new Triangle<Point3f>(new Point3f(0, 0, 0), new Point3f(1, 0, 0), new Point3f(0, 1, 0));
            var readf = (Soup<Triangle<Point3f>>)RoundTrip(new Soup<Triangle<Point3f>>(new[] { tf }));
            Assert.Equal(new[] { tf }, readf.Items.ToArray());
        }

        [Fact]
        public void MeshObjReadsBackItsPartsMaterialAndTexture()
        {
            // A 2 by 1 image of two byte colours, and four texture coordinates, one per vertex the
            // part lists.
            var image = CG.TexImage.NewTexImage3b(new Size2i(2, 1), new Immutarray<Color3b>(new[] { new Color3b(1, 2, 3), new Color3b(4, 5, 6) }));
            var texMap = new CG.TexMap(image, new Immutarray<Point2f>(new[] { new Point2f(0, 0), new Point2f(1, 0), new Point2f(1, 1), new Point2f(0, 1) }));
            var material = new CG.Material(new Color3f(0.1f, 0.2f, 0.3f), new Color3f(0.4f, 0.5f, 0.6f), new Color3f(0.7f, 0.8f, 0.9f), 12f, 0.5f);
            var normals = new Immutarray<Vector3f>(Enumerable.Repeat(new Vector3f(0, 0, 1), 4).ToArray());
            // The part carries vertex indexes, four normals, the texture map and the material,
            // with one triangle, one quad and one polygon over its four vertices.
            var part = new CG.MeshPart("face", new Immutarray<int>(new[] { 0, 1, 2, 3 }),
                FSharpOption<Immutarray<Vector3f>>.Some(normals), FSharpOption<CG.TexMap>.Some(texMap), FSharpOption<CG.Material>.Some(material),
                new Immutarray<CG.Triangle>(new[] { new CG.Triangle(0, 1, 2) }), new Immutarray<CG.Quad>(new[] { new CG.Quad(0, 1, 2, 3) }),
                new Immutarray<CG.Polygon>(new[] { new CG.Polygon(new Immutarray<int>(new[] { 3, 2, 1, 0 })) }));
            // A second part with the same material and no normals or texture.
            var plain = new CG.MeshPart("plain", new Immutarray<int>(new[] { 0, 1, 2 }), null, null, FSharpOption<CG.Material>.Some(material),
                new Immutarray<CG.Triangle>(new[] { new CG.Triangle(0, 1, 2) }), new Immutarray<CG.Quad>(new CG.Quad[0]), new Immutarray<CG.Polygon>(new CG.Polygon[0]));
            var points = new Immutarray<Point3f>(new[] { new Point3f(0, 0, 0), new Point3f(1, 0, 0), new Point3f(1, 1, 0), new Point3f(0, 1, 0) });
            var read = (CG.MeshObj)RoundTrip(new CG.MeshObj("square", points, new Immutarray<CG.MeshPart>(new[] { part, plain })));

            Assert.Equal("square", read.Name);
            Assert.Equal(points.ToArray(), read.Points.ToArray());
            Assert.Equal(new[] { "face", "plain" }, read.Parts.Select(p => p.Name).ToArray());
            var face = read.Parts[0];
            Assert.Equal(part.Vertices.ToArray(), face.Vertices.ToArray());
            Assert.Equal(normals.ToArray(), face.Normals.Value.ToArray());
            Assert.Equal(part.Triangles.ToArray(), face.Triangles.ToArray());
            Assert.Equal(part.Quads.ToArray(), face.Quads.ToArray());
            Assert.Equal(new[] { 3, 2, 1, 0 }, face.Polygons.Single().Vertices.ToArray());
            Assert.Equal(texMap.TexCoords.ToArray(), face.TexMap.Value.TexCoords.ToArray());
            var readImage = (CG.TexImage.TexImage3b)face.TexMap.Value.TexImage;
            Assert.Equal(new Size2i(2, 1), readImage.Item1);
            Assert.Equal(new[] { new Color3b(1, 2, 3), new Color3b(4, 5, 6) }, readImage.Item2.ToArray());
            var readMaterial = face.Material.Value;
            Assert.Equal(new[] { material.Ambient, material.Diffuse, material.Specular }, new[] { readMaterial.Ambient, readMaterial.Diffuse, readMaterial.Specular });
            Assert.Equal(12f, readMaterial.Shininess);
            Assert.Equal(0.5f, readMaterial.Alpha);
            // Options that were absent come back as null, the C# form of None, and the material
            // the two parts share is read back as one instance.
            Assert.Null(read.Parts[1].Normals);
            Assert.Null(read.Parts[1].TexMap);
            Assert.Same(readMaterial, read.Parts[1].Material.Value);
        }

        [Fact]
        public void SceneFactoryMakesScenesForAMeshASoupAndAMeshObj()
        {
            var mesh = new Mesh<Point3d>(new[] { new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(0, 3, 0), new Point3d(0, 0, 4) },
                new[] { new Facet(0, 1, 2), new Facet(0, 2, 3) });
            var meshScene = (IVertexArrayScene)SceneFactory.NewInstance(mesh);
            // One flat-shaded corner per facet corner, in facet order.
            Assert.Equal(new[] { new Point3f(0, 0, 0), new Point3f(2, 0, 0), new Point3f(0, 3, 0), new Point3f(0, 0, 0), new Point3f(0, 3, 0), new Point3f(0, 0, 4) },
                meshScene.ToPointArrays().SelectMany(array => array.Data).ToArray());
            // The upper corner takes the largest coordinate on each axis, 2, 3 and 4, each from a
            // different vertex.
            Assert.Equal(new Point3d(2, 3, 4), meshScene.BoundingBox.Upper);
            // A smoothed mesh (point-normal vertices) gets a scene too.
            Assert.IsAssignableFrom<IVertexArrayScene>(SceneFactory.NewInstance(Mesh.toSmooth(mesh)));

            var soup = new Soup<Triangle<Point3d>>(new[] { new Triangle<Point3d>(new Point3d(1, 1, 1), new Point3d(2, 1, 1), new Point3d(1, 2, 1)) });
            var soupScene = (IVertexArrayScene)SceneFactory.NewInstance(soup);
            // The single triangle comes back as its three corners in order, converted to Point3f.
            Assert.Equal(new[] { new Point3f(1, 1, 1), new Point3f(2, 1, 1), new Point3f(1, 2, 1) }, soupScene.ToPointArrays().SelectMany(array => array.Data).ToArray());

            var part = new CG.MeshPart("part", new Immutarray<int>(new[] { 1, 2, 3 }), null, null, null, new Immutarray<CG.Triangle>(new[] { new CG.Triangle(0, 1, 2) }),
                new Immutarray<CG.Quad>(new CG.Quad[0]), new Immutarray<CG.Polygon>(new CG.Polygon[0]));
            var meshObj = new CG.MeshObj("obj", new Immutarray<Point3f>(new[] { new Point3f(-1, 0, 0), new Point3f(0, 0, 0), new Point3f(1, 1, 0), new Point3f(0, 1, 5) }),
                new Immutarray<CG.MeshPart>(new[] { part }));
            // The part uses only vertices 1 to 3, yet the expected bounding box spans all four
            // points and takes its -1 from the unused vertex 0.
            var objScene = (IBoundedScene)SceneFactory.NewInstance(meshObj);
            Assert.Equal(new Point3d(-1, 0, 0), objScene.BoundingBox.Lower);
            Assert.Equal(new Point3d(1, 1, 5), objScene.BoundingBox.Upper);
        }

        [Fact]
        public void MeshObjSceneDrawsItsPartsFromThePinnedArrays()
        {
            IntPtr hbitmap;
            using (var con = MGL.CreateOffscreenContext(8, 8, out hbitmap))
            {
                // A quad over the left half of the viewport and a triangle over the lower right.
                var points = new Immutarray<Point3f>(new[] { new Point3f(-1, -1, 0), new Point3f(0, -1, 0), new Point3f(0, 1, 0), new Point3f(-1, 1, 0), new Point3f(1, -1, 0) });
                var quad = new CG.MeshPart("quad", new Immutarray<int>(new[] { 0, 1, 2, 3 }), null, null, null, new Immutarray<CG.Triangle>(new CG.Triangle[0]),
                    new Immutarray<CG.Quad>(new[] { new CG.Quad(0, 1, 2, 3) }), new Immutarray<CG.Polygon>(new CG.Polygon[0]));
                var tri = new CG.MeshPart("tri", new Immutarray<int>(new[] { 1, 4, 2 }), null, null, null, new Immutarray<CG.Triangle>(new[] { new CG.Triangle(0, 1, 2) }),
                    new Immutarray<CG.Quad>(new CG.Quad[0]), new Immutarray<CG.Polygon>(new CG.Polygon[0]));
                var meshObj = new CG.MeshObj("obj", points, new Immutarray<CG.MeshPart>(new[] { quad, tri }));
                MGL.ClearBuffers(new Color4f(0f, 0f, 0f, 1f), 1, 0);
                // The scene context is built from the bounding box of all points, (-1, -1, 0) to
                // (1, 1, 0), which is the square that fills the viewport.
                SceneFactory.NewInstance(meshObj).Draw(con.CreateSceneContext(meshObj.Points.To3d().GetBoundingBox(), new Size2i(8, 8)));
                // Rows are read bottom up; only the upper right corner is left black.
                var pixels = MGL.ReadColorPixels3b(new Box2i(new Size2i(8, 8)));
                // Index 8 * 4 + 1 (row 4, column 1) lies inside the quad, and 8 * 1 + 6 (row 1,
                // column 6) lies inside the triangle. 8 * 7 + 7 is the top right pixel.
                Assert.NotEqual(0, pixels[8 * 4 + 1].R);
                Assert.NotEqual(0, pixels[8 * 1 + 6].R);
                Assert.Equal(0, pixels[8 * 7 + 7].R);
            }
        }

        [Fact]
        public void CloudReadFromTextDrawsItsPoints()
        {
            IntPtr hbitmap;
            using (var con = MGL.CreateOffscreenContext(8, 8, out hbitmap))
            {
                // The first two points span the square [-1, 1]^2 that fills the viewport; the third
                // projects onto the centre of pixel (2, 5).
                var read = MoNo.Studio.StdPlugin.Formats.readCloud(new StringReader("-1 -1 0\n1 1 0\n-0.375 0.375 0\n"));
                // For lines of three numbers, readCloud is expected to give Ok holding the second
                // choice, a cloud of plain Point3d, which the casts unwrap.
                var cloud = ((FSharpChoice<Cloud<PointNormal3d>, Cloud<Point3d>>.Choice2Of2)((Result<FSharpChoice<Cloud<PointNormal3d>, Cloud<Point3d>>, Exception>.Ok)read).Item).Item;
                MGL.ClearBuffers(new Color4f(0f, 0f, 0f, 1f), 1, 0);
                SceneFactory.NewInstance(cloud).Draw(con.CreateSceneContext(cloud, new Size2i(8, 8)));
                var pixels = MGL.ReadColorPixels3b(new Box2i(new Size2i(8, 8)));
                // Index 8 * 5 + 2 is pixel (2, 5), the one the third point lands on. 8 * 2 + 5 is
                // pixel (5, 2), its mirror across the diagonal, where no point lies.
                Assert.NotEqual(0, pixels[8 * 5 + 2].R);
                Assert.Equal(0, pixels[8 * 2 + 5].R);
            }
        }

        [Fact]
        public void DepthImageToMeshSamplesEveryPitchAndLeavesHoles()
        {
            // An 8x4 screen sampled every 2 pixels gives a 4x2 grid of points and 3 quads; pixel
            // (6, 2), grid point (3, 1), has the empty depth 1, so the last quad is left out.
            var size = new Size2i(8, 4);
            var camera = CameraFactory.NewInstance(new Sphere3d(Point3d.Zero, 1), size);
            var depths = Enumerable.Repeat(0.5f, 32).ToArray();
            // Depths are stored from the bottom row up, so screen pixel (6, 2) counted from the
            // top sits in row 4 - 2 - 1 = 1, at index 6 + 8 * 1 = 14.
            depths[6 + 8 * (4 - 2 - 1)] = 1f;
            var depthmap = new FramebufferImage<float>(camera, new Immutarray<float>(depths));
            var mesh = MoNo.Geometries.Scenes.DepthImageModule.toMesh3d(2, 2, depthmap);
            // Grid pixels run x first, then y, and each is unprojected at depth 0.5. Without (6,
            // 2), the seventh and last vertex is (6, 0), at index 6.
            var expected = new[] { new Point2i(0, 0), new Point2i(0, 2), new Point2i(2, 0), new Point2i(2, 2), new Point2i(4, 0), new Point2i(4, 2), new Point2i(6, 0) }
                .Select(pixel => camera.ScreenToWorld(pixel, 0.5)).ToArray();
            Assert.Equal(expected, mesh.Vertices.ToArray());
            // Three quads would make six triangles. Dropping the last quad leaves four, and none
            // of them uses vertex 6, which only that quad touched.
            Assert.Equal(4, mesh.Facets.Length);
            Assert.DoesNotContain(mesh.Facets, facet => facet.Vertex1 == 6 || facet.Vertex2 == 6 || facet.Vertex3 == 6);
        }

        [Fact]
        public void ColorMapSceneOfAMeshGivesTheFacetUnderAPixel()
        {
            IntPtr hbitmap;
            using (var con = MGL.CreateOffscreenContext(8, 8, out hbitmap))
            {
                // The square [-1, 1]^2 fills the viewport: facet 0 below its diagonal, facet 1 above.
                var mesh = new Mesh<Point3d>(new[] { new Point3d(-1, -1, 0), new Point3d(1, -1, 0), new Point3d(1, 1, 0), new Point3d(-1, 1, 0) },
                    new[] { new Facet(0, 1, 2), new Facet(0, 2, 3) });
                // Each facet is drawn in a colour from which TryDecodeFromColor gets its index
                // back, while black, the cleared background, decodes to None.
                var scene = MoNo.Geometries.Scenes.ColorMapScene.ofMesh<Mesh<Point3d>, Point3d>(mesh);
                MGL.ClearBuffers(new Color4f(0f, 0f, 0f, 1f), 1, 0);
                scene.Draw(con.CreateSceneContext(mesh, new Size2i(8, 8)));
                // Rows are read bottom up: pixel 7 is the lower right corner, pixel 56 the upper left.
                var pixels = MGL.ReadColorPixels3b(new Box2i(new Size2i(8, 8)));
                Assert.Equal(0, scene.TryDecodeFromColor(pixels[7]).Value);
                Assert.Equal(1, scene.TryDecodeFromColor(pixels[56]).Value);
                Assert.Null(scene.TryDecodeFromColor(new Color3b(0, 0, 0)));
                // The scene keeps the mesh it was made from as Source.
                Assert.Same(mesh, scene.Source);
            }
        }
    }
}
