using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Core;
using MoNo.Geometries;
using MoNo.IO;
using Xunit;
using CG = MoNo.Geometries.CG;

namespace MoNo.Tests
{
    public class Part007Tests
    {
        /// <summary>
        /// A registry holding every serializer that MoNo.Geometries.Scenes exports through MEF.
        /// </summary>
        private static SerializerRegistry ExportedSerializers()
        {
            var registry = new SerializerRegistry();
            var container = new CompositionContainer(new AssemblyCatalog(typeof(Point3dMeshSerializer).Assembly));
            foreach (var ser in container.GetExportedValues<ISerializer>())
            {
                registry.RegisterSerializer(ser);
            }
            return registry;
        }

        private static object RoundTrip(object target)
        {
            var registry = ExportedSerializers();
            var path = Path.GetTempFileName();
            try
            {
                registry.WriteDocument(path, target);
                return registry.ReadDocument(path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ExportedSerializersHaveDistinctGuids()
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(Point3dMeshSerializer).Assembly));
            var guids = container.GetExportedValues<ISerializer>().Select(ser => ser.TargetGuid).ToArray();
            Assert.DoesNotContain(Guid.Empty, guids);
            Assert.Equal(guids.Length, guids.Distinct().Count());
        }

        [Fact]
        public void MeshesSharingAVertexArrayReadBackSharingIt()
        {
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
        public void TriangleSoupReadsBackItsTriangles()
        {
            var t1 = new Triangle<Point3d>(new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0));
            var t2 = new Triangle<Point3d>(new Point3d(0, 0, 2), new Point3d(1, 0, 2), new Point3d(0, 1, 2));
            // The same triangle twice: it is one key in the document and comes back twice.
            var soup = new Soup<Triangle<Point3d>>(new[] { t1, t2, t1 });
            var read = (Soup<Triangle<Point3d>>)RoundTrip(soup);
            Assert.Equal(soup.Items.ToArray(), read.Items.ToArray());

            var tf = new Triangle<Point3f>(new Point3f(0, 0, 0), new Point3f(1, 0, 0), new Point3f(0, 1, 0));
            var readf = (Soup<Triangle<Point3f>>)RoundTrip(new Soup<Triangle<Point3f>>(new[] { tf }));
            Assert.Equal(new[] { tf }, readf.Items.ToArray());
        }
    }
}
