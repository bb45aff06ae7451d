/*
 * Models a directed segment between two points of any IPoint3d type, with value equality, hashing
 * and ordering over (p1, p2) in that order. The direction vector, the length and the conversions
 * to Segment3d and Line3d are computed from the points' Position on each call rather than stored.
 * Unlike Edge, the endpoints are kept as given, so a segment and its reverse are different values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace MoNo.Geometries {
  [Serializable][CompilationMapping(SourceConstructFlags.ObjectType)]
  public struct Segment<TPoint> : IEquatable<Segment<TPoint>>, System.Collections.IStructuralEquatable, IComparable<Segment<TPoint>>, IComparable, System.Collections.IStructuralComparable where TPoint : IPoint3d {
    internal TPoint p1;
    internal TPoint p2;

    /// <summary>
    /// Orders by p1, then by p2, using F# generic comparison of the point values.
    /// </summary>
    public int CompareTo(Segment<TPoint> obj) { 
      var tupledArg = this;
      var obj_1 = obj;
      var c = LanguagePrimitives.GenericComparison(tupledArg.p1, obj_1.p1);

      if (c < 0) {
        return c;
      }
      else if (c > 0) {
        return c;
      }
      else {
        return LanguagePrimitives.GenericComparison(tupledArg.p2, obj_1.p2);
      }
    }

    public int CompareTo(object obj) { 
      return CompareTo(((Segment<TPoint>)obj));
    }

    /// <summary>
    /// Same order as CompareTo(Segment), but each point comparison goes through the supplied
    /// comparer.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) { 
      var tupledArg = this;
      var obj_1 = (((Segment<TPoint>)obj));
      var c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, tupledArg.p1, obj_1.p1);

      if (c < 0) {
        return c;
      }
      else if (c > 0) {
        return c;
      }
      else {
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, tupledArg.p2, obj_1.p2);
      }
    }

    /// <summary>
    /// Hashes p2 first, then folds in p1 with the same shift-and-add step as Edge, each point
    /// hashed through comp; swapping the endpoints therefore normally changes the hash.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) { 
      var tupledArg = this;
      var hash = 0;
      var hash_1 = hash;
      var item = tupledArg.p2;
      var hash_2 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, item) + ((hash_1 << 6) + (hash_1 >> 2)));
      var item_1 = tupledArg.p1;

      return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, item_1) + ((hash_2 << 6) + (hash_2 >> 2)));
    }

    public override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) { 
      if(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Segment<TPoint>>(obj)) {
        var tupledArg = this;
        var obj_1 = ((Segment<TPoint>)obj);

        if(LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, tupledArg.p1, obj_1.p1)) {
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, tupledArg.p2, obj_1.p2);
        }
        else {
          return false;
        }
      }
      else {
        return false;
      }
    }

    public Segment(TPoint p1, TPoint p2) {
      this.p1 = p1;
      this.p2 = p2;
    }

    public TPoint P1 {
      get {
        return this.p1;
      }
    }

    public TPoint P2 {
      get {
        return this.p2;
      }
    }

    /// <summary>
    /// Points from p1 to p2; e.g. p1 at (1, 0, 0) and p2 at (4, 4, 0) give (3, 4, 0).
    /// </summary>
    public global::MoNo.Vector3d Vector {
      get {
        return (this.p2).Position - (this.p1).Position;
      }
    }

    /// <summary>
    /// Recomputes the vector on each read; for the example above the length is 5.
    /// </summary>
    public double Length {
      get {
        return (this).Vector.Length;
      }
    }

    public double LengthSquared {
      get {
        return (this).Vector.LengthSquared;
      }
    }

    public global::MoNo.Segment3d ToSegment3d() {
      return new global::MoNo.Segment3d((this.p1).Position, (this.p2).Position);
    }

    public global::MoNo.Line3d ToLine3d() {
      return new global::MoNo.Line3d((this.p1).Position, (this.p2).Position);
    }

    /// <summary>
    /// Uses F# equivalence-relation equality on both points, while the overload taking an
    /// IEqualityComparer defers to that comparer.
    /// </summary>
    public bool Equals(Segment<TPoint> obj) {
      var tupledArg = this;
      var obj_1 = obj;

      if (LanguagePrimitives.GenericEqualityER(tupledArg.p1, obj_1.p1)) {
        return LanguagePrimitives.GenericEqualityER(tupledArg.p2, obj_1.p2);
      }
      else {
        return false;
      }
    }

    public override bool Equals(object obj) { 
      if(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Segment<TPoint>>(obj)) {
        return Equals((Segment<TPoint>)obj);
      }
      else {
        return false;
      }
    }
  }
}
