/*
 * Builds triangle meshes as linked halfedge shells, and turns shells back into meshes. Facet
 * corners are grouped into vertices by walking edge mates around each corner, and the halfedges
 * are then linked into next/prev/pair rings. Edges left without a pair are closed off by hole
 * faces, and the faces are split into connected shells. Each shell holds only a head halfedge,
 * from which its faces, vertices and edges are gathered on each call. Shell edits delegate to
 * Halfedge and then re-point the head at the returned vertex's halfedge or the returned edge,
 * while convertShellsToMesh numbers the vertices and fan-triangulates every non-hole face. The
 * nested classes are the function objects these pipelines pass to the FSharp.Core sequence, list
 * and array modules.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace MoNo.Geometries
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Shell
    {
        public static Halfedge<T> head<T>(Shell<T> shell)
        {
            return shell._head;
        }

        /// <summary>
        /// Faces, vertices and edges are not stored: each call gathers what is reachable from the
        /// head, so a shell is whatever is connected to that one halfedge.
        /// </summary>
        public static IEnumerable<HalfedgeFace<T>> faces<T>(Shell<T> shell)
        {
            return Halfedge.collectConnectingFaces<T>(shell._head);
        }

        public static IEnumerable<HalfedgeVertex<T>> vertices<T>(Shell<T> shell)
        {
            return Halfedge.collectConnectingVertices<T>(shell._head);
        }

        public static IEnumerable<Halfedge<T>> edges<T>(Shell<T> shell)
        {
            return Halfedge.collectConnectingEdges<T>(shell._head);
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static void setHead<T>(Shell<T> shell, Halfedge<T> head)
        {
            shell._head = head;
        }

        /// <summary>
        /// Runs the Halfedge test on every reachable edge and on its pair, then the HalfedgeVertex
        /// and HalfedgeFace tests on every vertex and face.
        /// </summary>
        public static void test<T>(Shell<T> shell)
        {
            SeqModule.Iterate<Halfedge<T>>(new TestEdge<T>(), edges<T>(shell));
            SeqModule.Iterate<HalfedgeVertex<T>>(new TestVertex<T>(), vertices<T>(shell));
            SeqModule.Iterate<HalfedgeFace<T>>(new TestFace<T>(), faces<T>(shell));
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static HalfedgeVertex<T> splitTriangleEdge<T>(Shell<T> shell, Halfedge<T> he, T vtxval)
        {
            HalfedgeVertex<T> vertex = Halfedge.splitTriangleEdge<T>(he, vtxval);
            // The head moves to the new vertex's head halfedge, so later queries start from an
            // edge attached to the split.
            shell._head = vertex._head;
            return vertex;
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static HalfedgeVertex<T> collapseTriangleEdge<T>(Shell<T> shell, Halfedge<T> he, T pos)
        {
            HalfedgeVertex<T> vertex = Halfedge.collapseTriangleEdge<T>(he);
            // The value the collapse left on the surviving vertex is overwritten with pos, so the
            // caller chooses where the merged vertex lands.
            vertex._value = pos;
            shell._head = vertex._head;
            return vertex;
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static Halfedge<T> swapTriangleEdge<T>(Shell<T> shell, Halfedge<T> he)
        {
            Halfedge<T> edge = Halfedge.swapTriangleEdge<T>(he);
            // The edge returned by the swap becomes the shell's head.
            shell._head = edge;
            return edge;
        }

        public static Tuple<Mesh<T>, HalfedgeVertex<T>[]> convertShellsToMesh<T>(IEnumerable<Shell<T>> shells) where T : IPoint3d
        {
            // Vertices are numbered by their position in the concatenation of every shell's vertex
            // walk. Because of this, points[i] and the returned allVertices[i] describe the same
            // vertex, and indexMap gives the inverse lookup. AddVertexIndex uses Dictionary.Add,
            // so a vertex collected twice, for example when the same shell is passed twice, throws
            // ArgumentException.
            HalfedgeVertex<T>[] allVertices = SeqModule.ToArray<HalfedgeVertex<T>>(SeqModule.Collect<Shell<T>, IEnumerable<HalfedgeVertex<T>>, HalfedgeVertex<T>>(new CollectShellVertices<T>(), shells));
            T[] points = new T[allVertices.Length];
            for (int i = 0; i < allVertices.Length; i++)
            {
                points[i] = allVertices[i]._value;
            }
            Dictionary<HalfedgeVertex<T>, int> indexMap = new Dictionary<HalfedgeVertex<T>, int>();
            SeqModule.IterateIndexed<HalfedgeVertex<T>>(new AddVertexIndex<T>(indexMap), allVertices);
            // Faces of all shells are gathered and hole faces are dropped. Each remaining face
            // becomes the vertex indices around it, and each index loop is fan-triangulated. A
            // face vertex missing from indexMap makes VertexIndexOf throw KeyNotFoundException.
            Facet[] facets = SeqModule.ToArray<Facet>(
                SeqModule.Collect<int[], FSharpList<Facet>, Facet>(new TriangulateLoop(),
                    SeqModule.Map<HalfedgeFace<T>, int[]>(new FaceLoopIndices<T>(indexMap),
                        SeqModule.Filter<HalfedgeFace<T>>(new IsNotHole<T>(),
                            SeqModule.Collect<Shell<T>, IEnumerable<HalfedgeFace<T>>, HalfedgeFace<T>>(new CollectShellFaces<T>(), shells)))));
            // The vertex array is returned with the mesh so callers can map mesh point indices
            // back to halfedge vertices.
            return new Tuple<Mesh<T>, HalfedgeVertex<T>[]>(new Mesh<T>(points, facets), allVertices);
        }

        internal static Halfedge<T> createHoleEdge<T>(HashSet<Halfedge<T>> openEdges, HalfedgeFace<T> hole, Halfedge<T> he)
        {
            // Removing he here is what drains openEdges, the loop condition in fromHalfedges.
            openEdges.Remove(he);
            // The new halfedge starts at the vertex that he ends on, so it runs the opposite way
            // along the same edge and belongs to the hole face.
            Halfedge<T> pair = new Halfedge<T>(he._next.vertex, hole);
            he._pair = pair;
            pair._pair = he;
            return pair;
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpList<Shell<T>> fromHalfedges<T>(FSharpFunc<FacetEdge, FacetEdge> getMate, Halfedge<T>[] halfedges)
        {
            // Halfedge i is corner i % 3 of facet i / 3. This pass links each one to its facet
            // neighbours and, where getMate finds one, to its mate.
            ArrayModule.IterateIndexed<Halfedge<T>>(new LinkHalfedge<T>(getMate, halfedges), halfedges);
            // Edges whose pair is still null lie on a boundary; holding them in a HashSet lets
            // createHoleEdge remove them as each loop is closed.
            HashSet<Halfedge<T>> openEdges = new HashSet<Halfedge<T>>(SeqModule.Filter<Halfedge<T>>(new IsOpenEdge<T>(), halfedges));
            while (openEdges.Count != 0)
            {
                // Each iteration closes one boundary loop. It starts from an arbitrary remaining
                // open edge, walks the loop, gives every edge on it a paired hole halfedge, and
                // links those pairs into a ring on one new hole face.
                HalfedgeFace<T> hole = new HalfedgeFace<T>(true);
                FSharpList<Halfedge<T>> openLoop = Halfedge.aroundOpenLoop<T>(SeqModule.Head<Halfedge<T>>(openEdges));
                Halfedge<T>[] openArray = SeqModule.ToArray<Halfedge<T>>(openLoop);
                Halfedge<T>[] loop = new Halfedge<T>[openArray.Length];
                for (int i = 0; i < openArray.Length; i++)
                {
                    loop[i] = createHoleEdge<T>(openEdges, hole, openArray[i]);
                }
                // LinkLoop makes loop[i + 1] precede loop[i], so the hole ring runs backward
                // relative to the open loop, matching each pair's reversed direction. For three
                // edges: loop[1].next = loop[0], loop[2].next = loop[1] and loop[0].next =
                // loop[2].
                SeqModule.IterateIndexed<Halfedge<T>>(new LinkLoop<T>(loop), loop);
                hole._head = loop[0];
            }
            // Faces are taken from the original halfedges only, so the hole faces created above
            // are not in this set.
            HashSet<HalfedgeFace<T>> allFaces = new HashSet<HalfedgeFace<T>>(SeqModule.Map<Halfedge<T>, HalfedgeFace<T>>(new FaceOfHalfedge<T>(), halfedges));
            // ToList forces the lazy splitIntoShells, which empties allFaces as it goes.
            return SeqModule.ToList<Shell<T>>(splitIntoShells<T>(allFaces));
        }

        /// <summary>
        /// Consumes the given set. Each shell is anchored on the head of an arbitrary remaining
        /// face, and every face reachable from it is removed before the shell is yielded, so the
        /// next iteration starts in another component. Faces only leave the set as far as a caller
        /// enumerates, and reachable faces not in the set, such as hole faces, are ignored by
        /// HashSet.Remove.
        /// </summary>
        internal static IEnumerable<Shell<T>> splitIntoShells<T>(HashSet<HalfedgeFace<T>> faces)
        {
            while (faces.Count != 0)
            {
                Halfedge<T> headEdge = Enumerable.First<HalfedgeFace<T>>(faces)._head;
                Shell<T> product = new Shell<T>(headEdge);
                SeqModule.Iterate<HalfedgeFace<T>>(new RemoveFace<T>(faces), Halfedge.collectConnectingFaces<T>(product._head));
                yield return product;
            }
        }

        /// <summary>
        /// Fan triangulation from loop[0]: [4, 7, 9, 2] gives (4, 7, 9) and (4, 9, 2). A loop of n
        /// indices yields n - 2 facets, and none when n is below 3.
        /// </summary>
        internal static IEnumerable<Facet> triangulateLoop(int[] loop)
        {
            for (int i = 2; i < loop.Length; i++)
            {
                yield return new Facet(loop[0], loop[i - 1], loop[i]);
            }
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static IEnumerable<FacetEdge> aroundVertex(FSharpFunc<FacetEdge, FacetEdge> getMate, FacetEdge head)
        {
            // FacetEdge(-1) is what getMate returns for an edge with no mate, and it ends either
            // walk.
            FacetEdge none = new FacetEdge(-1);
            // The forward walk steps through mates until it comes back to head, which closes the
            // fan of an interior corner, or until it reaches an edge without a mate.
            yield return head;
            FacetEdge fe = getMate.Invoke(head);
            while (!fe.Equals(none, LanguagePrimitives.GenericEqualityComparer) && !fe.Next.Equals(head, LanguagePrimitives.GenericEqualityComparer))
            {
                yield return fe.Next;
                fe = getMate.Invoke(fe.Next);
            }
            // Only when the forward walk stopped at a boundary is the other side walked, starting
            // from the mate of head.Prev. The result is head, then the forward edges, then the
            // backward ones. Forward steps yield the mate's Next, while backward steps yield the
            // mate itself. ConvertFacets gives every edge in this sequence the same vertex.
            if (fe.Equals(none, LanguagePrimitives.GenericEqualityComparer))
            {
                fe = getMate.Invoke(head.Prev);
                while (!fe.Equals(none, LanguagePrimitives.GenericEqualityComparer))
                {
                    yield return fe;
                    fe = getMate.Invoke(fe.Prev);
                }
            }
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static Progress<Shell.ConversionResult<T>> fromFacets<T>(FSharpFunc<int, HalfedgeVertex<T>> createVertex, FSharpFunc<FacetEdge, FacetEdge> getMate, Immutarray<Facet> facets)
        {
            // The returned Progress wraps ConvertFacets, which performs the conversion when it is
            // handed an IProgressToken.
            return new Progress<Shell.ConversionResult<T>>(new ConvertFacets<T>(createVertex, getMate, facets));
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static Progress<Shell.ConversionResult<T>> fromMeshBy<T>(FSharpFunc<FacetEdge, FacetEdge> getMate, Mesh<T> mesh) where T : IPoint3d
        {
            // Each corner fan gets a new HalfedgeVertex holding the mesh vertex at that facet
            // vertex index.
            return fromFacets<T>(new CreateVertexFromMesh<T>(mesh), getMate, mesh.facets);
        }

        public static Progress<Shell.ConversionResult<T>> fromMesh<T>(Mesh<T> mesh) where T : IPoint3d
        {
            // The mate function is derived from the facet list alone.
            return fromMeshBy<T>(Facets.generateGetFacetEdgeMateFunc(mesh.facets), mesh);
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ConversionResult<T>
        {
            /// <summary>
            /// As filled by ConvertFacets, source keeps the mate function and facets the shells
            /// were built from. Faces holds one face per facet in facet order, with no hole faces.
            /// VertexMap maps a created vertex back to its facet vertex index.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Tuple<FSharpFunc<FacetEdge, FacetEdge>, Immutarray<Facet>> source;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<Shell<T>> results;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal HalfedgeFace<T>[] faces;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpFunc<HalfedgeVertex<T>, FSharpOption<int>> vertexMap;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Tuple<FSharpFunc<FacetEdge, FacetEdge>, Immutarray<Facet>> Source
            {
                get
                {
                    return this.source;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpList<Shell<T>> Results
            {
                get
                {
                    return this.results;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public HalfedgeFace<T>[] Faces
            {
                get
                {
                    return this.faces;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public FSharpFunc<HalfedgeVertex<T>, FSharpOption<int>> VertexMap
            {
                get
                {
                    return this.vertexMap;
                }
            }
            public ConversionResult(Tuple<FSharpFunc<FacetEdge, FacetEdge>, Immutarray<Facet>> source, FSharpList<Shell<T>> results, HalfedgeFace<T>[] faces, FSharpFunc<HalfedgeVertex<T>, FSharpOption<int>> vertexMap)
            {
                this.source = source;
                this.results = results;
                this.faces = faces;
                this.vertexMap = vertexMap;
            }
        }
        [Serializable]
        internal class TestEdge<T> : FSharpFunc<Halfedge<T>, Unit>
        {
            internal TestEdge()
            {
            }
            public override Unit Invoke(Halfedge<T> he)
            {
                Halfedge.test<T>(he);
                Halfedge.test<T>(he._pair);
                return null;
            }
        }
        [Serializable]
        internal class TestVertex<T> : FSharpFunc<HalfedgeVertex<T>, Unit>
        {
            internal TestVertex()
            {
            }
            public override Unit Invoke(HalfedgeVertex<T> vertex)
            {
                HalfedgeVertex.test<T>(vertex);
                return null;
            }
        }
        [Serializable]
        internal class TestFace<T> : FSharpFunc<HalfedgeFace<T>, Unit>
        {
            internal TestFace()
            {
            }
            public override Unit Invoke(HalfedgeFace<T> face)
            {
                HalfedgeFace.test<T>(face);
                return null;
            }
        }
        [Serializable]
        internal class CollectShellVertices<T> : FSharpFunc<Shell<T>, IEnumerable<HalfedgeVertex<T>>> where T : IPoint3d
        {
            internal CollectShellVertices()
            {
            }
            public override IEnumerable<HalfedgeVertex<T>> Invoke(Shell<T> hm)
            {
                return Halfedge.collectConnectingVertices<T>(hm._head);
            }
        }
        [Serializable]
        internal class AddVertexIndex<T> : OptimizedClosures.FSharpFunc<int, HalfedgeVertex<T>, Unit> where T : IPoint3d
        {
            public Dictionary<HalfedgeVertex<T>, int> dic;
            internal AddVertexIndex(Dictionary<HalfedgeVertex<T>, int> dic)
            {
                this.dic = dic;
            }
            public override Unit Invoke(int i, HalfedgeVertex<T> vtx)
            {
                // Dictionary.Add throws on a vertex that is already numbered, which keeps each
                // vertex at a single index.
                dic.Add(vtx, i);
                return null;
            }
        }
        [Serializable]
        internal class TriangulateLoop : FSharpFunc<int[], FSharpList<Facet>>
        {
            internal TriangulateLoop()
            {
            }
            public override FSharpList<Facet> Invoke(int[] loop)
            {
                // The per-loop lists are flattened by SeqModule.Collect into the mesh's facet
                // array.
                return SeqModule.ToList<Facet>(Shell.triangulateLoop(loop));
            }
        }
        [Serializable]
        internal class VertexIndexOf<T> : FSharpFunc<Halfedge<T>, int> where T : IPoint3d
        {
            public Dictionary<HalfedgeVertex<T>, int> pointsMap;
            internal VertexIndexOf(Dictionary<HalfedgeVertex<T>, int> pointsMap)
            {
                this.pointsMap = pointsMap;
            }
            public override int Invoke(Halfedge<T> he)
            {
                // Throws KeyNotFoundException for a vertex that convertShellsToMesh did not
                // number.
                return this.pointsMap[he.vertex];
            }
        }
        [Serializable]
        internal class FaceLoopIndices<T> : FSharpFunc<HalfedgeFace<T>, int[]> where T : IPoint3d
        {
            public Dictionary<HalfedgeVertex<T>, int> pointsMap;
            internal FaceLoopIndices(Dictionary<HalfedgeVertex<T>, int> pointsMap)
            {
                this.pointsMap = pointsMap;
            }
            public override int[] Invoke(HalfedgeFace<T> face)
            {
                // The order of halfedges around the face becomes the index order, so each
                // triangle's winding follows the face's halfedge direction.
                FSharpList<Halfedge<T>> source = Halfedge.aroundFace<T>(face._head);
                return SeqModule.ToArray<int>(SeqModule.Map<Halfedge<T>, int>(new Shell.VertexIndexOf<T>(this.pointsMap), source));
            }
        }
        [Serializable]
        internal class IsNotHole<T> : FSharpFunc<HalfedgeFace<T>, bool> where T : IPoint3d
        {
            internal IsNotHole()
            {
            }
            public override bool Invoke(HalfedgeFace<T> face)
            {
                return !face.isHole;
            }
        }
        [Serializable]
        internal class CollectShellFaces<T> : FSharpFunc<Shell<T>, IEnumerable<HalfedgeFace<T>>> where T : IPoint3d
        {
            internal CollectShellFaces()
            {
            }
            public override IEnumerable<HalfedgeFace<T>> Invoke(Shell<T> shell)
            {
                return Halfedge.collectConnectingFaces<T>(shell._head);
            }
        }
        [Serializable]
        internal class LinkHalfedge<T> : OptimizedClosures.FSharpFunc<int, Halfedge<T>, Unit>
        {
            public FSharpFunc<FacetEdge, FacetEdge> getMate;
            public Halfedge<T>[] halfedges;
            internal LinkHalfedge(FSharpFunc<FacetEdge, FacetEdge> getMate, Halfedge<T>[] halfedges)
            {
                this.getMate = getMate;
                this.halfedges = halfedges;
            }
            public override Unit Invoke(int i, Halfedge<T> he)
            {
                // A FacetEdge's data decodes as facet data >> 2 and corner data & 3, so 3 * facet
                // + corner is its slot. For example, halfedge 7 is facet 2, corner 1, and its next
                // and prev are read from facet 2's block, which starts at slot 6.
                FacetEdge faceEdge = new FacetEdge(i / 3, i % 3);
                FacetEdge facetEdge = this.getMate.Invoke(faceEdge);
                he._next = this.halfedges[3 * (faceEdge.data >> 2) + (faceEdge.Next.data & 3)];
                he._prev = this.halfedges[3 * (faceEdge.data >> 2) + (faceEdge.Prev.data & 3)];
                // An edge without a mate keeps a null pair and is later collected as open.
                if (!facetEdge.Equals(new FacetEdge(-1), LanguagePrimitives.GenericEqualityComparer))
                {
                    he._pair = this.halfedges[3 * (facetEdge.data >> 2) + (facetEdge.data & 3)];
                }
                // Every halfedge overwrites the head of its vertex and face, so each vertex and
                // face ends up pointing at the last halfedge in array order that uses it.
                he.vertex._head = he;
                he.face._head = he;
                return null;
            }
        }
        [Serializable]
        internal class IsOpenEdge<T> : FSharpFunc<Halfedge<T>, bool>
        {
            internal IsOpenEdge()
            {
            }
            public override bool Invoke(Halfedge<T> he)
            {
                // A null pair means no mate was found for this edge during linking.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Halfedge<T>>(he._pair, null);
            }
        }
        [Serializable]
        internal class LinkLoop<T> : OptimizedClosures.FSharpFunc<int, Halfedge<T>, Unit>
        {
            public Halfedge<T>[] loop;
            internal LinkLoop(Halfedge<T>[] loop)
            {
                this.loop = loop;
            }
            public override Unit Invoke(int i, Halfedge<T> he)
            {
                // The modulo wraps for the last index, making loop[0] precede the last edge and
                // closing the ring.
                Halfedge<T> prev = this.loop[(i + 1) % this.loop.Length];
                prev._next = he;
                he._prev = prev;
                return null;
            }
        }
        [Serializable]
        internal class FaceOfHalfedge<T> : FSharpFunc<Halfedge<T>, HalfedgeFace<T>>
        {
            internal FaceOfHalfedge()
            {
            }
            public override HalfedgeFace<T> Invoke(Halfedge<T> he)
            {
                return he.face;
            }
        }
        [Serializable]
        internal class RemoveFace<T> : FSharpFunc<HalfedgeFace<T>, Unit>
        {
            public HashSet<HalfedgeFace<T>> faces;
            internal RemoveFace(HashSet<HalfedgeFace<T>> faces)
            {
                this.faces = faces;
            }
            public override Unit Invoke(HalfedgeFace<T> x)
            {
                // Faces not in the set, such as hole faces reached by the walk, leave it
                // unchanged.
                this.faces.Remove(x);
                return null;
            }
        }
        [Serializable]
        internal class RemoveFacetEdge : OptimizedClosures.FSharpFunc<FSharpSet<FacetEdge>, FacetEdge, FSharpSet<FacetEdge>>
        {
            internal RemoveFacetEdge()
            {
            }
            public override FSharpSet<FacetEdge> Invoke(FSharpSet<FacetEdge> set, FacetEdge fe)
            {
                // F# sets are immutable, so this returns a new set and suits the fold in
                // ConvertFacets.
                return set.Remove(fe);
            }
        }
        [Serializable]
        internal class CreateHalfedge<T> : FSharpFunc<FacetEdge, Unit>
        {
            public HalfedgeFace<T>[] faces;
            public Halfedge<T>[] halfedges;
            public HalfedgeVertex<T> vtx;
            internal CreateHalfedge(HalfedgeFace<T>[] faces, Halfedge<T>[] halfedges, HalfedgeVertex<T> vtx)
            {
                this.faces = faces;
                this.halfedges = halfedges;
                this.vtx = vtx;
            }
            public override Unit Invoke(FacetEdge fe)
            {
                // Every edge of one corner fan gets the same vertex, together with the face of its
                // facet, in slot 3 * facet + corner.
                this.halfedges[3 * (fe.data >> 2) + (fe.data & 3)] = new Halfedge<T>(this.vtx, this.faces[fe.data >> 2]);
                return null;
            }
        }
        [Serializable]
        internal partial class VertexIndexLookup<T> : FSharpFunc<HalfedgeVertex<T>, FSharpOption<int>>
        {
            /// <summary>
            /// Keys are the vertices ConvertFacets created, and values are their facet vertex
            /// indices; several keys can share one index.
            /// </summary>
            public Dictionary<HalfedgeVertex<T>, int> vertexMap;
            internal VertexIndexLookup(Dictionary<HalfedgeVertex<T>, int> vertexMap)
            {
                this.vertexMap = vertexMap;
            }
            public override FSharpOption<int> Invoke(HalfedgeVertex<T> vertex)
            {
                // None for a vertex that no facet corner created, such as one added by a split.
                int index;
                return this.vertexMap.TryGetValue(vertex, out index) ? FSharpOption<int>.Some(index) : null;
            }
        }
        [Serializable]
        internal class ConvertFacets<T> : FSharpFunc<IProgressToken, Shell.ConversionResult<T>>
        {
            public FSharpFunc<int, HalfedgeVertex<T>> createVertex;
            public FSharpFunc<FacetEdge, FacetEdge> getMate;
            public Immutarray<Facet> facets;
            internal ConvertFacets(FSharpFunc<int, HalfedgeVertex<T>> createVertex, FSharpFunc<FacetEdge, FacetEdge> getMate, Immutarray<Facet> facets)
            {
                this.createVertex = createVertex;
                this.getMate = getMate;
                this.facets = facets;
            }
            public override Shell.ConversionResult<T> Invoke(IProgressToken token)
            {
                // One face per facet, in facet order, so a face's index equals its facet's index.
                HalfedgeFace<T>[] faces = new HalfedgeFace<T>[this.facets.Length];
                for (int i = 0; i < faces.Length; i++)
                {
                    faces[i] = new HalfedgeFace<T>();
                }
                // Slots start null and are filled by CreateHalfedge as each corner walk covers
                // them.
                Halfedge<T>[] halfedges = ArrayModule.ZeroCreate<Halfedge<T>>(3 * this.facets.Length);
                Dictionary<HalfedgeVertex<T>, int> dictionary = new Dictionary<HalfedgeVertex<T>, int>();
                // The set holds every facet edge that has not yet been given a vertex; each walk
                // removes its edges, which is what moves the loop forward.
                FSharpSet<FacetEdge> set = new FSharpSet<FacetEdge>(Facets.collectFacetEdges(this.facets.Length));
                // Progress is reported as a share of all edges. If the set holds 12 edges, step is
                // 1/12, and a walk of 3 edges notifies 0.25. With no facets the division gives
                // infinity, but the loop never runs.
                double step = 1.0 / (double)SetModule.Count<FacetEdge>(set);
                while (!set.IsEmpty)
                {
                    // The head of an F# set is its smallest element, so walks start in ascending
                    // FacetEdge order.
                    FacetEdge fe = SeqModule.Head<FacetEdge>(set);
                    FSharpList<FacetEdge> aroundList = SeqModule.ToList<FacetEdge>(Shell.aroundVertex(this.getMate, fe));
                    // The vertex index is read from the walk's first edge and applied to all of
                    // its edges.
                    int vertex = FacetEdgeModule.getVertex(this.facets, aroundList.Head);
                    // A mesh vertex whose corners are not all joined by mates is reached by more
                    // than one walk. It then gets more than one HalfedgeVertex, each mapped to the
                    // same index.
                    HalfedgeVertex<T> halfedgeVertex = this.createVertex.Invoke(vertex);
                    // Add throws if createVertex returns an object it has already returned.
                    dictionary.Add(halfedgeVertex, vertex);
                    set = ListModule.Fold<FacetEdge, FSharpSet<FacetEdge>>(new Shell.RemoveFacetEdge(), set, aroundList);
                    ListModule.Iterate<FacetEdge>(new Shell.CreateHalfedge<T>(faces, halfedges, halfedgeVertex), aroundList);
                    token.Notify((double)aroundList.Length * step);
                }
                // Linking, hole closing and splitting into shells happen in fromHalfedges, after
                // every halfedge slot is filled.
                return new Shell.ConversionResult<T>(new Tuple<FSharpFunc<FacetEdge, FacetEdge>, Immutarray<Facet>>(this.getMate, this.facets), Shell.fromHalfedges<T>(this.getMate, halfedges), faces, new Shell.VertexIndexLookup<T>(dictionary));
            }
        }
        [Serializable]
        internal class CreateVertexFromMesh<T> : FSharpFunc<int, HalfedgeVertex<T>> where T : IPoint3d
        {
            public Mesh<T> mesh;
            internal CreateVertexFromMesh(Mesh<T> mesh)
            {
                this.mesh = mesh;
            }
            public override HalfedgeVertex<T> Invoke(int vid)
            {
                // Each call creates a new vertex object, even for a vid seen before.
                return new HalfedgeVertex<T>(this.mesh.vertices[vid]);
            }
        }
    }
}
