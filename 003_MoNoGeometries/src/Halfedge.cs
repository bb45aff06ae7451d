/*
 * Implements the topology of a halfedge mesh as static operations over Halfedge, HalfedgeVertex
 * and HalfedgeFace objects. Each halfedge starts at its vertex, runs to its _next's vertex, lies
 * in its face and has an opposite _pair, while vertices and faces each keep one _head halfedge.
 * Traversals walk a face loop through _next, a vertex fan through _pair._next and a boundary
 * through unpaired edges, and the collectors run stack-based depth-first searches over these. The
 * rewiring operations rebuild affected loops with fresh halfedge objects and clear the old ones,
 * so halfedge references a caller holds across those calls can go stale. The triangle split,
 * collapse and swap operations, with their legality and flipping checks, are built on that
 * rewiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace MoNo.Geometries {

	#region Halfedge

	// ハーフエッジの記憶構造

	public static class Halfedge {

		#region 正当性・整合性のテスト

		/// <summary>
		/// Checks the invariants every linked halfedge keeps: pair, prev and next are mutual,
		/// vertex and face heads point back to their own vertex and face, the whole loop shares one
		/// face, and he ends where its pair starts and where its next starts.
		/// </summary>
		public static void test<a>(Halfedge<a> he) {
			Test.check(he._pair._pair == he);
			Test.check(he._prev._next == he);
			Test.check(he._next._prev == he);
			Test.check(he.vertex._head.vertex == he.vertex);
			Test.check(he.face._head.face == he.face);
			Test.check(he._next.face == he.face);
			Test.check(he._prev.face == he.face);
			Test.check(he._pair._next.vertex == he.vertex);
			Test.check(he._prev._pair.vertex == he.vertex);
			Test.check(he._pair.vertex == he._next.vertex);
		}


		// ハーフエッジの連結チェック

		public static bool isLinked<a>(Halfedge<a> he) {
			// False both for open boundary halfedges and for halfedges whose links were dropped by
			// clearLinks.
			return he._pair != null && he._prev != null && he._next != null;
		}

		#endregion

		#region 各トポロジ要素の参照

		public static Halfedge<a> next<a>(Halfedge<a> he) {
			return he._next;
		}

		public static Halfedge<a> prev<a>(Halfedge<a> he) {
			return he._prev;
		}

		public static Halfedge<a> pair<a>(Halfedge<a> he) {
			return he._pair;
		}

		/// <summary>
		/// right and left each return another halfedge leaving he's start vertex, stepping one way
		/// or the other around it; right is the step aroundVertex uses, and both need the relevant
		/// pair to exist.
		/// </summary>
		public static Halfedge<a> right<a>(Halfedge<a> he) {
			return he._pair._next;
		}

		public static Halfedge<a> left<a>(Halfedge<a> he) {
			return he._prev._pair;
		}



		public static Boolean isOpen<a>(Halfedge<a> he) {
			return he._pair == null;
		}

		public static HalfedgeFace<a> face<a>(Halfedge<a> he) {
			return he.face;
		}

		public static HalfedgeVertex<a> vertex<a>(Halfedge<a> he) {
			return he.vertex;
		}

		public static Point3d position<a>(Halfedge<a> he) where a : IPoint3d {
			return he.vertex._value.Position;
		}

		#endregion

		#region ハーフエッジを用いた近傍トポロジの操作

		public static FSharpList<Halfedge<a>> aroundFace<a>(Halfedge<a> head) {
			// Unfolds from head._next along _next until head comes back, with head consed in
			// front. A one-halfedge loop gives just [head]; the loop must close on head.
			return FSharpList<Halfedge<a>>.Cons(
			  head,
			  SeqModule.ToList(
				SeqModule.Unfold<Halfedge<a>, Halfedge<a>>(
				  FSharpFunc<Halfedge<a>, FSharpOption<Tuple<Halfedge<a>, Halfedge<a>>>>.FromConverter(he => he == head ? (FSharpOption<Tuple<Halfedge<a>, Halfedge<a>>>)null : FSharpOption<Tuple<Halfedge<a>, Halfedge<a>>>.Some(Tuple.Create(he, he._next))),
				  head._next)));
		}

		public static FSharpList<Halfedge<a>> aroundVertex<a>(Halfedge<a> head) {
			// Same unfolding but stepping with _pair._next, so it lists every halfedge leaving
			// head's start vertex, head first. Each step needs a pair, so the fan must be closed;
			// isBoundaryVertex looks for isHole faces in this fan.
			return FSharpList<Halfedge<a>>.Cons(
			  head,
			  SeqModule.ToList(
				SeqModule.Unfold<Halfedge<a>, Halfedge<a>>(
				  FSharpFunc<Halfedge<a>, FSharpOption<Tuple<Halfedge<a>, Halfedge<a>>>>.FromConverter(he => he == head ? (FSharpOption<Tuple<Halfedge<a>, Halfedge<a>>>)null : FSharpOption<Tuple<Halfedge<a>, Halfedge<a>>>.Some(Tuple.Create(he, he._pair._next))),
				  right(head))));
		}
		internal static Halfedge<b> nextOpenEdge<b>(Halfedge<b> he) {
			// Checks he._next; if that is paired, crosses to its pair and repeats, rotating around
			// he's end vertex until an unpaired halfedge leaving it turns up.
			Halfedge<b> next = he._next;
			if(next._pair == null) {
				return he._next;
			}
			else {
				return nextOpenEdge(he._next._pair);
			}
		}

		public static FSharpList<Halfedge<a>> aroundOpenLoop<a>(Halfedge<a> head) {
			// Chains nextOpenEdge until it returns to head, so head itself should be unpaired.
			return FSharpList<Halfedge<a>>.Cons(
			  head,
			  SeqModule.ToList(
				SeqModule.Unfold<Halfedge<a>, Halfedge<a>>(
				  FSharpFunc<Halfedge<a>, FSharpOption<Tuple<Halfedge<a>, Halfedge<a>>>>.FromConverter(he => he == head ? (FSharpOption<Tuple<Halfedge<a>, Halfedge<a>>>)null : FSharpOption<Tuple<Halfedge<a>, Halfedge<a>>>.Some(Tuple.Create(he, nextOpenEdge(he)))),
				  nextOpenEdge(head))));
		}

		#endregion

		#region トポロジの生成・配線・消去

		// ループの生成と接続
		// 頂点・面の接続も行う
		// 面は一番目のエッジを持つように更新する

		public static Halfedge<a>[] createLoop<a>(HalfedgeFace<a> face, HalfedgeVertex<a>[] vertices) {
			if(vertices == null) throw new ArgumentNullException("array");
			Halfedge<a>[] arr;
			// Each vertex gets one new halfedge starting at it, in array order, and its _head
			// moves there; pairs stay unset for makePair. Example: [A,B,C] gives A->B->C->A with
			// face._head on the A halfedge. An empty array throws at arr[0].
			int k2 = vertices.Length;

			Halfedge<a>[] array = new Halfedge<a>[k2];
			for(int i = 0; i <= k2 - 1; i++) {
				array[i] = new Halfedge<a>(vertices[i], face);
			}
			arr = array;
			for(int i = 0; i < arr.Length; i++) {
				// The modulo closes the loop: the last halfedge links back to index 0.
				int n = (i + 1) % arr.Length;
				Halfedge<a> nhe = arr[n];

				arr[i]._next = nhe;
				nhe._prev = arr[i];

				vertices[i]._head = arr[i];
			}
			face._head = arr[0];

			return arr;
		}

		// 面上のフット・マークセット
		public static IEnumerable<HalfedgeFace<a>> collectConnectingFaces2<a>(FSharpFunc<Halfedge<a>, Boolean> isBoundary, Halfedge<a> he) {
			// The HashSet makes each face yield once; on its first visit, every halfedge of its
			// loop not rejected by isBoundary pushes its pair so the neighboring face is reached.
			// Results are produced lazily as the caller enumerates.
			HashSet<HalfedgeFace<a>> faces = new HashSet<HalfedgeFace<a>>();
			Stack<Halfedge<a>> stack = new Stack<Halfedge<a>>();

			stack.Push(he);

			while(stack.Count != 0) {
				he = stack.Pop();

				if(faces.Add(he.face)) {
					yield return he.face;

					SeqModule.Iterate(FSharpFunc<Halfedge<a>, Unit>.FromConverter(it => {
						if(!isBoundary.Invoke(it)) {
							stack.Push(it._pair);
						}
						return null;
					}), aroundFace(he));
				}
			}
		}
		public static IEnumerable<HalfedgeFace<a>> collectConnectingFaces<a>(Halfedge<a> he) {
			// Unpaired halfedges are the boundary, so the search covers all faces reachable
			// through paired edges.
			return collectConnectingFaces2(FSharpFunc<Halfedge<a>, Boolean>.FromConverter(it => it._pair == null), he);
		}

		public static IEnumerable<HalfedgeVertex<a>> collectConnectingVertices<a>(Halfedge<a> he) {
			// On first reaching a vertex, pushes the _next of each halfedge in its fan, which is
			// the halfedge leaving each neighboring vertex, so every vertex connected by edges is
			// yielded once.
			HashSet<HalfedgeVertex<a>> vertices = new HashSet<HalfedgeVertex<a>>();
			Stack<Halfedge<a>> stack = new Stack<Halfedge<a>>();

			stack.Push(he);

			while(stack.Count != 0) {
				he = stack.Pop();

				if(vertices.Add(he.vertex)) {
					yield return he.vertex;

					SeqModule.Iterate(FSharpFunc<Halfedge<a>, Unit>.FromConverter(it => {
						stack.Push(it._next);
						return null;
					}), aroundVertex(he));
				}
			}
		}


	public static IEnumerable<Halfedge<a>> collectConnectingEdges<a>(Halfedge<a> initialEdge) {
			HashSet<Halfedge<a>> edges = new HashSet<Halfedge<a>>();
			Stack<Halfedge<a>> stack = new Stack<Halfedge<a>>();

			stack.Push(initialEdge);

			while(stack.Count != 0) {
				Halfedge<a> he = stack.Pop();

				// Adding he and then its pair marks both halves at once, so each edge is yielded
				// once as whichever half is reached first; the && skips adding the pair when he
				// was already seen.
				if(edges.Add(he) && edges.Add(he._pair)) {
					yield return he;

					stack.Push(he._next);

					stack.Push(he._pair._next);
				}
			}
		}

		// エッジの対接続

		public static void makePair<a>(Halfedge<a> he1, Halfedge<a> he2) {
			he1._pair = he2;
			he2._pair = he1;
		}

		//ペアを解除
		public static Halfedge<a> breakPair<a>(Halfedge<a> he1) {
			// Returns the former pair, or null when he1 had none; both sides are cleared so no
			// one-way link remains.
			Halfedge<a> he2 = he1._pair;
			if(he2 != null) {
				he1._pair = null;
				he2._pair = null;
			}
			return he2;
		}

		// エッジの近傍接続
		public static void makePrevNext<a>(Halfedge<a> prev, Halfedge<a> next) {
			prev._next = next;
			next._prev = prev;
		}

		// he内部でループ接続
		public static void makeLoop<a>(Halfedge<a>[] loop) {
			// Unlike createLoop, each halfedge's face and vertex and every vertex _head stay as
			// they were; only loop[0]'s face gets a new _head.
			for(int i = 0; i < loop.Length; i++) {
				Halfedge<a> he = loop[i];
				Halfedge<a> nhe = loop[(i + 1) % loop.Length];

				he._next = nhe;
				nhe._prev = he;
			}
			loop[0].face._head = loop[0];
		}

		// 近傍をNULLにする
		public static void clearLinks<a>(Halfedge<a> he) {
			// The vertex and face fields are kept; only the three links are dropped.
			he._pair = null;
			he._next = null;
			he._prev = null;
		}
		#endregion

		#region 頂点と面の挿入

		// he1を含むエッジを分割 vtxvalはhe1のpositionの所に
		public static HalfedgeVertex<a> insertVertex<a>(Halfedge<a> he1, a vtxval) {
			// Splits A->B (he1) and its pair B->A (he2) at a new vertex M: he1 becomes A->M
			// followed by new M->B, he2 becomes B->M followed by new M->A. he1 must have a pair;
			// face heads stay valid because nothing is removed.
			HalfedgeVertex<a> newvtx = new HalfedgeVertex<a>(vtxval);
			Halfedge<a> he2 = he1._pair;
			Halfedge<a> newhe1 = new Halfedge<a>(newvtx, he1.face);
			Halfedge<a> newhe2 = new Halfedge<a>(newvtx, he2.face);

			Halfedge<a> nhe1 = he1._next;
			newhe1._next = nhe1;
			nhe1._prev = newhe1;
			he1._next = newhe1;
			newhe1._prev = he1;

			nhe1 = he2._next;
			newhe2._next = nhe1;
			nhe1._prev = newhe2;
			he2._next = newhe2;
			newhe2._prev = he2;

			// Pairs are crossed because he1 and he2 now cover different halves of the old edge:
			// A->M with M->A, B->M with M->B.
			he1._pair = newhe2;
			newhe2._pair = he1;

			he2._pair = newhe1;
			newhe1._pair = he2;

			newvtx._head = newhe1;

			return newvtx;
		}


		// he1.head.vertexと同じ所から始まるエッジを持つ面を生成
		public static HalfedgeFace<a> insertFace<a>(Halfedge<a> he1) {
			// Builds a face of two halfedges, f1 from he1's start and f2 from its end, and slides
			// it between he1 and its former pair: f1 pairs with the old pair, f2 with he1. Vertex
			// heads are untouched.
			HalfedgeFace<a> newface = new HalfedgeFace<a>();
			Halfedge<a> f1 = new Halfedge<a>(he1.vertex, newface);
			Halfedge<a> f2 = new Halfedge<a>(he1._next.vertex, newface);

			f1._prev = f2;
			f1._next = f2;
			f2._prev = f1;
			f2._next = f1;

			Halfedge<a> he2 = he1._pair;
			f1._pair = he2;
			he2._pair = f1;

			he1._pair = f2;
			f2._pair = he1;

			newface._head = f1;

			return newface;
		}
		#endregion
		#region トポロジの置換

		// 他のエッジのpair以外に繋がっているエッジの頂点を置換し、接続しなおす
		public static HalfedgeVertex<a> replaceVertex<a>(Halfedge<a> he, HalfedgeVertex<a> newvtx) {
			// Recreates every halfedge leaving he's start vertex as a copy starting at newvtx in
			// the same face; each copy takes over the old one's pair, prev and next and becomes
			// its face's _head, since the old one may have been the head, and the old halfedge is
			// cleared. The fan is read before relinking, every halfedge in it needs a pair, and
			// the old vertex keeps a null _head.
			he.vertex._head = null;

			Halfedge<a>[] array;
			var l = aroundVertex(he);
			array = SeqModule.ToArray(l);
			if(array == null) throw new ArgumentNullException("array");
			Halfedge<a>[] arr;
			int k2 = array.Length;
			Halfedge<a>[] array2 = new Halfedge<a>[k2];
			for(int i = 0; i <= k2 - 1; i++) {
				array2[i] = new Halfedge<a>(newvtx, array[i].face);
			}
			arr = array2;
			Halfedge<a>[] arr1 = arr;
			for(int i = 0; i < arr.Length; i++) {
				Halfedge<a> he1 = arr1[i];
				Halfedge<a> he2 = breakPair(array[i]);

				he1._pair = he2;
				he2._pair = he1;

				he1 = (array[i]._prev);
				he2 = arr1[i];
				he1._next = he2;
				he2._prev = he1;

				he1 = arr1[i];
				he2 = (array[i]._next);
				he1._next = he2;
				he2._prev = he1;

				arr1[i].face._head = arr1[i];
				clearLinks(array[i]);
			}

			// arr1[0] is the copy of he because aroundVertex lists he first; mergeVertex relies on
			// this.
			newvtx._head = arr1[0];

			return newvtx;
		}

		// 他のエッジのpair以外に繋がっているエッジの面を置換し、接続しなおす
		public static HalfedgeFace<a> replaceFace<a>(Halfedge<a> he, HalfedgeFace<a> newface) {
			// Recreates the loop of he in newface: copies keep each start vertex, are linked
			// cyclically among themselves, take over the old pairs and become their vertex's
			// _head, while the old halfedges lose all links. Every halfedge of the loop needs a
			// pair; the old face keeps a null _head.
			he.face._head = null;

			Halfedge<a>[] array;
			var l = aroundFace(he);
			array = l.ToArray();

			Halfedge<a>[] arr;

			int k2 = array.Length;
			Halfedge<a>[] array3 = new Halfedge<a>[k2];
			for(int i = 0; i <= k2 - 1; i++) {
				array3[i] = new Halfedge<a>(array[i].vertex, newface);
			}
			arr = array3;
			for(int i = 0; i < arr.Length; i++) {
				Halfedge<a> he1 = arr[i];
				Halfedge<a> he2 = breakPair(array[i]);

				he1._pair = he2;
				he2._pair = he1;

				he1 = (arr[i]);
				he2 = (arr[(i + 1) % arr.Length]);
				he1._next = he2;
				he2._prev = he1;

				(arr[i].vertex)._head = (arr[i]);

				(array[i])._prev = null;
				(array[i])._next = null;
			}

			// arr[0] is the copy of he, as aroundFace lists head first; splitFace and mergeFace
			// read it back through _head.
			newface._head = arr[0];

			return newface;
		}

		// he1とhe2の始点を結ぶエッジで面を分割し、he2側を新しい面にする
		public static HalfedgeFace<a> splitFace<a>(Halfedge<a> he1, Halfedge<a> he2) {
			// f0 runs from he1's start to he2's start and f1 back. Relinking gives two loops: f0,
			// he2, ..., he1's old prev and f1, he1, ..., he2's old prev. Example: in a->b->c->d
			// with he1 leaving a and he2 leaving c, the loops are a->c->d->a and c->a->b->c.
			Halfedge<a> f0 = new Halfedge<a>(he1.vertex, he1.face);
			Halfedge<a> f1 = new Halfedge<a>(he2.vertex, he2.face);

			f0._pair = f1;
			f1._pair = f0;

			Halfedge<a> prev = he1._prev;
			prev._next = f0;
			f0._prev = prev;
			prev = he2._prev;
			prev._next = f1;
			f1._prev = prev;
			f0._next = he2;
			he2._prev = f0;
			f1._next = he1;
			he1._prev = f1;

			// The f0 and he2 loop moves to a new face through replaceFace, which clears the
			// caller's he2. The old face's head is set to f1, since its previous head may have
			// been replaced.
			var newface = replaceFace(f0, new HalfedgeFace<a>());
			he1.face._head = (newface._head._pair);

			return newface;
		}
		#endregion
		#region トポロジの結合

		// heのpairのエッジなどの同じ始点頂点を持つ各エッジなどを削除、実質繋げているだけ、接続する時
		public static HalfedgeVertex<a> mergeVertex<a>(Halfedge<a> he) {
			// Collapses he (A->B) onto B: replaceVertex moves every halfedge leaving A to B and
			// returns B with _head on the copy of he, now B->B; heh2 is its pair. Both are spliced
			// out, leaving any triangle beside them with two halfedges, and face heads move off
			// them first because they get cleared.
			HalfedgeVertex<a> vtx = he._pair.vertex;

			Halfedge<a> heh1 = replaceVertex(he, vtx)._head,
					heh2 = heh1._pair;

			heh1.face._head = heh1._next;
			heh2.face._head = heh2._next;

			Halfedge<a> np = heh1._prev, nn = heh1._next;
			np._next = nn;
			nn._prev = np;
			np = heh2._prev;
			nn = heh2._next;
			np._next = nn;
			nn._prev = np;

			// replaceVertex set B's head to heh1, so it is reset to a surviving halfedge.
			vtx._head = heh1._next;

			// 接続した物 pairとnextとprevをNULL接続参照なくする
			clearLinks(heh1);
			clearLinks(heh2);

			return vtx;
		}

		public static HalfedgeFace<a> mergeFace<a>(Halfedge<a> he) {
			// Removes the edge he/pair and joins its two faces: replaceFace moves he's loop into
			// the pair's face with _head on the copy of he, then both halves are spliced out so
			// the two loops run into each other. he's former face keeps a null _head.
			HalfedgeFace<a> face = he._pair.face;

			Halfedge<a> heh1 = replaceFace(he, face)._head, heh2 = heh1._pair;

			// replaceFace made heh1 its vertex's head and heh2 may be one, so each vertex moves to
			// the halfedge that now leaves it.
			heh1.vertex._head = heh2._next;
			heh2.vertex._head = heh1._next;

			Halfedge<a> np = heh1._prev, nn = heh2._next;
			np._next = nn;
			nn._prev = np;
			np = heh2._prev;
			nn = heh1._next;
			np._next = nn;
			nn._prev = np;

			face._head = heh1._next;

			// 接続した物 pairとnextとprevをNULL接続参照なくする
			clearLinks(heh1);
			clearLinks(heh2);

			return face;
		}
		#endregion
		#region 交差エッジ演算
		public static Boolean isTriangle<a>(Halfedge<a> he) {
			// Hole faces always pass, so the legality checks accept any hole side; otherwise three
			// _next steps must come back to he.
			return he.face.isHole || he._next._next._next == he;
		}

		public static Boolean isBoundaryVertex<a>(Halfedge<a> he) {
			var l = aroundVertex(he);
			return SeqModule.Exists(FSharpFunc<Halfedge<a>, Boolean>.FromConverter(it => it.face.isHole), l);
		}

		// ハーフエッジを使った折りたたみ・分割条件チェック

		public static Boolean isLegalTriangleEdgeSplit<a>(Halfedge<a> he) {
			if(!isTriangle(he)) return false;

			if(!isTriangle(he._pair)) return false;
			return true;
		}

		// エッジ折りたたみ 隣接する面が三角形、海岸線の面は注意して片方の面が三角形の所だけ許可
		public static Boolean isLegalTriangleEdgeCollapse<a>(Halfedge<a> he) {
			if(!isTriangle(he)) return false;
			if(!isTriangle(he._pair)) return false;

			if(!he.face.isHole && !he._pair.face.isHole) {
				// For an interior edge, both endpoints lying on the boundary rejects the collapse.
				if(isBoundaryVertex(he) && isBoundaryVertex(he._pair)) return false;
			}

			var l = aroundVertex(he);
			IEnumerable<HalfedgeVertex<a>> s = SeqModule.Map(FSharpFunc<Halfedge<a>, HalfedgeVertex<a>>.FromConverter(it => it._pair.vertex), l);

			l = aroundVertex(he._pair);
			IEnumerable<HalfedgeVertex<a>> s2 = SeqModule.Map(FSharpFunc<Halfedge<a>, HalfedgeVertex<a>>.FromConverter(it => it._pair.vertex), l);

			// heを反対から回ることでheを含まない
			int c = Enumerable.Count(Enumerable.Intersect(s, s2));
			// s and s2 hold the neighbors of both ends; their common ones must be exactly the
			// third vertices of the adjacent triangles, 2 for an interior edge and 1 when one side
			// is a hole, so an extra shared neighbor rejects the collapse.
			int len = he.face.isHole || he._pair.face.isHole ? 1 : 2;

			return c == len;
		}



		// エッジを取り替えテスト(init と pair from he->next->vert and he->pair->next->vert)
		public static Boolean isLegalTriangleSwap<a>(Halfedge<a> he) {
			if(!isTriangle(he)) return false;
			if(!isTriangle(he._pair)) return false;
			if(he.face.isHole || he._pair.face.isHole) return false;

			// he._prev starts at C, the third vertex of he's triangle, and
			// he._pair._next._next.vertex is D, the other triangle's; the swap is refused when a
			// halfedge already leaves C for D.
			var sequence = aroundVertex(he._prev);
			return SeqModule.ForAll(FSharpFunc<Halfedge<a>, Boolean>.FromConverter(it => it._next.vertex != he._pair._next._next.vertex), sequence);
		}
		#endregion
		#region トポロジの折りたたみ・分割


		internal static void splitTriangleFace<b>(Halfedge<b> he) {
			// Cuts a triangle off a quad by joining he's start to the start of he._next._next;
			// hole faces are left alone.
			if(he.face.isHole) return;
			var _ = splitFace(he, he._next._next);
		}

		// heを含むエッジを三角形分割 vtxvalにheのpositionが入る
		public static HalfedgeVertex<a> splitTriangleEdge<a>(Halfedge<a> he, a vtxval) {
			// insertVertex turns the two triangles around A->B into quads, each then split from
			// the new vertex M. Example: triangles A,B,C and B,A,D gain M-C and M-D, giving four
			// triangles.
			HalfedgeVertex<a> vtx = insertVertex(he, vtxval);
			// Both starts are read before the first split, because replaceFace inside it makes a
			// new halfedge vtx's _head.
			Halfedge<a> ph1 = vtx._head,
					ph2 = vtx._head._pair._next;

			splitTriangleFace(ph1);
			splitTriangleFace(ph2);

			return vtx;
		}

		// heの両面が三角形のエッジを一点に畳み込む
		public static HalfedgeVertex<a> collapseTriangleEdge<a>(Halfedge<a> he) {
			// he._prev and he._pair._prev are captured before mergeVertex; neither leaves the
			// collapsed vertex, so replaceVertex keeps them. After the merge each adjacent
			// triangle has two halfedges and mergeFace on the captured one folds it into its
			// neighbor; a hole side is skipped, its loop just losing the edge.
			FSharpOption<Halfedge<a>> p1;
			if(he.face.isHole) {
				p1 = null;
			}
			else {
				p1 = FSharpOption<Halfedge<a>>.Some(he._prev);
			}

			FSharpOption<Halfedge<a>> p2;
			if(he._pair.face.isHole) {
				p2 = null;
			}
			else {
				p2 = FSharpOption<Halfedge<a>>.Some(he._pair._prev);
			}

			HalfedgeVertex<a> vtx = mergeVertex(he);

			OptionModule.Iterate(FSharpFunc<Halfedge<a>, Unit>.FromConverter(x => {
				HalfedgeFace<a> _ = mergeFace(x);
				return null;
			}), p1);

			OptionModule.Iterate(FSharpFunc<Halfedge<a>, Unit>.FromConverter(x => {
				HalfedgeFace<a> _ = mergeFace(x);
				return null;
			}), p2);

			return vtx;
		}
		#endregion
		#region トポロジ上での座標以外の属性の補間

		// he1->nextとhe1->pair->nextを反転させる he1ーAB ｜＼ A ＼ B
		public static Halfedge<a> swapTriangleEdge<a>(Halfedge<a> he1) {
			// With he1 A->B in triangle A,B,C and he2 B->A in B,A,D, the diagonal becomes C-D: he1
			// is reused as A->D and he2 as B->C by taking over the pairs of the discarded B->C and
			// A->D, and new nh1 (D->C) and nh2 (C->D) complete triangles A,D,C and B,C,D. Heads
			// are reset because cleared halfedges may have held them.
			Halfedge<a> he2 = he1._pair;

			var nh = he2._next._pair;
			he1._pair = nh;
			nh._pair = he1;
			nh = he1._next._pair;
			he2._pair = nh;
			nh._pair = he2;

			clearLinks(he1._next);
			clearLinks(he2._next);

			var nh1 = new Halfedge<a>(he2._prev.vertex, he1.face);
			var nh2 = new Halfedge<a>(he1._prev.vertex, he2.face);

			nh1._pair = nh2;
			nh2._pair = nh1;

			he1._next = nh1;
			nh1._prev = he1;
			he2._next = nh2;
			nh2._prev = he2;

			nh = he1._prev;
			nh1._next = nh;
			nh._prev = nh1;
			nh = he2._prev;
			nh2._next = nh;
			nh._prev = nh2;

			he1.vertex._head = he1;
			he2.vertex._head = he2;
			nh1.vertex._head = nh1;
			nh2.vertex._head = nh2;

			nh1.face._head = nh1;
			nh2.face._head = nh2;

			return nh1;
		}

		#endregion
		public static Boolean isFlippingTriangleEdgeCollapse<a>(Point3d pos, Halfedge<a> he) where a : IPoint3d {
			// For each non-hole face around either end of he, except the two faces beside he,
			// builds the triangle from the fan halfedge's start, next and prev positions and a
			// second from pos with that triangle's p2 and p3; returns true as soon as the two
			// normals' dot product falls below 1e-10.
			return SeqModule.Exists(FSharpFunc<Tuple<Triangle<Point3d>, Triangle<Point3d>>, Boolean>.FromConverter(it => {
				var tri = it.Item1;
				var tri2 = it.Item2;

				return Vector3d.Dot(tri.Normal, tri2.Normal) < 1e-10;
			}), SeqModule.Map(FSharpFunc<Triangle<Point3d>, Tuple<Triangle<Point3d>, Triangle<Point3d>>>.FromConverter(tri => Tuple.Create(tri, new Triangle<Point3d>(pos, tri.p2, tri.p3))), SeqModule.Map(FSharpFunc<Halfedge<a>, Triangle<Point3d>>.FromConverter(it => {
				var p0 = it.vertex._value.Position;
				var p1 = it._next.vertex._value.Position;
				var p2 = it._prev.vertex._value.Position;

				return new Triangle<Point3d>(p0, p1, p2);
			}), SeqModule.Filter(FSharpFunc<Halfedge<a>, Boolean>.FromConverter(it => !it.face.isHole && it.face != he.face && it.face != he._pair.face), SeqModule.Append(aroundVertex(he), aroundVertex(he._pair))))));
		}

		public static Boolean isFlippingTriangleEdgeSwap<a>(Halfedge<a> he) where a : IPoint3d {
			// With A and B the ends of he and C and D the starts of he._prev and he._pair._prev,
			// combines the offsets of D and C from A, and of C and D from B, with the Vector3d *
			// operator, normalizes both and reports true when their dot product is below 1e-10.
			Point3d p = he.vertex._value.Position;
			Point3d p2 = he._pair.vertex._value.Position;
			Point3d p3 = he._prev.vertex._value.Position;
			Point3d p4 = he._pair._prev.vertex._value.Position;

			Vector3d v = (p4 - p) * (p3 - p);
			Vector3d u = v.Normalize();

			v = (p3 - p2) * (p4 - p2);
			return Vector3d.Dot(u, v.Normalize()) < 1e-10;
		}
	}
	#endregion
}
