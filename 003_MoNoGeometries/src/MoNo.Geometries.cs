/*
 * Defines the pieces of an indexed triangle mesh: value types for a triangle of three integer
 * vertex numbers and for a packed facet-plus-edge-slot handle, an immutable mesh with a lazily
 * cached bounding box, and linked half-edge face and edge classes. Both structs order, compare and
 * hash purely by their integer fields. Half-edge links are filled in after construction from
 * inside the assembly. The closing extension methods wrap .NET delegates as F# functions and
 * forward to the Polyline and Mesh modules.
 */
namespace MoNo.Geometries
{
  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public struct Facet : System.IEquatable<Facet>, System.Collections.IStructuralEquatable, System.IComparable<Facet>, System.IComparable, System.Collections.IStructuralComparable
  {
    /// <summary>
    /// The three vertex numbers in winding order; equality, ordering and hashing are all
    /// order-sensitive, so (0,1,2) and (1,2,0) are different facets.
    /// </summary>
    internal int vtx1;
    internal int vtx2;
    internal int vtx3;

    /// <summary>
    /// Lexicographic order: vtx1 decides, then vtx2, then vtx3. Example: (1,5,0) vs (1,3,9) ties on
    /// vtx1, then 5 &gt; 3 gives 1 without looking at vtx3.
    /// </summary>
    public int CompareTo(Facet obj)
    {
      ref Facet other = ref obj;
      int left = this.vtx1;
      int right = other.vtx1;
      // Nested comparisons yield exactly -1, 0 or 1 with no subtraction, so extreme values such as
      // int.MinValue against 1 cannot overflow into the wrong sign.
      int result1 = left >= right ? (left <= right ? 0 : 1) : -1;
      int result2;
      if (result1 == 0)
      {
        left = this.vtx2;
        right = other.vtx2;
        result2 = left >= right ? (left <= right ? 0 : 1) : -1;
      }
      else
        result2 = result1;
      int result3;
      if (result2 == 0)
      {
        left = this.vtx3;
        right = other.vtx3;
        result3 = left >= right ? (left <= right ? 0 : 1) : -1;
      }
      else
        result3 = result2;
      return result3;
    }

    /// <summary>
    /// Unboxes without a type test, so a non-Facet argument throws InvalidCastException and null
    /// throws NullReferenceException.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo((Facet) obj);

    /// <summary>
    /// The comparer argument is ignored; the ordering is the same field-by-field one as
    /// CompareTo(Facet).
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
      Facet facet = (Facet) obj;
      ref Facet other = ref facet;
      int left = this.vtx1;
      int right = other.vtx1;
      int result1 = left >= right ? (left <= right ? 0 : 1) : -1;
      int result2;
      if (result1 == 0)
      {
        left = this.vtx2;
        right = other.vtx2;
        result2 = left >= right ? (left <= right ? 0 : 1) : -1;
      }
      else
        result2 = result1;
      int result3;
      if (result2 == 0)
      {
        left = this.vtx3;
        right = other.vtx3;
        result3 = left >= right ? (left <= right ? 0 : 1) : -1;
      }
      else
        result3 = result2;
      return result3;
    }

    /// <summary>
    /// Folds vtx3, then vtx2, then vtx1 into the accumulator, each step mixing the previous value
    /// by a left shift of 6 and an arithmetic right shift of 2 before adding the field and the
    /// constant. The first step, from 0, gives just the constant plus vtx3. The comparer is
    /// ignored.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      int hash = 0;
      hash = -1640531527 + (this.vtx3 + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (this.vtx2 + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (this.vtx1 + ((hash << 6) + (hash >> 2)));
      return hash;
    }

    /// <summary>
    /// Hashes only the three fields that Equals compares, so equal facets always hash alike.
    /// </summary>
    public override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// Unlike CompareTo(object), this returns false for null or any non-Facet instead of throwing.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
      if (!Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Facet>(obj))
        return false;
      Facet facet = (Facet) obj;
      ref Facet other = ref facet;
      return this.vtx1 == other.vtx1 && this.vtx2 == other.vtx2 && this.vtx3 == other.vtx3;
    }

    /// <summary>
    /// No checks: negative or repeated vertex numbers are stored as given.
    /// </summary>
    public Facet(int vtx1, int vtx2, int vtx3)
    {
      this.vtx1 = vtx1;
      this.vtx2 = vtx2;
      this.vtx3 = vtx3;
    }

    public int Vertex1 => this.vtx1;

    public int Vertex2 => this.vtx2;

    public int Vertex3 => this.vtx3;

    /// <summary>
    /// The edges run vtx1→vtx2, vtx2→vtx3, vtx3→vtx1, so Edge3 closes the loop back to the first
    /// vertex.
    /// </summary>
    public Edge Edge1 => new Edge(this.vtx1, this.vtx2);

    public Edge Edge2 => new Edge(this.vtx2, this.vtx3);

    public Edge Edge3 => new Edge(this.vtx3, this.vtx1);

    /// <summary>
    /// Builds a new array on every access, so writing into it never changes the facet.
    /// </summary>
    public int[] Vertices => new int[3]
    {
      this.vtx1,
      this.vtx2,
      this.vtx3
    };

    public Edge[] Edges => new Edge[3]
    {
      new Edge(this.vtx1, this.vtx2),
      new Edge(this.vtx2, this.vtx3),
      new Edge(this.vtx3, this.vtx1)
    };

    /// <summary>
    /// Only 0, 1 and 2 are valid; anything else throws a plain System.Exception rather than an
    /// argument exception.
    /// </summary>
    public int GetVertex(int i)
    {
      switch (i)
      {
        case 0:
          return this.vtx1;
        case 1:
          return this.vtx2;
        case 2:
          return this.vtx3;
        default:
          throw new System.Exception("Invalid Index");
      }
    }

    /// <summary>
    /// Edge i starts at vertex i and ends at vertex (i+1) mod 3, matching Edge1 to Edge3 and the
    /// Edges array.
    /// </summary>
    public Edge GetEdge(int i)
    {
      switch (i)
      {
        case 0:
          return new Edge(this.vtx1, this.vtx2);
        case 1:
          return new Edge(this.vtx2, this.vtx3);
        case 2:
          return new Edge(this.vtx3, this.vtx1);
        default:
          throw new System.Exception("Invalid Index");
      }
    }

    /// <summary>
    /// (a,b,c) becomes (c,b,a), flipping the winding while keeping vtx2 in place; reversing twice
    /// restores the original.
    /// </summary>
    public Facet Reverse() => new Facet(this.vtx3, this.vtx2, this.vtx1);

    public override string ToString() => string.Format("Facet ({0}, {1}, {2})", (object) this.vtx1, (object) this.vtx2, (object) this.vtx3);

    public bool Equals(Facet obj)
    {
      ref Facet other = ref obj;
      return this.vtx1 == other.vtx1 && this.vtx2 == other.vtx2 && this.vtx3 == other.vtx3;
    }

    /// <summary>
    /// Returns false for null or other types before unboxing, so it never throws.
    /// </summary>
    public override bool Equals(object obj) => Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Facet>(obj) && this.Equals((Facet) obj);
  }
}

namespace MoNo.Geometries
{
  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public struct FacetEdge : System.IEquatable<FacetEdge>, System.Collections.IStructuralEquatable, System.IComparable<FacetEdge>, System.IComparable, System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Packs the facet number into the upper bits and the edge slot into the low two bits.
    /// </summary>
    internal int data;

    /// <summary>
    /// Because the facet sits above the slot, ordering by data sorts by facet first, then slot, for
    /// non-negative facets.
    /// </summary>
    public int CompareTo(FacetEdge obj)
    {
      ref FacetEdge other = ref obj;
      int left = this.data;
      int right = other.data;
      if (left < right)
        return -1;
      return left > right ? 1 : 0;
    }

    public int CompareTo(object obj) => this.CompareTo((FacetEdge) obj);

    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
      FacetEdge facetEdge = (FacetEdge) obj;
      ref FacetEdge other = ref facetEdge;
      int left = this.data;
      int right = other.data;
      if (left < right)
        return -1;
      return left > right ? 1 : 0;
    }

    /// <summary>
    /// A single mixing step of the same scheme Facet uses; the comparer is ignored.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      int hash = 0;
      hash = -1640531527 + (this.data + ((hash << 6) + (hash >> 2)));
      return hash;
    }

    public override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
      if (!Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<FacetEdge>(obj))
        return false;
      FacetEdge facetEdge = (FacetEdge) obj;
      ref FacetEdge other = ref facetEdge;
      return this.data == other.data;
    }

    internal FacetEdge(int data) => this.data = data;

    /// <summary>
    /// Example: facet 5, index 2 gives 5&lt;&lt;2 = 20, then 20|2 = 22. The index is masked to two
    /// bits, so 4 becomes 0 and 3 is accepted. The facet must fit in 30 bits to be read back
    /// intact.
    /// </summary>
    public FacetEdge(int facet, int index)
      : this(facet << 2 | index & 3)
    {
    }

    public int Data => this.data;

    /// <summary>
    /// The shift is arithmetic, so Null (data -1) reads back as Facet -1 with Index 3.
    /// </summary>
    public int Facet => this.data >> 2;

    public int Index => this.data & 3;

    /// <summary>
    /// Steps the slot 0→1→2→0 within the same facet. Example: data 22 (facet 5, slot 2) gives
    /// (2+1)%3 = 0, so data 20. Prev adds 2 mod 3, giving 0→2, 1→0, 2→1.
    /// </summary>
    public FacetEdge Next => new FacetEdge(this.data >> 2, ((this.data & 3) + 1) % 3);

    public FacetEdge Prev => new FacetEdge(this.data >> 2, ((this.data & 3) + 2) % 3);

    /// <summary>
    /// The sentinel -1 differs from every handle built from a facet in 0..2^29-1, since those all
    /// have non-negative data.
    /// </summary>
    public static FacetEdge Null => new FacetEdge(-1);

    public bool Equals(FacetEdge obj)
    {
      ref FacetEdge other = ref obj;
      return this.data == other.data;
    }

    public override bool Equals(object obj)
    {
      if (!Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<FacetEdge>(obj))
        return false;
      return this.Equals((FacetEdge) obj);
    }
  }
}

namespace MoNo.Geometries
{
  /// <summary>
  /// Holds vertices and facets as Immutarrays. The bounding box is computed on the first
  /// BoundingBox or BoundingSphere access and then reused.
  /// </summary>
  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class Mesh<TVertex> : IMesh<TVertex> where TVertex : IPoint3d
  {
    internal Immutarray<TVertex> vertices;
    internal Immutarray<Facet> facets;
    internal System.Lazy<Box3d> box;

    public Mesh(Immutarray<TVertex> vertices, Immutarray<Facet> facets)
    {
      this.vertices = vertices;
      this.facets = facets;
      // The closure captures this mesh, so the box is built from its vertices only when Value is
      // first read.
      this.box = Microsoft.FSharp.Control.LazyExtensions.Create(new Closures.GeometryClosures.MeshBoundingBox<TVertex> { @this = this });
    }

    public Mesh(TVertex[] vertices, Facet[] facets)
      : this(new Immutarray<TVertex>(vertices), new Immutarray<Facet>(facets))
    {
    }

    /// <summary>
    /// Converts both F# lists to arrays, then chains through the array constructor.
    /// </summary>
    public Mesh(Microsoft.FSharp.Collections.FSharpList<TVertex> vertices, Microsoft.FSharp.Collections.FSharpList<Facet> facets)
      : this(Microsoft.FSharp.Collections.ListModule.ToArray(vertices), Microsoft.FSharp.Collections.ListModule.ToArray(facets))
    {
    }

    public Immutarray<TVertex> Vertices => this.vertices;

    public Immutarray<Facet> Facets => this.facets;

    public Box3d BoundingBox => this.box.Value;

    /// <summary>
    /// Forces the same cached box and asks it for its sphere on each call.
    /// </summary>
    public Sphere3d BoundingSphere => this.box.Value.BoundingSphere;

    /// <summary>
    /// The explicit interface members return the same fields and cached box as the public ones.
    /// </summary>
    Immutarray<TVertex> IMesh<TVertex>.Vertices => this.vertices;

    Immutarray<Facet> IMesh<TVertex>.Facets => this.facets;

    Box3d IBoundary3d.BoundingBox => this.box.Value;

    Sphere3d IBoundary3d.BoundingSphere => this.box.Value.BoundingSphere;
  }
}

namespace MoNo.Geometries
{
  /// <summary>
  /// A face in a half-edge structure; isHole marks a hole face, and Head is one of its half-edges,
  /// assigned only from inside the assembly.
  /// </summary>
  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [Microsoft.FSharp.Core.Sealed]
  public sealed class HalfedgeFace<T>
  {
    internal bool isHole;
    internal Halfedge<T> _head;

    /// <summary>
    /// Head stays null until it is set internally.
    /// </summary>
    public HalfedgeFace(bool isHole) => this.isHole = isHole;

    public HalfedgeFace()
      : this(false)
    {
    }

    public bool IsHole => this.isHole;

    public Halfedge<T> Head
    {
      get => this._head;
      internal set => this._head = value;
    }
  }
}

namespace MoNo.Geometries
{
  /// <summary>
  /// Vertex and face are fixed at construction, while next, prev and pair start null and are linked
  /// later from inside the assembly.
  /// </summary>
  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [Microsoft.FSharp.Core.Sealed]
  public sealed class Halfedge<T>
  {
    internal HalfedgeVertex<T> vertex;
    internal HalfedgeFace<T> face;
    internal Halfedge<T> _next;
    internal Halfedge<T> _prev;
    internal Halfedge<T> _pair;

    public Halfedge(HalfedgeVertex<T> vertex, HalfedgeFace<T> face)
    {
      this.vertex = vertex;
      this.face = face;
    }

    /// <summary>
    /// Crosses to the paired half-edge, then steps forward along its face. It throws
    /// NullReferenceException if pair is not yet linked.
    /// </summary>
    public Halfedge<T> Right => this._pair._next;

    /// <summary>
    /// Steps back along this face, then crosses to that half-edge's pair. It throws
    /// NullReferenceException if prev is not yet linked.
    /// </summary>
    public Halfedge<T> Left => this._prev._pair;
  }
}

namespace MoNo
{
  /// <summary>
  /// Each method wraps the delegate in a Converter, turns it into an FSharpFunc and passes the
  /// upcast geometry to the matching module function.
  /// </summary>
  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [Microsoft.FSharp.Core.Sealed]
  [Microsoft.FSharp.Core.AbstractClass]
  public static class GeometriesExtensions
  {
    public static Geometries.Polyline<TBuilder> Map<TVertex, TBuilder>(
      this Geometries.Polyline<TVertex> @this,
      System.Func<TVertex, TBuilder> f)
      where TVertex : IPoint3d
      where TBuilder : IPoint3d
    {
      // The upcast to IPolyline selects the interface-based Polyline.map.
      return Geometries.Polyline.map<TVertex, TBuilder>(Microsoft.FSharp.Core.FSharpFunc<TVertex, TBuilder>.FromConverter(new System.Converter<TVertex, TBuilder>(f)), (Geometries.IPolyline<TVertex>) @this);
    }

    public static Geometries.Mesh<TBuilder> Map<TVertex, TBuilder>(
      this Geometries.Mesh<TVertex> @this,
      System.Func<TVertex, TBuilder> f)
      where TVertex : IPoint3d
      where TBuilder : IPoint3d
    {
      return Geometries.Mesh.map<TVertex, TBuilder>(Microsoft.FSharp.Core.FSharpFunc<TVertex, TBuilder>.FromConverter(new System.Converter<TVertex, TBuilder>(f)), (Geometries.IMesh<TVertex>) @this);
    }

    public static Geometries.Mesh<TVertex> FilterByVertex<TVertex>(
      this Geometries.Mesh<TVertex> @this,
      System.Func<TVertex, bool> f)
      where TVertex : IPoint3d
    {
      // Vertex selection itself happens in Mesh.filterByVertex; this only adapts the predicate.
      return Geometries.Mesh.filterByVertex<TVertex>(Microsoft.FSharp.Core.FSharpFunc<TVertex, bool>.FromConverter(new System.Converter<TVertex, bool>(f)), (Geometries.IMesh<TVertex>) @this);
    }

    public static Geometries.Mesh<TVertex> FilterByFacet<TVertex>(
      this Geometries.Mesh<TVertex> @this,
      System.Func<Geometries.Facet, bool> f)
      where TVertex : IPoint3d
    {
      // Same adaptation as FilterByVertex, but the predicate receives each Facet.
      return Geometries.Mesh.filterByFacet<TVertex>(Microsoft.FSharp.Core.FSharpFunc<Geometries.Facet, bool>.FromConverter(new System.Converter<Geometries.Facet, bool>(f)), (Geometries.IMesh<TVertex>) @this);
    }

    public static Geometries.Mesh<Point3f> ToPoint3fMesh(
      this Geometries.Mesh<PointNormal3f> @this)
    {
      // Maps every vertex through Point.ofPointNormal3f, reusing Mesh.map to keep the facets.
      return Geometries.Mesh.map<PointNormal3f, Point3f>(Microsoft.FSharp.Core.FSharpFunc<PointNormal3f, Point3f>.FromConverter(new System.Converter<PointNormal3f, Point3f>(Point.ofPointNormal3f)), (Geometries.IMesh<PointNormal3f>) @this);
    }
  }
}
