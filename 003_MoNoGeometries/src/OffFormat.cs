/*
 * Loads a mesh from an OFF text file as a deferred Progress computation that runs against a
 * progress token. One StreamReader is consumed strictly in order: a skipped first line, a counts
 * line, vertex lines, then face lines. Each face is fan-split into triangles, and the token is
 * notified per line read.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.IO;
using System.Linq;

namespace MoNo.Geometries
{
    public static class OffFormat
    {
        /// <summary>
        /// Reads the next line and parses its first three space-separated fields; extra fields are
        /// ignored, and fewer than three throws.
        /// </summary>
        internal static Point3d readPoint3d(IProgressToken token, StreamReader reader, double stepweight, int _arg1)
        {
            token.Notify(stepweight);
            var parts = reader.ReadLine().Split(new []{' '}, StringSplitOptions.RemoveEmptyEntries); 
            
            return Point3d.Parse(parts[0], parts[1], parts[2]);
        }

        public static Progress<Mesh<Point3d>> readMesh3d(string filename)
        {
            return new Progress<Mesh<Point3d>>(FSharpFunc<IProgressToken, Mesh<Point3d>>.FromConverter(token =>
            {
                token.Begin($@"Loading mesh from {filename}");
                using (var reader = new StreamReader(filename))
                {
                    const double reachedRestOfMetaDataProgressStepWeight = 0.1;
                    token.Notify(reachedRestOfMetaDataProgressStepWeight);

                    reader.ReadLine(); 
                    // Only the first two fields are used, as the vertex and face counts.
                    var counts = reader.ReadLine().Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                    var vertexCount = int.Parse(counts[0]);
                    var faceCount = int.Parse(counts[1]);

                    const double finishedVertexPartProgressStepWeight = 0.5;
                    // The file's first vertex sits at index 0, as OFF face indices count from 0.
                    var vertices = ListModule.Initialize(
                                vertexCount, 
                                FSharpFunc<int, Point3d>.FromConverter(i => readPoint3d(token, reader, finishedVertexPartProgressStepWeight, i)));
                    
                    const double finishedFacePartProgressStepWeight = 0.5;
                    // This query is lazy, so the lines are read only when ListModule.OfSeq
                    // enumerates it, which must stay inside the using block.
                    var rawFaces = Enumerable.Range(0, faceCount).Select(i => reader.ReadLine());
                    var facets = rawFaces.Select(line =>
                    {
                        token.Notify(finishedFacePartProgressStepWeight);
                        var ints = line.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                        // A face line "4 0 1 2 3" gives ints[0] = 4, so 2 facets, (0,1,2) and
                        // (0,2,3), all sharing the first vertex.
                        return SeqModule.Initialize(ints[0] - 2, FSharpFunc<int, Facet>.FromConverter(i => new Facet(ints[1], ints[i + 2], ints[i + 3])));
                    }).SelectMany(x => x); 
                    return new Mesh<Point3d>(vertices, ListModule.OfSeq(facets));
                }
            }));
        }
    }
}
