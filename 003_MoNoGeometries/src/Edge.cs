/*
 * Represents an undirected pair of integer vertex indices: the constructor stores the smaller
 * index in vertex1 and the larger in vertex2, so equality, hashing and ordering all see one
 * canonical form. Comparison orders edges by vertex1, then vertex2, and hashing and equality read
 * the same two fields, which lets edges serve as dictionary or sort keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace MoNo.Geometries {
  [Serializable][CompilationMapping(SourceConstructFlags.ObjectType)]
  public struct Edge : IEquatable<Edge>, System.Collections.IStructuralEquatable, IComparable<Edge>, IComparable, System.Collections.IStructuralComparable {
    internal int vertex1;
    internal int vertex2;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    internal int _vtx1 {
      get {
        return this.vertex1;
      }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    internal int _vtx2 {
      get {
        return this.vertex2;
      }
    }

    /// <summary>
    /// Lexicographic order: vertex1 decides unless equal, then vertex2; e.g. (1, 7) sorts before
    /// (2, 3), and (2, 3) before (2, 5).
    /// </summary>
    public int CompareTo(Edge obj) { 
      var tupledArg = this;
      var obj_1 = obj;
      var c = Operators.Compare(tupledArg.vertex1, obj_1.vertex1);

      if (c < 0) {
        return c;
      }
      else if (c > 0) {
        return c;
      }
      else {
        return Operators.Compare(tupledArg.vertex2, obj_1.vertex2);
      }
    }

    /// <summary>
    /// The argument must be a boxed Edge; anything else makes the cast throw.
    /// </summary>
    public int CompareTo(object obj) { 
      return CompareTo(((Edge)obj));
    }

    /// <summary>
    /// The comparer is never consulted, so the result matches CompareTo(Edge).
    /// </summary>
    public int CompareTo(object obj, IComparer comp) { 
      var tupledArg = this;
      var obj_1 = (((Edge)obj));
      var c = Operators.Compare(tupledArg.vertex1, obj_1.vertex1);

      if (c < 0) {
        return c;
      }
      else if (c > 0) {
        return c;
      }
      else {
        return Operators.Compare(tupledArg.vertex2, obj_1.vertex2);
      }
    }

    /// <summary>
    /// Folds vertex2 first, then vertex1, each step adding the value and a fixed constant to the
    /// previous hash shifted left 6 and right 2; the comparer is unused.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) { 
      var tupledArg = this;
      var hash = 0;
      var hash_1 = -1640531527 + (tupledArg.vertex2 + ((hash << 6) + (hash >> 2)));

      return -1640531527 + (tupledArg.vertex1 + ((hash_1 << 6) + (hash_1 >> 2)));
    }

    public override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Null or any non-Edge gives false; otherwise both stored vertices must match, and the
    /// comparer is ignored.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) { 
      if(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Edge>(obj)) {
        var tupledArg = this;
        var obj_1 = ((Edge)obj);

        if(tupledArg.vertex1 == obj_1.vertex1) {
          return tupledArg.vertex2 == obj_1.vertex2;
        }
        else {
          return false;
        }
      }
      else {
        return false;
      }
    }

    /// <summary>
    /// Sorting the pair here is what makes the edge undirected: new Edge(5, 2) stores (2, 5) and
    /// equals new Edge(2, 5). Equal inputs give a self-loop such as (3, 3).
    /// </summary>
    public Edge(int vtx1, int vtx2) {
      this.vertex1 = Operators.Min(vtx1, vtx2);
      this.vertex2 = Operators.Max(vtx1, vtx2);
    }

    public int Vertex1 {
      get {
        return this.vertex1;
      }
    }

    public int Vertex2 {
      get {
        return this.vertex2;
      }
    }

    public override string ToString() {
      return string.Format("Edge ({0}, {1})", this.vertex1, this.vertex2);
    }

    public bool Equals(Edge obj) {
      var tupledArg = this;
      var obj_1 = obj;

      if (tupledArg.vertex1 == obj_1.vertex1) {
        return tupledArg.vertex2 == obj_1.vertex2;
      }
      else {
        return false;
      }
    }

    public override bool Equals(object obj) { 
      if(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Edge>(obj)) {
        return Equals((Edge)obj);
      }
      else {
        return false;
      }
    }
  }
}
