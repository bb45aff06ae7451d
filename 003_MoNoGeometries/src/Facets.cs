/*
 * Works on meshes whose facets each hold three vertex ids. Each side of a facet is a half edge,
 * and its data keeps the facet index above the low two bits and the side slot (0 to 2) in them.
 * generateGetFacetEdgeMateFunc pairs opposite half edges in a lookup array, and
 * generateEdgePairing turns that into the option-returning tryGetPair that aroundVertexToRight,
 * collectBoundaryLoopEdges and collectConnectingFacets take. extractBoundaryLoops chains the
 * unpaired half edges from vertex to vertex through a dictionary it empties as it goes.
 * reconstructFacets renumbers vertex ids, and the nested FSharpFunc classes are the closures
 * handed to the F# Seq, Map and Array modules.
 */
namespace MoNo.Geometries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Facets
    {
        /// <summary>
        /// Flattens each facet into its three ids and drops repeats lazily; Seq.distinct keeps
        /// first-appearance order, so facets (5,9,2),(9,5,7) give 5,9,2,7.
        /// </summary>
        public static IEnumerable<int> collectVertices(IEnumerable<Facet> facets)
        {
            return SeqModule.Distinct<int>(SeqModule.Collect<Facet, int[], int>(new FacetVertexMapper(), facets));
        }

        /// <summary>
        /// Yields 3 * facetCount half edges, slots 0, 1 and 2 of each facet in facet order; a count
        /// of zero or less yields nothing.
        /// </summary>
        public static IEnumerable<FacetEdge> collectFacetEdges(int facetCount)
        {
            for (int facetIndex = 0; facetIndex < facetCount; facetIndex++)
            {
                for (int edgeSlot = 0; edgeSlot <= 2; edgeSlot++)
                {
                    yield return new FacetEdge(facetIndex, edgeSlot);
                }
            }
        }

        /// <summary>
        /// Indexing the F# map throws KeyNotFoundException for an id it lacks; reconstructFacets
        /// builds the map from the same facets, so every id it passes is present.
        /// </summary>
        internal static Facet MapFacetVertices(FSharpMap<int, int> vtxmap, Facet f)
        {
            return new Facet(vtxmap[f.vtx1], vtxmap[f.vtx2], vtxmap[f.vtx3]);
        }

        /// <summary>
        /// Renumbers vertex ids to 0..k-1 in first-appearance order and returns the rewritten
        /// facets with verts, where verts[newId] = oldId. Example: (5,9,2),(9,5,7) gives verts
        /// 5,9,2,7 and facets (0,1,2),(1,0,3).
        /// </summary>
        public static Tuple<Facet[], int[]> reconstructFacets(Immutarray<Facet> facets)
        {
            var verts = SeqModule.ToArray<int>(collectVertices(facets));

            // IndexedVertexPairFunc turns (position, id) into (id, position), so the map runs from
            // old id to new id.
            var vtxmap =
                MapModule.OfSeq<int, int>(SeqModule.MapIndexed<int, Tuple<int, int>>(new IndexedVertexPairFunc(), (IEnumerable<int>) verts));

            Facet[] array = facets.__RAW_ARRAY__;
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            int length = array.Length;
            var array2 = new Facet[length];
            int i;
            int num = 0;
            i = length - 1;

            // With an empty array i is -1, the loop is skipped and an empty facet array is
            // returned.
            if (i >= num)
            {
                do
                {
                    array2[num] = MapFacetVertices(vtxmap, array[num]);
                    num++;
                } while (num != i + 1);
            }

            return new Tuple<Facet[], int[]>(array2, verts);
        }

        /// <summary>
        /// Gives each half edge its mate, the half edge of another facet that runs the same side
        /// the other way; a side with no such half edge gets FacetEdge(-1).
        /// </summary>
        public static FSharpFunc<FacetEdge, FacetEdge> generateGetFacetEdgeMateFunc(Immutarray<Facet> facets)
        {
            // Keyed by (start, end) vertex; a side that stands twice in the same direction keeps
            // the last half edge.
            var sides = new Dictionary<Tuple<int, int>, FacetEdge>();
            // A half edge replaced here by a later one with the same key never reaches the loop
            // below, so its entry stays FacetEdge(-1).
            foreach (FacetEdge fe in collectFacetEdges(facets.Length))
            {
                sides[Tuple.Create(FacetEdgeModule.getVertex(facets, fe), FacetEdgeModule.getVertex(facets, fe.Next))] = fe;
            }
            // Sized at four entries per facet because it is indexed by fe.data, whose low two bits
            // are the slot; slot 3 is never written. FacetEdge(-1) is the no-mate marker.
            var connectivity = ArrayModule.Create(4 * facets.Length, new FacetEdge(-1));
            foreach (KeyValuePair<Tuple<int, int>, FacetEdge> side in sides)
            {
                FacetEdge mate;
                // Looks up the same side reversed. When both (a,b) and (b,a) exist, each is filled
                // on its own turn, so the pairing is symmetric.
                if (sides.TryGetValue(Tuple.Create(side.Key.Item2, side.Key.Item1), out mate))
                {
                    connectivity[side.Value.data] = mate;
                }
            }
            return new EdgeConnectivityLookup(connectivity);
        }

        /// <summary>
        /// Wraps the mate lookup as an option, with FacetEdge(-1) becoming None; this is the
        /// tryGetPair the walking functions expect.
        /// </summary>
        public static FSharpFunc<FacetEdge, FSharpOption<FacetEdge>> generateEdgePairing(Immutarray<Facet> facets)
        {
            var getMate = generateGetFacetEdgeMateFunc(facets);
            return new EdgePairingFunc(getMate);
        }

        /// <summary>
        /// Yields head, then repeatedly moves to the mate's Next. It stops when that step would
        /// return to head, or right after yielding a half edge whose tryGetPair is None, so the
        /// last element can be unpaired.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static IEnumerable<FacetEdge> aroundVertexToRight(FSharpFunc<FacetEdge, FSharpOption<FacetEdge>> tryGetPair, FacetEdge head)
        {
            var edges = SeqModule.Unfold<FSharpOption<FacetEdge>, FacetEdge>(new BoundaryLoopStep(tryGetPair, head),
                tryGetPair.Invoke(head));
            var collection = FSharpList<FacetEdge>.Cons(head, FSharpList<FacetEdge>.Empty);
            return SeqModule.Append<FacetEdge>((IEnumerable<FacetEdge>) collection, edges);
        }

        /// <summary>
        /// From fe, keeps stepping to the mate of fe.Next while one exists and returns the first
        /// fe.Next that has none. The loop has no other exit, so it ends only when such a half edge
        /// is reached.
        /// </summary>
        internal static FacetEdge FollowPairChain(FSharpFunc<FacetEdge, FSharpOption<FacetEdge>> tryGetPair, FacetEdge fe)
        {
            while (true)
            {
                FSharpOption<FacetEdge> optionArg = tryGetPair.Invoke(fe.Next);
                if (optionArg == null)
                {
                    break;
                }
                FSharpOption<FacetEdge> optionArg2 = optionArg;
                fe = optionArg2.Value;
            }
            return fe.Next;
        }

        /// <summary>
        /// Expects head to be unpaired. It lists head, then each result of FollowPairChain in turn
        /// until the chain comes back to head. ToList runs the whole walk at call time.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpList<FacetEdge> collectBoundaryLoopEdges(FSharpFunc<FacetEdge, FSharpOption<FacetEdge>> tryGetPair, FacetEdge head)
        {
            return FSharpList<FacetEdge>.Cons(head, SeqModule.ToList<FacetEdge>(SeqModule.Unfold<FacetEdge, FacetEdge>(new BoundaryLoopPairing(tryGetPair, head), FollowPairChain(tryGetPair, head))));
        }

        // Collects the ids of all facets connected to the given facet, walking paired edges with a stack and stopping at the boundary.
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static IEnumerable<int> collectConnectingFacets(FSharpFunc<FacetEdge, FSharpOption<FacetEdge>> tryGetPair, int fid)
        {
            // Holds the facet ids already yielded. HashSet.Add returns false for a repeat, so each
            // connected facet is yielded once.
            var footmarks = new HashSet<int>();
            var stack = new Stack<FacetEdge>();
            footmarks.Add(fid);
            yield return fid;

            // Seeds all three sides of the start facet; each popped side is replaced by its mate.
            stack.Push(new FacetEdge(fid, 0));
            stack.Push(new FacetEdge(fid, 1));
            stack.Push(new FacetEdge(fid, 2));

            while (stack.Count != 0)
            {
                FSharpOption<FacetEdge> matchValue = tryGetPair.Invoke(stack.Pop());
                if (matchValue != null)
                {
                    FacetEdge fe = matchValue.Value;
                    // The mate's facet id is its data without the slot bits.
                    if (footmarks.Add(fe.data >> 2))
                    {
                        yield return fe.data >> 2;
                        // The mate is the side shared with the facet just left, so only its Next
                        // and Prev, the new facet's other two sides, still need walking.
                        stack.Push(fe.Next);
                        stack.Push(fe.Prev);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the dictionary of unmatched half edges eagerly, then returns the loops lazily.
        /// </summary>
        public static IEnumerable<FacetEdge[]> extractBoundaryLoops(Immutarray<Facet> facets)
        {
            Dictionary<int, FacetEdge> boundaries;
            var getMate = generateGetFacetEdgeMateFunc(facets);
            // Keyed by the vertex at each half edge's own slot. ToDictionary throws
            // ArgumentException if two unmatched half edges share that vertex.
            boundaries = Enumerable.ToDictionary<FacetEdge, int>(
                SeqModule.Filter<FacetEdge>(new IsUnmatchedEdge(getMate), collectFacetEdges(facets.Length)),
                new Func<FacetEdge, int>(new EdgeVertexSelector(facets).Invoke));
            return BoundaryLoopSequence(facets, boundaries);
        }

        /// <summary>
        /// Shares boundaries with BoundaryVertexStep, which removes each half edge it emits, so
        /// every pass shrinks the dictionary and the while ends. A second enumeration finds it
        /// already emptied. Example: unmatched a 1→2, b 2→3, c 3→1 starting at 1 give one loop
        /// [a,b,c].
        /// </summary>
        private static IEnumerable<FacetEdge[]> BoundaryLoopSequence(Immutarray<Facet> facets, Dictionary<int, FacetEdge> boundaries)
        {
            while (boundaries.Count != 0)
            {
                var step = new BoundaryVertexStep(facets, boundaries);
                Dictionary<int, FacetEdge>.KeyCollection keys = boundaries.Keys;
                // Starts from whichever key the collection yields first; ToArray runs the unfold
                // to completion before the loop is yielded.
                yield return SeqModule.ToArray<FacetEdge>(SeqModule.Unfold<int, FacetEdge>(step,
                    SeqModule.Head<int>(keys)));
            }
        }

        [Serializable]
        internal class FacetVertexMapper : FSharpFunc<Facet, int[]>
        {
            internal FacetVertexMapper()
            {}

            /// <summary>
            /// Used by Seq.collect in collectVertices to spread a facet into its three ids.
            /// </summary>
            public override int[] Invoke(Facet f)
            {
                int vtx = f.vtx1;
                int vtx2 = f.vtx2;
                int vtx3 = f.vtx3;
                return new[] {vtx, vtx2, vtx3};
            }
        }

        [Serializable]
        internal class IndexedVertexPairFunc : OptimizedClosures.FSharpFunc<int, int, Tuple<int, int>>
        {
            internal IndexedVertexPairFunc()
            {}

            public override Tuple<int, int> Invoke(int i, int vtx)
            {
                return new Tuple<int, int>(vtx, i);
            }
        }

        [Serializable]
        internal class EdgeConnectivityLookup : FSharpFunc<FacetEdge, FacetEdge>
        {
            public FacetEdge[] connectivity;

            internal EdgeConnectivityLookup(FacetEdge[] connectivity)
            {
                this.connectivity = connectivity;
            }

            /// <summary>
            /// Returns the stored mate, or FacetEdge(-1) for a side left unmatched.
            /// </summary>
            public override FacetEdge Invoke(FacetEdge fe)
            {
                return connectivity[fe.data];
            }
        }

        [Serializable]
        internal class EdgePairingFunc : FSharpFunc<FacetEdge, FSharpOption<FacetEdge>>
        {
            public FSharpFunc<FacetEdge, FacetEdge> getMate2;

            internal EdgePairingFunc(FSharpFunc<FacetEdge, FacetEdge> getMate2)
            {
                this.getMate2 = getMate2;
            }

            /// <summary>
            /// Looks the mate up a second time for the Some branch; both calls read the same array
            /// entry.
            /// </summary>
            public override FSharpOption<FacetEdge> Invoke(FacetEdge fe)
            {
                FacetEdge a = getMate2.Invoke(fe);
                var b = new FacetEdge(-1);
                if (a.Equals(b, LanguagePrimitives.GenericEqualityComparer))
                {
                    return null;
                }
                return FSharpOption<FacetEdge>.Some(getMate2.Invoke(fe));
            }
        }

        [Serializable]
        internal class BoundaryLoopStep : FSharpFunc<FSharpOption<FacetEdge>, FSharpOption<Tuple<FacetEdge, FSharpOption<FacetEdge>>>>
        {
            public FSharpFunc<FacetEdge, FSharpOption<FacetEdge>> tryGetPair;
            public FacetEdge head;

            internal BoundaryLoopStep(FSharpFunc<FacetEdge, FSharpOption<FacetEdge>> tryGetPair, FacetEdge head)
            {
                this.tryGetPair = tryGetPair;
                this.head = head;
            }

            /// <summary>
            /// The state is the mate found for the last yielded half edge. Its Next is yielded
            /// next, carrying that edge's own pair lookup as the new state; None or a return to
            /// head ends the sequence.
            /// </summary>
            public override FSharpOption<Tuple<FacetEdge, FSharpOption<FacetEdge>>> Invoke(FSharpOption<FacetEdge> pairOption)
            {
                if (pairOption != null)
                {
                    FSharpOption<FacetEdge> optionArg2 = pairOption;
                    if (optionArg2.Value.Next.Equals(head, LanguagePrimitives.GenericEqualityComparer))
                    {
                        return null;
                    }
                    FacetEdge value = optionArg2.Value;
                    return FSharpOption<Tuple<FacetEdge, FSharpOption<FacetEdge>>>.Some(
                        new Tuple<FacetEdge, FSharpOption<FacetEdge>>(value.Next,
                            tryGetPair.Invoke(value.Next)));
                }
                return null;
            }
        }

        [Serializable]
        internal class BoundaryLoopPairing : FSharpFunc<FacetEdge, FSharpOption<Tuple<FacetEdge, FacetEdge>>>
        {
            public FSharpFunc<FacetEdge, FSharpOption<FacetEdge>> tryGetPair;
            public FacetEdge head;

            internal BoundaryLoopPairing(FSharpFunc<FacetEdge, FSharpOption<FacetEdge>> tryGetPair, FacetEdge head)
            {
                this.tryGetPair = tryGetPair;
                this.head = head;
            }

            /// <summary>
            /// Emits fe and advances to the next unpaired half edge; reaching head ends the loop.
            /// </summary>
            public override FSharpOption<Tuple<FacetEdge, FacetEdge>> Invoke(FacetEdge fe)
            {
                if (fe.Equals(head, LanguagePrimitives.GenericEqualityComparer))
                {
                    return null;
                }
                return FSharpOption<Tuple<FacetEdge, FacetEdge>>.Some(
                    new Tuple<FacetEdge, FacetEdge>(fe, Facets.FollowPairChain(tryGetPair, fe)));
            }
        }

        [Serializable]
        internal class IsUnmatchedEdge : FSharpFunc<FacetEdge, bool>
        {
            public FSharpFunc<FacetEdge, FacetEdge> getMate;

            internal IsUnmatchedEdge(FSharpFunc<FacetEdge, FacetEdge> getMate)
            {
                this.getMate = getMate;
            }

            /// <summary>
            /// True when the mate is the FacetEdge(-1) marker.
            /// </summary>
            public override bool Invoke(FacetEdge fe)
            {
                FacetEdge a = getMate.Invoke(fe);
                var b = new FacetEdge(-1);
                return a.Equals(b, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class EdgeVertexSelector
        {
            public Immutarray<Facet> facets;

            public EdgeVertexSelector(Immutarray<Facet> facets)
            {
                this.facets = facets;
            }

            /// <summary>
            /// Returns the vertex at the half edge's own slot, the key extractBoundaryLoops uses.
            /// </summary>
            internal int Invoke(FacetEdge arg)
            {
                Immutarray<Facet> facets = this.facets;
                Facet a = facets[arg.data >> 2];
                return a.GetVertex(arg.data & 3);
            }
        }

        [Serializable]
        internal class BoundaryVertexStep : FSharpFunc<int, FSharpOption<Tuple<FacetEdge, int>>>
        {
            public Immutarray<Facet> facets;
            public Dictionary<int, FacetEdge> boundaries;

            internal BoundaryVertexStep(Immutarray<Facet> facets, Dictionary<int, FacetEdge> boundaries)
            {
                this.facets = facets;
                this.boundaries = boundaries;
            }

            /// <summary>
            /// Emits the half edge keyed by vtx and moves on to the vertex at its Next slot.
            /// Removing the entry means each half edge is emitted once, and a missing key gives
            /// None, which ends the loop.
            /// </summary>
            public override FSharpOption<Tuple<FacetEdge, int>> Invoke(int vtx)
            {
                FacetEdge facetEdge2;
                facetEdge2 = new FacetEdge();
                FacetEdge facetEdge = facetEdge2;
                bool flag = boundaries.TryGetValue(vtx, out facetEdge);
                facetEdge2 = facetEdge;
                if (flag)
                {
                    boundaries.Remove(vtx);
                    FacetEdge item = facetEdge2;
                    Immutarray<Facet> facets = this.facets;
                    Facet a = facets[facetEdge2.data >> 2];
                    FacetEdge facetEdge3 = facetEdge2.Next;
                    return
                        FSharpOption<Tuple<FacetEdge, int>>.Some(new Tuple<FacetEdge, int>(item, a.GetVertex(facetEdge3.data & 3)));
                }
                return null;
            }
        }
    }
}
