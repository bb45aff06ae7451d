/*
 * Reads and writes STL triangle meshes, in either the text or the binary layout, as deferred
 * Progress computations that report to an IProgressToken when run. read first sniffs the file with
 * isASCIIFormat, which rewinds the stream, and then passes the same stream to the ASCII or the
 * binary parser. write always emits the ASCII layout. The readTris/writeTris wrappers convert
 * between the file-level Triangle, which stores a normal, and the generic Triangle<Point3f> or
 * Triangle<Point3d> types; on read they can optionally reorder vertices so the winding agrees with
 * the stored normal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Core;

namespace MoNo.Geometries
{
    public static class STLFormat
    {
        /// <summary>
        /// Treats the stream as ASCII only if the first five bytes, lowercased, read "solid" and
        /// every byte in the 200-byte buffer after a second read is 7-bit. The finally block
        /// rewinds to offset 0 on every path, so the chosen parser always starts at the header.
        /// </summary>
        internal static bool isASCIIFormat(Stream stream)
        {
            try
            {
                byte[] buffer = new byte[200];
                int cnt = stream.Read(buffer, 0, 80);
                string nom = Encoding.ASCII.GetString(buffer, 0, 5).ToLower();
                if (!nom.StartsWith("solid"))
                {
                    return false;
                }
                cnt = stream.Read(buffer, 0, 200);
                return buffer.All(dat => dat <= 127);
            }
            finally
            {
                stream.Seek(0L, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Yields lines lazily until ReadLine returns null, so the ASCII parser streams the file
        /// instead of loading it whole.
        /// </summary>
        private static IEnumerable<string> readLines(TextReader reader)
        {
            string line = reader.ReadLine();
            while (line != null)
            {
                yield return line;
                line = reader.ReadLine();
            }
        }

        /// <summary>
        /// Runs as a small state machine over whitespace-split, non-empty lines. "facet normal"
        /// starts a facet, up to three "vertex" lines fill loop, and "endfacet" emits the triangle.
        /// Any other line, such as "outer loop" or "solid", only advances progress.
        /// </summary>
        internal static Progress<Triangle[]> readAsASCII(TextReader reader)
        {
            return new Progress<Triangle[]>(FSharpFunc<IProgressToken, Triangle[]>.FromConverter(token =>
            {
                var tris = new List<Triangle>();
                Point3f[] loop = new Point3f[] { Point3f.Zero, Point3f.Zero, Point3f.Zero };
                Vector3f normal = Vector3f.Zero;
                int idx = 0;
                var lines = readLines(reader)
                    .Select(line => line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    .Where(tokens => tokens.Length > 0);
                foreach (string[] tokens in lines)
                {
                    // Resetting idx here means a facet missing its endfacet cannot push vertices
                    // past index 2 of the next facet.
                    if (tokens[0] == "facet" && tokens.Length == 5 && tokens[1] == "normal")
                    {
                        idx = 0;
                        try
                        {
                            normal = new Vector3f(float.Parse(tokens[2], CultureInfo.InvariantCulture), float.Parse(tokens[3], CultureInfo.InvariantCulture), float.Parse(tokens[4], CultureInfo.InvariantCulture));
                        }
                        catch (Exception)
                        {
                            // A normal that fails to parse is marked NaN, so the check at endfacet
                            // drops the whole facet instead of aborting the read.
                            normal = Vector3f.NaN;
                        }
                    }
                    else if (tokens[0] == "vertex" && tokens.Length == 4 && idx < 3)
                    {
                        loop[idx] = new Point3f(float.Parse(tokens[1], CultureInfo.InvariantCulture), float.Parse(tokens[2], CultureInfo.InvariantCulture), float.Parse(tokens[3], CultureInfo.InvariantCulture));
                        idx = idx + 1;
                    }
                    else if (tokens[0] == "endfacet")
                    {
                        idx = 0;
                        if (!Vector3f.IsNaN(normal))
                        {
                            tris.Add(new Triangle(normal, loop[0], loop[1], loop[2]));
                        }
                    }
                    // Notify is called without a step size, once per non-empty line.
                    token.Notify();
                }
                return tris.ToArray();
            }));
        }

        /// <summary>
        /// The header is an 80-byte block followed by a little-endian Int32 facet count. Each
        /// binary facet takes 50 bytes: twelve 4-byte floats plus a 2-byte attribute.
        /// </summary>
        internal static int readFacetCount(BinaryReader reader)
        {
            byte[] header = reader.ReadBytes(80);
            int count = reader.ReadInt32();
            // check the length of data
            FileStream stream = reader.BaseStream as FileStream;
            if (stream != null)
            {
                // For example, a count of 10 needs a file of at least 10*50+80+4 = 584 bytes. The
                // multiplication uses 50L so that a large count cannot overflow int. The check is
                // made only when the base stream is a FileStream.
                if (new FileInfo(stream.Name).Length < count * 50L + 80L + 4L)
                {
                    throw new FormatException();
                }
            }
            return count;
        }

        // read a triangle from reader as binary format
        internal static Triangle readTriangle(BinaryReader reader, IProgressToken token, double step, int index)
        {
            // Fields are read in file order: the normal first, then the three vertices, then the
            // attribute word. Each call consumes exactly 50 bytes.
            float nx = reader.ReadSingle();
            float ny = reader.ReadSingle();
            float nz = reader.ReadSingle();
            Point3f p1;
            {
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                float z = reader.ReadSingle();
                p1 = new Point3f(x, y, z);
            }
            Point3f p2;
            {
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                float z = reader.ReadSingle();
                p2 = new Point3f(x, y, z);
            }
            Point3f p3;
            {
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                float z = reader.ReadSingle();
                p3 = new Point3f(x, y, z);
            }
            ushort abr = reader.ReadUInt16();
            // Each facet advances progress by step, which is 1/count, so a full read adds up to 1.
            token.Notify(step);
            return new Triangle(new Vector3f(nx, ny, nz), p1, p2, p3);
        }

        /// read binary format STL
        internal static Progress<Triangle[]> readAsBinary(BinaryReader reader)
        {
            return new Progress<Triangle[]>(FSharpFunc<IProgressToken, Triangle[]>.FromConverter(token =>
            {
                // The header and count are consumed here, so the reader is positioned at the first
                // facet when the loop starts.
                int count = readFacetCount(reader);
                double step = 1.0 / count;
                if (count < 0)
                {
                    throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count");
                }
                Triangle[] array = new Triangle[count];
                for (int i = 0; i < count; i++)
                {
                    array[i] = readTriangle(reader, token, step, i);
                }
                return array;
            }));
        }

        /// <summary>
        /// The StreamReader is used only to open the file. For binary files its BaseStream is
        /// wrapped in a BinaryReader, and the detection has already rewound that stream to the
        /// start.
        /// </summary>
        public static Progress<Triangle[]> read(string filename)
        {
            return new Progress<Triangle[]>(FSharpFunc<IProgressToken, Triangle[]>.FromConverter(token =>
            {
                using (var reader = new StreamReader(filename, Encoding.UTF8))
                using (Stream stream = reader.BaseStream)
                {
                    if (isASCIIFormat(stream))
                    {
                        return readAsASCII(reader).Run(token);
                    }
                    var binaryReader = new BinaryReader(reader.BaseStream);
                    return readAsBinary(binaryReader).Run(token);
                }
            }));
        }

        /// <summary>
        /// Always writes the ASCII layout, one facet block per triangle between "solid" and
        /// "endsolid" lines. The stored normal n is written as it is and is not recomputed from the
        /// vertices.
        /// </summary>
        public static Progress<Unit> write(string filename, Immutarray<Triangle> tris)
        {
            return new Progress<Unit>(FSharpFunc<IProgressToken, Unit>.FromConverter(token =>
            {
                using (var stream = new StreamWriter(filename))
                {
                    var list = tris.ToList();
                    // Each written triangle advances progress by 1/Count, for example 0.25 per
                    // facet for four triangles.
                    double step = 1.0 / (double)list.Count;
                    stream.WriteLine("solid stldata written by MC");
                    // asciiで保存
                    foreach (Triangle tri in list)
                    {
                        // Numbers are written with the invariant culture, as STL readers expect.
                        stream.WriteLine("facet normal " + tri.n.X.ToString(CultureInfo.InvariantCulture) + " " + tri.n.Y.ToString(CultureInfo.InvariantCulture) + " " + tri.n.Z.ToString(CultureInfo.InvariantCulture)); // n1 n2 n3 normal vector of the facet
                        stream.WriteLine("  outer loop");
                        stream.WriteLine("    vertex " + tri.p1.X.ToString(CultureInfo.InvariantCulture) + " " + tri.p1.Y.ToString(CultureInfo.InvariantCulture) + " " + tri.p1.Z.ToString(CultureInfo.InvariantCulture)); // p1.x p1.y p1.z vertex of the facet (3 each)
                        stream.WriteLine("    vertex " + tri.p2.X.ToString(CultureInfo.InvariantCulture) + " " + tri.p2.Y.ToString(CultureInfo.InvariantCulture) + " " + tri.p2.Z.ToString(CultureInfo.InvariantCulture)); // p2.x p2.y p2.z
                        stream.WriteLine("    vertex " + tri.p3.X.ToString(CultureInfo.InvariantCulture) + " " + tri.p3.Y.ToString(CultureInfo.InvariantCulture) + " " + tri.p3.Z.ToString(CultureInfo.InvariantCulture)); // p3.x p3.y p3.z
                        stream.WriteLine("  endloop");
                        stream.WriteLine("endfacet");
                        token.Notify(step);
                    }
                    stream.WriteLine("endsolid");
                }
                // The F# unit value is represented as null in C#.
                return null;
            }));
        }

        /// counter-clockwise is correct face direction in CAD
        [Serializable]
        public struct Triangle : IEquatable<Triangle>
        {
            /// <summary>
            /// These fields hold the facet normal exactly as stored in or given for the file.
            /// Nothing here checks that it agrees with the vertex order.
            /// </summary>
            internal Vector3f n;
            internal Point3f p1;
            internal Point3f p2;
            internal Point3f p3;

            public Triangle(Vector3f n, Point3f p1, Point3f p2, Point3f p3)
            {
                this.n = n;
                this.p1 = p1;
                this.p2 = p2;
                this.p3 = p3;
            }

            /// normal
            public Vector3f Normal
            {
                get { return n; }
            }

            /// 1st point
            public Point3f Point1
            {
                get { return p1; }
            }

            /// 2nd point
            public Point3f Point2
            {
                get { return p2; }
            }

            /// 3rd point
            public Point3f Point3
            {
                get { return p3; }
            }

            /// <summary>
            /// Keeps the vertex order and drops the stored normal, so the result's orientation
            /// comes from p1, p2, p3 alone.
            /// </summary>
            public Triangle<Point3f> ToTriangle3f()
            {
                return new Triangle<Point3f>(p1, p2, p3);
            }

            public Triangle<Point3d> ToTriangle3d()
            {
                var tri = new Triangle<Point3f>(p1, p2, p3);
                return tri.To3d();
            }

            /// <summary>
            /// The stored normal is taken from tri.Normal as the generic triangle reports it,
            /// converted to float.
            /// </summary>
            public static Triangle FromTriangle3f(Triangle<Point3f> tri)
            {
                return new Triangle(Extensions.To3f(tri.Normal), tri.p1, tri.p2, tri.p3);
            }

            public static Triangle FromTriangle3d(Triangle<Point3d> tri)
            {
                return FromTriangle3f(tri.To3f());
            }

            /// <summary>
            /// Compares every component with its own Equals, so the same points in a different
            /// order, or a different normal, count as unequal.
            /// </summary>
            public bool Equals(Triangle obj)
            {
                return n.Equals(obj.n) && p1.Equals(obj.p1) && p2.Equals(obj.p2) && p3.Equals(obj.p3);
            }

            public override bool Equals(object obj)
            {
                return obj is Triangle && Equals((Triangle)obj);
            }

            /// <summary>
            /// Folds the hashes of p3, p2, p1 and then n into one value, in that fixed order, so
            /// that equal triangles hash equally.
            /// </summary>
            public override int GetHashCode()
            {
                int hash = 0;
                hash = combineHash(hash, p3.GetHashCode());
                hash = combineHash(hash, p2.GetHashCode());
                hash = combineHash(hash, p1.GetHashCode());
                hash = combineHash(hash, n.GetHashCode());
                return hash;
            }

            private static int combineHash(int hash, int value)
            {
                return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
            }
        }

        /// <summary>
        /// When useNormal is set, the generic triangle's normal is compared with the stored normal.
        /// A dot product below -0.01 means they point in opposite directions, and then p1 and p3
        /// are swapped to flip the winding. For example, a stored normal (0,0,1) against a computed
        /// (0,0,-1) gives -1, so the result is (p3,p2,p1). Near-perpendicular cases keep their
        /// original order.
        /// </summary>
        internal static Triangle<Point3f> toTriangle3f(bool useNormal, IProgressToken token, double step, Triangle tri)
        {
            token.Notify(step);
            var result = new Triangle<Point3f>(tri.p1, tri.p2, tri.p3);
            if (useNormal && Vector3f.Dot(Extensions.To3f(result.Normal), tri.n) < -0.01f)
            {
                return new Triangle<Point3f>(result.p3, result.p2, result.p1);
            }
            return result;
        }

        public static Progress<Soup<Triangle<Point3f>>> readTris3f(bool useNormal, string filename)
        {
            return new Progress<Soup<Triangle<Point3f>>>(FSharpFunc<IProgressToken, Soup<Triangle<Point3f>>>.FromConverter(token =>
            {
                // Loading takes 0.7 of this token's progress, and the per-triangle conversion
                // below takes the remaining 0.3. For example, with 1000 triangles each conversion
                // adds 0.0003.
                Triangle[] loaded = Progress.Run(token, 0.7, read(filename));
                double step = 0.3 / loaded.Length;
                Triangle<Point3f>[] tris = Array.ConvertAll(loaded, tri => toTriangle3f(useNormal, token, step, tri));
                return new Soup<Triangle<Point3f>>(tris);
            }));
        }

        public static Progress<Soup<Triangle<Point3d>>> readTris3d(bool useNormal, string filename)
        {
            return new Progress<Soup<Triangle<Point3d>>>(FSharpFunc<IProgressToken, Soup<Triangle<Point3d>>>.FromConverter(token =>
            {
                // The whole float read, including any winding correction, runs at full weight, and
                // the conversion to double then adds no progress of its own.
                Triangle<Point3f>[] tmp = Progress.Run(token, 1.0, readTris3f(useNormal, filename)).items.ToArray();
                Triangle<Point3d>[] list = Array.ConvertAll(tmp, x => x.To3d());
                return new Soup<Triangle<Point3d>>(new Immutarray<Triangle<Point3d>>(list));
            }));
        }

        /// <summary>
        /// The conversion happens eagerly, when this method is called, and not when the returned
        /// Progress is run.
        /// </summary>
        public static Progress<Unit> writeTris3f(string filename, Soup<Triangle<Point3f>> tris)
        {
            Triangle[] converted = Array.ConvertAll(tris.items.ToArray(), tri => Triangle.FromTriangle3f(tri));
            return write(filename, new Immutarray<Triangle>(converted));
        }

        public static Progress<Unit> writeTris3d(string filename, Soup<Triangle<Point3d>> tris)
        {
            // Double-precision triangles are narrowed to float before writing, so coordinates are
            // saved in single precision.
            Triangle[] converted = Array.ConvertAll(tris.items.ToArray(), x => Triangle.FromTriangle3f(x.To3f()));
            return write(filename, new Immutarray<Triangle>(converted));
        }
    }
}
