/*
 * Builds and transforms indexed triangle meshes, where each mesh is a vertex array plus facets
 * holding three indices into it. Point-wise transforms go through map, which replaces vertices one
 * for one and keeps the facets, so the indices stay valid. Filtering, merging and concatenation
 * build a new vertex array and then renumber facets through an old-to-new index map, with -1
 * marking a dropped vertex. Triangle soups become meshes by giving equal corner positions one
 * shared index while reporting progress. toSmooth adds per-vertex normals summed from the facets.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using MoNo;
using MoNo.Geometries;
using MoNo.Geometries.CG;
using MoNo.Geometries.Startup;
namespace MoNo.Geometries
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Mesh
  {
    /// <summary>
    /// Both arrays are empty, so the mesh has no vertices and no facets.
    /// </summary>
    public static Mesh<aV> empty<aV>() where aV : IPoint3d
    {
      return new Mesh<aV>(new aV[0], new Facet[0]);
    }

    /// <summary>
    /// fid must be a valid index into mesh.Facets. The facet's three vertex indices are looked up
    /// in the vertex array, and the resulting triangle is converted with To3d.
    /// </summary>
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static Triangle<Point3d> getTriangle3d<aV>(int fid, IMesh<aV> mesh) where aV : IPoint3d
    {
      Immutarray<aV> vertices = mesh.Vertices;
      Facet facet = mesh.Facets[fid];
      Triangle<aV> triangle = FacetModule.toTriangle<aV>(vertices, facet);
      return triangle.To3d();
    }

    /// <summary>
    /// Applies f to each vertex in order and reuses the same facet array. The vertex count is
    /// unchanged, so every facet index still points at the vertex f produced from the original one.
    /// </summary>
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static Mesh<bV> map<aV, bV>(FSharpFunc<aV, bV> f, IMesh<aV> mesh) where aV : IPoint3d where bV : IPoint3d
    {
      Immutarray<aV> vertices = mesh.Vertices;
      aV[] array = vertices.__RAW_ARRAY__ ?? throw new System.ArgumentNullException("array");
      int length = array.Length;
      bV[] newData = new bV[length];
      int num1;
      int index = 0;
      for (num1 = length - 1; index <= num1; ++index)
        newData[index] = f.Invoke(array[index]);
      return new Mesh<bV>(new Immutarray<bV>(newData), mesh.Facets);
    }

    /// <summary>
    /// Function object that keeps only each vertex's Position; toMesh3d passes it to map.
    /// </summary>
    [System.Serializable]
    internal class ToPoint3d<aV> : FSharpFunc<aV, Point3d> where aV : IPoint3d
    {
      internal ToPoint3d()
      {
      }

      public override Point3d Invoke(aV p)
      {
        return ((IPoint3d) p).Position;
      }
    }

    public static Mesh<Point3d> toMesh3d<aV>(IMesh<aV> mesh) where aV : IPoint3d
    {
      return Mesh.map<aV, Point3d>((FSharpFunc<aV, Point3d>) new Mesh.ToPoint3d<aV>(), mesh);
    }

    /// <summary>
    /// Like ToPoint3d, but it also converts each position with To3f, for toMesh3f.
    /// </summary>
    [System.Serializable]
    internal class ToPoint3f<aV> : FSharpFunc<aV, Point3f> where aV : IPoint3d
    {
      internal ToPoint3f()
      {
      }

      public override Point3f Invoke(aV p)
      {
        return ((IPoint3d) p).Position.To3f();
      }
    }

    public static Mesh<Point3f> toMesh3f<aV>(IMesh<aV> mesh) where aV : IPoint3d
    {
      return Mesh.map<aV, Point3f>((FSharpFunc<aV, Point3f>) new Mesh.ToPoint3f<aV>(), mesh);
    }

    /// <summary>
    /// Holds the coordinate system so that map can pass every vertex position through Globalize.
    /// </summary>
    [System.Serializable]
    internal class GlobalizePoint<aV> : FSharpFunc<aV, Point3d> where aV : IPoint3d
    {
      public CodSys3d codsys;

      internal GlobalizePoint(CodSys3d codsys)
      {
        this.codsys = codsys;
      }

      public override Point3d Invoke(aV p)
      {
        return this.codsys.Globalize(((IPoint3d) p).Position);
      }
    }

    [CompilationArgumentCounts(new int[] {1, 1})]
    public static Mesh<Point3d> globalize<aV>(CodSys3d codsys, IMesh<aV> mesh) where aV : IPoint3d
    {
      return Mesh.map<aV, Point3d>((FSharpFunc<aV, Point3d>) new Mesh.GlobalizePoint<aV>(codsys), mesh);
    }

    /// <summary>
    /// Holds the coordinate system so that map can pass every vertex position through Localize.
    /// </summary>
    [System.Serializable]
    internal class LocalizePoint<aV> : FSharpFunc<aV, Point3d> where aV : IPoint3d
    {
      public CodSys3d codsys;

      internal LocalizePoint(CodSys3d codsys)
      {
        this.codsys = codsys;
      }

      public override Point3d Invoke(aV p)
      {
        return this.codsys.Localize(((IPoint3d) p).Position);
      }
    }

    [CompilationArgumentCounts(new int[] {1, 1})]
    public static Mesh<Point3d> localize<aV>(CodSys3d codsys, IMesh<aV> mesh) where aV : IPoint3d
    {
      return Mesh.map<aV, Point3d>((FSharpFunc<aV, Point3d>) new Mesh.LocalizePoint<aV>(codsys), mesh);
    }

    /// <summary>
    /// indexmap gives each old vertex index its new index, or -1 if the vertex was dropped. A facet
    /// that touches a dropped vertex gets a -1 corner, and IsValidFacet then removes it.
    /// </summary>
    internal static Facet remapFacet(Immutarray<int> indexmap, Facet f)
    {
      return new Facet(indexmap[f.vtx1], indexmap[f.vtx2], indexmap[f.vtx3]);
    }

    /// <summary>
    /// Gives a vertex that passes the filter the next new index from num, and -1 to one that does
    /// not.
    /// </summary>
    internal static int mk<aV>(FSharpFunc<aV, bool> filter, FSharpRef<int> num, aV v) where aV : IPoint3d
    {
      if (!filter.Invoke(v))
        return -1;
      int index = num.contents;
      num.contents = index + 1;
      return index;
    }

    /// <summary>
    /// True when old vertex index i was kept, that is, when its mapped index is not -1.
    /// </summary>
    [System.Serializable]
    internal class IsMappedIndex : FSharpFunc<int, bool>
    {
      public Immutarray<int> indexmap;

      internal IsMappedIndex(Immutarray<int> indexmap)
      {
        this.indexmap = indexmap;
      }

      public override bool Invoke(int i)
      {
        return !this.indexmap[i].Equals(-1);
      }
    }

    /// <summary>
    /// A facet is valid only when none of its three indices is -1.
    /// </summary>
    [System.Serializable]
    internal class IsValidFacet : FSharpFunc<Facet, bool>
    {
      internal IsValidFacet()
      {
      }

      public override bool Invoke(Facet f)
      {
        return !(f.vtx1 == -1 || f.vtx2 == -1 || f.vtx3 == -1);
      }
    }

    /// <summary>
    /// Example: with four vertices where the filter rejects only the second, indexmap is
    /// [0,-1,1,2]. Facet (0,1,2) becomes (0,-1,1) and is dropped, while facet (0,2,3) becomes
    /// (0,1,2) and is kept.
    /// </summary>
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static Mesh<aV> filterByVertex<aV>(FSharpFunc<aV, bool> filter, IMesh<aV> mesh) where aV : IPoint3d
    {
      // num counts the kept vertices. mk reads and advances it in vertex order, so the kept
      // vertices get new indices 0,1,2,… in their original order.
      FSharpRef<int> num = new FSharpRef<int>(0);
      Immutarray<aV> immutarray1 = mesh.Vertices;
      aV[] array1 = immutarray1.__RAW_ARRAY__ ?? throw new System.ArgumentNullException("array");
      int length1 = array1.Length;
      int[] indexmap1 = new int[length1];
      int num1;
      int index = 0;
      for (num1 = length1 - 1; index <= num1; ++index)
        indexmap1[index] = Mesh.mk<aV>(filter, num, array1[index]);
      Immutarray<int> indexmap = new Immutarray<int>(indexmap1);
      // The old indices 0..n-1, or an empty range when the mesh has no vertices. Filtering them
      // with IsMappedIndex leaves the kept old indices in ascending order, which is the same order
      // mk numbered them in.
      Immutarray<int> immutarray2 = new Immutarray<int>(SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, indexmap.Length - 1))));
      FSharpFunc<int, bool> predicate = (FSharpFunc<int, bool>) new Mesh.IsMappedIndex(indexmap);
      Immutarray<int> immutarray3 = new Immutarray<int>(ArrayModule.Filter<int>(predicate, immutarray2.__RAW_ARRAY__));
      int[] array2 = immutarray3.__RAW_ARRAY__;
      if (array2 == null)
        throw new System.ArgumentNullException("array");
      int length2 = array2.Length;
      aV[] result = new aV[length2];
      int num2 = 0;
      int num3;
      // Position k of the result receives the vertex that mk numbered k, so the new vertex array
      // agrees with indexmap.
      for (num3 = length2 - 1; num2 <= num3; ++num2)
      {
        aV[] objArray = result;
        int index1 = num2;
        Immutarray<aV> immutarray4 = mesh.Vertices;
        int index2 = array2[num2];
        aV obj = immutarray4[index2];
        objArray[index1] = obj;
      }
      Immutarray<aV> immutarray5 = new Immutarray<aV>(result);
      Immutarray<Facet> immutarray6;
      Immutarray<Facet> immutarray7 = mesh.Facets;
      Facet[] array3 = immutarray7.__RAW_ARRAY__;
      if (array3 == null)
        throw new System.ArgumentNullException("array");
      int length3 = array3.Length;
      Facet[] facetArray1 = new Facet[length3];
      int num4 = 0;
      int num5;
      // Every facet is renumbered first; the filter on the next lines then drops those with a -1
      // corner.
      for (num5 = length3 - 1; num4 <= num5; ++num4)
        facetArray1[num4] = Mesh.remapFacet(indexmap, array3[num4]);
      Immutarray<Facet> immutarray8 = new Immutarray<Facet>(facetArray1);
      FSharpFunc<Facet, bool> predicate1 = (FSharpFunc<Facet, bool>) new Mesh.IsValidFacet();
      Immutarray<Facet> array4 = new Immutarray<Facet>(ArrayModule.Filter<Facet>(predicate1, immutarray8.__RAW_ARRAY__));
      immutarray6 = array4;
      return new Mesh<aV>(immutarray5, immutarray6);
    }

    /// <summary>
    /// Same renumbering as remapFacet, but it reads a plain int array.
    /// </summary>
    internal static Facet remapFacetByArray(int[] indexmap, Facet f)
    {
      return new Facet(indexmap[f.vtx1], indexmap[f.vtx2], indexmap[f.vtx3]);
    }

    /// <summary>
    /// Lists a facet's three vertex indices so that Collect can flatten all kept facets into one
    /// index sequence.
    /// </summary>
    [System.Serializable]
    internal class FacetVertices : FSharpFunc<Facet, int[]>
    {
      internal FacetVertices()
      {
      }

      public override int[] Invoke(Facet f)
      {
        return new int[3]{ f.vtx1, f.vtx2, f.vtx3 };
      }
    }

    /// <summary>
    /// Keeps the facets that pass the filter and only the vertices they use. Example: kept facets
    /// (5,2,7) and (2,7,9) use vertices [5,2,7,9], which become 0..3, so the facets turn into
    /// (0,1,2) and (1,2,3).
    /// </summary>
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static Mesh<aV> filterByFacet<aV>(FSharpFunc<Facet, bool> filter, IMesh<aV> mesh) where aV : IPoint3d
    {
      Immutarray<Facet> immutarray1;
      Immutarray<Facet> immutarray2 = mesh.Facets;
      immutarray1 = new Immutarray<Facet>(ArrayModule.Filter<Facet>(filter, immutarray2.__RAW_ARRAY__));
      // Distinct keeps the first appearance of each index, so the new vertices are ordered by
      // where they first occur in the kept facets.
      int[] usedVtxs1 = SeqModule.ToArray<int>(SeqModule.Distinct<int>(SeqModule.Collect<Facet, int[], int>((FSharpFunc<Facet, int[]>) new Mesh.FacetVertices(), (IEnumerable<Facet>) immutarray1)));
      if (usedVtxs1 == null)
        throw new System.ArgumentNullException("array");
      int length1 = usedVtxs1.Length;
      aV[] result1 = new aV[length1];
      int num1 = 0;
      int num2;
      for (num2 = length1 - 1; num1 <= num2; ++num1)
      {
        aV[] objArray = result1;
        int index1 = num1;
        Immutarray<aV> immutarray3 = mesh.Vertices;
        int index2 = usedVtxs1[num1];
        aV obj = immutarray3[index2];
        objArray[index1] = obj;
      }
      aV[] array = result1;
      // The old-to-new map starts at -1 for every vertex. Entries that stay -1 are never read,
      // because kept facets only name used vertices.
      int[] array1 = ArrayModule.Create<int>(mesh.Vertices.Length, -1);
      // StoreIndex writes each used vertex's position in usedVtxs1 into array1 at that vertex's
      // old index, which inverts the used-vertex list.
      SeqModule.IterateIndexed<int>((FSharpFunc<int, FSharpFunc<int, Unit>>) new Mesh.StoreIndex(array1), (IEnumerable<int>) usedVtxs1);
      int[] indexmap = array1;
      Immutarray<Facet> immutarray4;
      Immutarray<Facet> immutarray5 = immutarray1;
      Facet[] facets = immutarray5.__RAW_ARRAY__;
      if (facets == null)
        throw new System.ArgumentNullException("array");
      int length2 = facets.Length;
      Facet[] facetArray1 = new Facet[length2];
      int num3 = 0;
      int num4;
      for (num4 = length2 - 1; num3 <= num4; ++num3)
        facetArray1[num3] = Mesh.remapFacetByArray(indexmap, facets[num3]);
      Immutarray<Facet> immutarray6 = new Immutarray<Facet>(facetArray1);
      immutarray4 = immutarray6;
      return new Mesh<aV>(new Immutarray<aV>(array), immutarray4);
    }

    /// <summary>
    /// Reports one progress step per triangle, then resolves each corner to a vertex index.
    /// Resolving a corner may append it as a new vertex.
    /// </summary>
    internal static Facet toFacet(IProgressToken token, FSharpFunc<Point3d, int> getVertexIndex, double step, Triangle<Point3d> tri)
    {
      token.Notify(step);
      return new Facet(getVertexIndex.Invoke(tri.p1), getVertexIndex.Invoke(tri.p2), getVertexIndex.Invoke(tri.p3));
    }

    /// <summary>
    /// Carries the vertex array so that each facet of toTris3d can be turned into a Point3d
    /// triangle.
    /// </summary>
    [System.Serializable]
    internal class FacetToTriangle3d<aV> : FSharpFunc<Facet, Triangle<Point3d>> where aV : IPoint3d
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Immutarray<aV> points;

      internal FacetToTriangle3d(Immutarray<aV> points)
      {
        this.points = points;
      }

      public override Triangle<Point3d> Invoke(Facet facet)
      {
        Triangle<aV> triangle = FacetModule.toTriangle<aV>(this.points, facet);
        return triangle.To3d();
      }
    }

    /// <summary>
    /// One triangle per facet, in facet order, with each corner's position only.
    /// </summary>
    public static Soup<Triangle<Point3d>> toTris3d<aV>(IMesh<aV> mesh) where aV : IPoint3d
    {
      return new Soup<Triangle<Point3d>>(ArrayModule.Map<Facet, Triangle<Point3d>>(new Mesh.FacetToTriangle3d<aV>(mesh.Vertices), mesh.Facets.__RAW_ARRAY__));
    }

    /// <summary>
    /// vertices and dic are shared with BuildFromTris, which reads vertices only after all facets
    /// are built. Positions that are equal under Point3d's equality and hashing share one index. A
    /// new position is appended and gets index Count - 1, so dic and vertices grow together.
    /// </summary>
    [System.Serializable]
    internal class GetVertexIndex : FSharpFunc<Point3d, int>
    {
      public List<Point3d> vertices;
      public Dictionary<Point3d, int> dic;

      internal GetVertexIndex(List<Point3d> vertices, Dictionary<Point3d, int> dic)
      {
        this.vertices = vertices;
        this.dic = dic;
      }

      public override int Invoke(Point3d pos)
      {
        int num = 0;
        bool flag = this.dic.TryGetValue(pos, out num);
        int index = num;
        if (flag)
          return index;
        this.vertices.Add(pos);
        this.dic.Add(pos, this.vertices.Count - 1);
        return this.vertices.Count - 1;
      }
    }

    /// <summary>
    /// Nothing is built until the returned Progress runs BuildFromTris with a token.
    /// </summary>
    public static Progress<Mesh<Point3d>> ofTris3dProgressive(Soup<Triangle<Point3d>> tris)
    {
      return new Progress<Mesh<Point3d>>((FSharpFunc<IProgressToken, Mesh<Point3d>>) new Mesh.BuildFromTris(tris));
    }

    [System.Serializable]
    internal class BuildFromTris : FSharpFunc<IProgressToken, Mesh<Point3d>>
    {
      public Soup<Triangle<Point3d>> tris;

      internal BuildFromTris(Soup<Triangle<Point3d>> tris)
      {
        this.tris = tris;
      }

      public override Mesh<Point3d> Invoke(IProgressToken token)
      {
        List<Point3d> vertices = new List<Point3d>();
        Dictionary<Point3d, int> dic = new Dictionary<Point3d, int>();
        FSharpFunc<Point3d, int> get_vertexId = (FSharpFunc<Point3d, int>) new Mesh.GetVertexIndex(vertices, dic);
        // With n triangles, each one reports 1/n, so the n notifications add up to 1. With no
        // triangles the step is infinite, but Notify is never called.
        double step = 1.0 / this.tris.items.Length;
        Immutarray<Triangle<Point3d>> immutarray1 = this.tris.items;
        Triangle<Point3d>[] array = immutarray1.__RAW_ARRAY__;
        if (array == null)
          throw new System.ArgumentNullException("array");
        int length = array.Length;
        Facet[] facetArray = new Facet[length];
        int num1 = 0;
        int num2;
        for (num2 = length - 1; num1 <= num2; ++num1)
          facetArray[num1] = Mesh.toFacet(token, get_vertexId, step, array[num1]);
        Immutarray<Facet> immutarray2 = new Immutarray<Facet>(facetArray);
        Facet[] facets = immutarray2.__RAW_ARRAY__;
        // The vertex list is read only after the loop, because toFacet fills it while the facets
        // are built.
        return new Mesh<Point3d>(vertices.ToArray(), facets);
      }
    }

    /// <summary>
    /// Indices below mesh1's facet count return mesh1's facets unchanged. Any other index i selects
    /// mesh2's facet i minus that count, renumbered through vtxmap.
    /// </summary>
    internal static Facet mergedFacet<aV>(IMesh<aV> mesh1, IMesh<aV> mesh2, int[] vtxmap, int i) where aV : IPoint3d
    {
      if (i < mesh1.Facets.Length)
        return mesh1.Facets[i];
      Facet facet = mesh2.Facets[i - mesh1.Facets.Length];
      return new Facet(vtxmap[facet.vtx1], vtxmap[facet.vtx2], vtxmap[facet.vtx3]);
    }

    /// <summary>
    /// A mesh2 vertex the merge map sends to a mesh1 vertex takes that index; any other takes the
    /// next index after the vertices already placed.
    /// </summary>
    internal static int mo(FSharpFunc<int, FSharpOption<int>> vtxMergeMap, FSharpRef<int> index, int i)
    {
      // In merge the counter starts at mesh1's vertex count, so unmerged mesh2 vertices are
      // numbered after all of mesh1's.
      FSharpOption<int> merged = vtxMergeMap.Invoke(i);
      if (merged != null)
        return merged.Value;
      int next = index.contents;
      index.contents = next + 1;
      return next;
    }

    /// <summary>
    /// vtxMergeMap is called twice per mesh2 vertex, once in mo and once in IsUnmerged, so it must
    /// answer the same both times. Its Some values are used directly as mesh1 indices. Example:
    /// mesh1 has 4 vertices and mesh2 has 3, and only vertex 1 maps to 2. Then vtxmap is [4,2,5]
    /// and mesh2's vertices 0 and 2 are appended.
    /// </summary>
    [CompilationArgumentCounts(new int[] {1, 1, 1})]
    public static Mesh<aV> merge<aV>(FSharpFunc<int, FSharpOption<int>> vtxMergeMap, IMesh<aV> mesh1, IMesh<aV> mesh2) where aV : IPoint3d
    {
      FSharpRef<int> index = new FSharpRef<int>(mesh1.Vertices.Length);

      int[] vtxmap;
      int count1 = mesh2.Vertices.Length;
      if (count1 < 0)
        throw new System.ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count");
      int[] array = new int[count1];
      int num1;
      int index1 = 0;
      for (num1 = count1 - 1; index1 <= num1; ++index1)
        array[index1] = Mesh.mo(vtxMergeMap, index, index1);
      vtxmap = array;
      Mesh.Mesh2Vertex<aV> v = new Mesh.Mesh2Vertex<aV>(mesh2);
      Mesh.IsUnmerged predicate = new Mesh.IsUnmerged(vtxMergeMap);
      FSharpList<int> fsharpList = SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, mesh2.Vertices.Length - 1)));
      // Unmerged mesh2 vertices in ascending order. This is the order in which mo gave them new
      // indices, so their positions after mesh1's vertices match vtxmap.
      IEnumerable<aV> source1 = SeqModule.Map<int, aV>((FSharpFunc<int, aV>) v, SeqModule.Filter<int>((FSharpFunc<int, bool>) predicate, (IEnumerable<int>) fsharpList));
      Immutarray<aV> vertices = mesh1.Vertices;
      aV[] localVertices = SeqModule.ToArray<aV>(SeqModule.Append<aV>((IEnumerable<aV>) vertices, source1));
      int count2 = mesh1.Facets.Length + mesh2.Facets.Length;
      if (count2 < 0)
        throw new System.ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count");
      Facet[] facetArray = new Facet[count2];
      int num2;
      int index2 = 0;
      for (num2 = count2 - 1; index2 <= num2; ++index2)
        facetArray[index2] = Mesh.mergedFacet<aV>(mesh1, mesh2, vtxmap, index2);
      Facet[] localFacets = facetArray;
      return new Mesh<aV>(localVertices, localFacets);
    }

    /// <summary>
    /// Adds n to all three vertex indices.
    /// </summary>
    internal static Facet shiftFacet(int n, Facet f)
    {
      return new Facet(f.vtx1 + n, f.vtx2 + n, f.vtx3 + n);
    }

    /// <summary>
    /// Adds v0 to all three vertex indices.
    /// </summary>
    internal static Facet offsetFacet(int v0, Facet f)
    {
      return new Facet(v0 + f.vtx1, v0 + f.vtx2, v0 + f.vtx3);
    }

    /// <summary>
    /// Offsets mesh i's facets by indices[i], the total vertex count of all the meshes before it in
    /// the concatenated vertex array.
    /// </summary>
    internal static Immutarray<Facet> shiftedFacets<aV>(Mesh<aV>[] meshes, int[] indices, int i) where aV : IPoint3d
    {
      int shift = indices[i];
      Immutarray<Facet> facets1 = meshes[i].facets;
      Facet[] array = facets1.__RAW_ARRAY__ ?? throw new System.ArgumentNullException("array");
      int length = array.Length;
      Facet[] facetArray = new Facet[length];
      int num1;
      int index = 0;
      for (num1 = length - 1; index <= num1; ++index)
        facetArray[index] = Mesh.offsetFacet(shift, array[index]);
      Immutarray<Facet> immutarray = new Immutarray<Facet>(facetArray);
      Facet[] facets2 = immutarray.__RAW_ARRAY__;
      return new Immutarray<Facet>(facets2);
    }

    /// <summary>
    /// Called with a sequence position i and the element idx at that position, it stores array[idx]
    /// = i.
    /// </summary>
    [System.Serializable]
    internal class StoreIndex : OptimizedClosures.FSharpFunc<int, int, Unit>
    {
      public int[] array;

      internal StoreIndex(int[] array)
      {
        this.array = array;
      }

      public override Unit Invoke(int i, int idx)
      {
        this.array[idx] = i;
        return (Unit) null;
      }
    }

    /// <summary>
    /// Vertex arrays are joined in order, and each mesh's facets are shifted by the number of
    /// vertices that precede it. Example: vertex counts [3,4,2] give offsets [0,3,7]. An empty
    /// input yields an empty mesh.
    /// </summary>
    public static Mesh<aV> concat<aV>(Mesh<aV>[] meshes) where aV : IPoint3d
    {
      Immutarray<aV> immutarray1;
      IEnumerable<Immutarray<aV>> source1 = SeqModule.Map<Mesh<aV>, Immutarray<aV>>((FSharpFunc<Mesh<aV>, Immutarray<aV>>) new Mesh.MeshVertices<aV>(), (IEnumerable<Mesh<aV>>) meshes);
      Immutarray<aV> immutarray2 = new Immutarray<aV>(ArrayModule.Concat<aV>(SeqModule.Map<Immutarray<aV>, aV[]>((FSharpFunc<Immutarray<aV>, aV[]>) new Mesh.VertexArray<aV>(), (IEnumerable<Immutarray<aV>>) source1)));
      immutarray1 = immutarray2;
      if (meshes == null)
        throw new System.ArgumentNullException("array");
      int length = meshes.Length;
      int[] vertexCounts = new int[length];
      int num1;
      int index1 = 0;
      for (num1 = length - 1; index1 <= num1; ++index1)
      {
        int[] numArray = vertexCounts;
        int index2 = index1;
        Mesh<aV> mesh = meshes[index1];
        int length1 = mesh.vertices.Length;
        numArray[index2] = length1;
      }
      int[] source2Index = ArrayModule.ZeroCreate<int>(vertexCounts.Length);
      // Prefix sum: each offset is the previous offset plus the previous mesh's vertex count, and
      // the first offset stays 0.
      for (int index2 = 1; index2 < source2Index.Length; ++index2)
        source2Index[index2] = source2Index[index2 - 1] + vertexCounts[index2 - 1];
      int count = meshes.Length;
      if (count < 0)
        throw new System.ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count");
      Immutarray<Facet>[] immutarrayArray = new Immutarray<Facet>[count];
      int num2;
      int index3 = 0;
      for (num2 = count - 1; index3 <= num2; ++index3)
        immutarrayArray[index3] = Mesh.shiftedFacets<aV>(meshes, source2Index, index3);
      Immutarray<Facet>[] source2 = immutarrayArray;
      IEnumerable<Immutarray<Facet>> source3 = (IEnumerable<Immutarray<Facet>>) source2;
      Immutarray<Facet> immutarray3 = new Immutarray<Facet>(ArrayModule.Concat<Facet>(SeqModule.Map<Immutarray<Facet>, Facet[]>((FSharpFunc<Immutarray<Facet>, Facet[]>) new Mesh.FacetArray(), source3)));
      Immutarray<Facet> immutarray4 = immutarray3;
      return new Mesh<aV>(immutarray1, immutarray4);
    }

    /// <summary>
    /// Normalizes each summed vector and stores it at the same vertex index.
    /// </summary>
    [System.Serializable]
    internal class SetNormalizedNormal : OptimizedClosures.FSharpFunc<int, Vector3d, Unit>
    {
      public Vector3d[] vertexNormals;

      internal SetNormalizedNormal(Vector3d[] vertexNormals)
      {
        this.vertexNormals = vertexNormals;
      }

      public override Unit Invoke(int i, Vector3d nrm)
      {
        this.vertexNormals[i] = nrm.Normalize();
        return (Unit) null;
      }
    }

    /// <summary>
    /// Gives every vertex the normalized sum of the cross products of the facets around it, so a
    /// larger facet weighs more; the facets are kept.
    /// </summary>
    public static Mesh<PointNormal3d> toSmooth<aV>(IMesh<aV> mesh) where aV : IPoint3d
    {
      // Sums are indexed by vertex. A vertex that no facet uses keeps the default vector.
      Vector3d[] sums = new Vector3d[mesh.Vertices.Length];
      foreach (Facet f in mesh.Facets)
      {
        Triangle<Point3d> tri = FacetModule.toTriangle3d<aV>(mesh.Vertices, f);
        // The Vector3d product of the edges p2-p1 and p3-p1. Every facet adds this same vector to
        // each of its three corners.
        Vector3d n = (tri.p2 - tri.p1) * (tri.p3 - tri.p1);
        sums[f.vtx1] = sums[f.vtx1] + n;
        sums[f.vtx2] = sums[f.vtx2] + n;
        sums[f.vtx3] = sums[f.vtx3] + n;
      }
      Vector3d[] normals = new Vector3d[sums.Length];
      ArrayModule.IterateIndexed<Vector3d>(new Mesh.SetNormalizedNormal(normals), sums);
      PointNormal3d[] points = ArrayModule.MapIndexed<aV, PointNormal3d>(new Mesh.ToPointNormal<aV>(normals), mesh.Vertices.__RAW_ARRAY__);
      return new Mesh<PointNormal3d>(new Immutarray<PointNormal3d>(points), mesh.Facets);
    }

    /// <summary>
    /// Pairs vertex i's position with normals[i], so the normal array and the vertex array must
    /// have the same length and order.
    /// </summary>
    [System.Serializable]
    internal class ToPointNormal<aV> : OptimizedClosures.FSharpFunc<int, aV, PointNormal3d> where aV : IPoint3d
    {
      public Vector3d[] normals;

      internal ToPointNormal(Vector3d[] normals)
      {
        this.normals = normals;
      }

      public override PointNormal3d Invoke(int i, aV p)
      {
        return new PointNormal3d(this.normals[i], ((IPoint3d) p).Position);
      }
    }

    /// <summary>
    /// Reads a mesh2 vertex by index; merge uses it to build the vertices appended after mesh1's.
    /// </summary>
    [System.Serializable]
    internal class Mesh2Vertex<aV> : FSharpFunc<int, aV> where aV : IPoint3d
    {
      public IMesh<aV> mesh2;

      internal Mesh2Vertex(IMesh<aV> mesh2)
      {
        this.mesh2 = mesh2;
      }

      public override aV Invoke(int vid)
      {
        return this.mesh2.Vertices[vid];
      }
    }

    /// <summary>
    /// True when the merge map returns None for the vertex, so the vertex is appended as a new
    /// vertex.
    /// </summary>
    [System.Serializable]
    internal class IsUnmerged : FSharpFunc<int, bool>
    {
      public FSharpFunc<int, FSharpOption<int>> vtxMergeMap;

      internal IsUnmerged(FSharpFunc<int, FSharpOption<int>> vtxMergeMap)
      {
        this.vtxMergeMap = vtxMergeMap;
      }

      public override bool Invoke(int vid)
      {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(this.vtxMergeMap.Invoke(vid), (FSharpOption<int>) null);
      }
    }

    /// <summary>
    /// Reads a mesh's vertex array; concat uses it to gather all vertex arrays before joining them.
    /// </summary>
    [System.Serializable]
    internal class MeshVertices<aV> : FSharpFunc<Mesh<aV>, Immutarray<aV>> where aV : IPoint3d
    {
      internal MeshVertices()
      {
      }

      public override Immutarray<aV> Invoke(Mesh<aV> m)
      {
        return m.vertices;
      }
    }

    /// <summary>
    /// Exposes the raw array behind an Immutarray so that Concat can join the vertex arrays.
    /// </summary>
    [System.Serializable]
    internal class VertexArray<aV> : FSharpFunc<Immutarray<aV>, aV[]> where aV : IPoint3d
    {
      internal VertexArray()
      {
      }

      public override aV[] Invoke(Immutarray<aV> b)
      {
        return b.__RAW_ARRAY__;
      }
    }

    /// <summary>
    /// Exposes the raw facet array behind an Immutarray so that Concat can join the shifted facet
    /// arrays.
    /// </summary>
    [System.Serializable]
    internal class FacetArray : FSharpFunc<Immutarray<Facet>, Facet[]>
    {
      internal FacetArray()
      {
      }

      public override Facet[] Invoke(Immutarray<Facet> a)
      {
        return a.__RAW_ARRAY__;
      }
    }
  }
}
