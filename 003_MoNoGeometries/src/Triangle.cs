/*
 * Defines triangles over three points: the generic Triangle, for any IPoint3d type, and
 * Triangle2d, over Point2d. Both keep the points in the given order and derive everything else on
 * demand (edges as a closed chain p1→p2→p3→p1, point arrays, bounding box or rectangle, and
 * conversions between point types), so nothing is cached and each property read allocates afresh.
 * The generic triangle also gives a normal and a plane from its point order, offers Reverse to
 * flip that order, and supports value equality, hashing and lexicographic ordering; Triangle2d
 * supports equality and hashing but no ordering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace MoNo.Geometries {
  [Serializable][CompilationMapping(SourceConstructFlags.ObjectType)]
  public struct Triangle<TPoint> : IEquatable<Triangle<TPoint>>, System.Collections.IStructuralEquatable, IComparable<Triangle<TPoint>>, IComparable, System.Collections.IStructuralComparable, IBoundary3d where TPoint : IPoint3d {
    /// <summary>
    /// Stored in the caller's order; equality, ordering, edges, Normal and Reverse all depend on
    /// it.
    /// </summary>
    internal TPoint p1;
    internal TPoint p2;
    internal TPoint p3;

    /// <summary>
    /// Lexicographic over p1, p2, p3: a later point is compared only when all earlier ones are
    /// equal. Rotations of one triangle, such as (a, b, c) and (b, c, a), are different values.
    /// </summary>
    public int CompareTo(Triangle<TPoint> obj) { 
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
        var c_1 = LanguagePrimitives.GenericComparison(tupledArg.p2, obj_1.p2);

        if (c_1 < 0) {
          return c_1;
        }
        else if (c_1 > 0) {
          return c_1;
        }
        else {
          return LanguagePrimitives.GenericComparison(tupledArg.p3, obj_1.p3);
        }
      }
    }

    public int CompareTo(object obj) { 
      return CompareTo(((Triangle<TPoint>)obj));
    }

    /// <summary>
    /// Same order as above, with each point comparison routed through comp.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) { 
      var tupledArg = this;
      var obj_1 = (((Triangle<TPoint>)obj));
      var c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, tupledArg.p1, obj_1.p1);

      if (c < 0) {
        return c;
      }
      else if (c > 0) {
        return c;
      }
      else {
        var c_1 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, tupledArg.p2, obj_1.p2);

        if (c_1 < 0) {
          return c_1;
        }
        else if (c_1 > 0) {
          return c_1;
        }
        else {
          return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, tupledArg.p3, obj_1.p3);
        }
      }
    }

    /// <summary>
    /// Folds the hashes of p3, p2, then p1 with the shift-and-add step used by Segment and Edge,
    /// each point hashed via comp.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) { 
      var tupledArg = this;
      var hash = 0;
      var hash_1 = hash;
      var item = tupledArg.p3;
      var hash_2 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, item) + ((hash_1 << 6) + (hash_1 >> 2)));
      var item_1 = tupledArg.p2;
      var hash_3 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, item_1) + ((hash_2 << 6) + (hash_2 >> 2)));
      var item_2 = tupledArg.p1;

      return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, item_2) + ((hash_3 << 6) + (hash_3 >> 2)));
    }

    public override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Null or any non-Triangle gives false; otherwise all three points must match in order under
    /// comp, stopping at the first mismatch.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) { 
      if(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Triangle<TPoint>>(obj)) {
        var tupledArg = this;
        var obj_1 = ((Triangle<TPoint>)obj);

        if(LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, tupledArg.p1, obj_1.p1)) {
          if(LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, tupledArg.p2, obj_1.p2)) {
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, tupledArg.p3, obj_1.p3);
          }
          else {
            return false;
          }
        }
        else {
          return false;
        }
      }
      else {
        return false;
      }
    }

    public Triangle(TPoint p1, TPoint p2, TPoint p3) {
      this.p1 = p1;
      this.p2 = p2;
      this.p3 = p3;
    }

    public TPoint Point1 {
      get {
        return this.p1;
      }
    }

    public TPoint Point2 {
      get {
        return this.p2;
      }
    }

    public TPoint Point3 {
      get {
        return this.p3;
      }
    }

    /// <summary>
    /// A fresh three-element array on each call, so replacing its entries does not change the
    /// triangle.
    /// </summary>
    public TPoint[] Points {
      get {
        return new TPoint[] { this.p1, this.p2, this.p3 };
      }
    }

    public global::MoNo.Geometries.Segment<TPoint> Edge1 {
      get {
        return new global::MoNo.Geometries.Segment<TPoint>(this.p1, this.p2);
      }
    }

    public global::MoNo.Geometries.Segment<TPoint> Edge2 {
      get {
        return new global::MoNo.Geometries.Segment<TPoint>(this.p2, this.p3);
      }
    }

    /// <summary>
    /// Closes the chain back to p1, so Edge1 to Edge3 form a loop, with edge n starting at point n.
    /// </summary>
    public global::MoNo.Geometries.Segment<TPoint> Edge3 {
      get {
        return new global::MoNo.Geometries.Segment<TPoint>(this.p3, this.p1);
      }
    }

    public global::MoNo.Geometries.Segment<TPoint>[] Edges {
      get {
        return new global::MoNo.Geometries.Segment<TPoint>[] { (this).Edge1, (this).Edge2, (this).Edge3 };
      }
    }

    /// <summary>
    /// Combines the edge vectors p1→p2 and p2→p3 with the Vector3d * operator and normalizes the
    /// result, so the direction depends on point order.
    /// </summary>
    public Vector3d Normal {
      get {
        return (((this.p2).Position - (this.p1).Position) * ((this.p3).Position - (this.p2).Position)).Normalize();
      }
    }

    /// <summary>
    /// The plane passes through p1 and uses Normal, so it shares the same dependence on point
    /// order.
    /// </summary>
    public Plane3d Plane {
      get {
        return new Plane3d((this).Normal, (this.p1).Position);
      }
    }

    /// <summary>
    /// Keeps only each point's Position, in the same order.
    /// </summary>
    public Triangle<global::MoNo.Point3d> To3d() {
      return new Triangle<global::MoNo.Point3d>((this.p1).Position, (this.p2).Position, (this.p3).Position);
    }

    /// <summary>
    /// Each position goes through Extensions.To3f before the Point3f triangle is built.
    /// </summary>
    public Triangle<global::MoNo.Point3f> To3f() {
      return new Triangle<global::MoNo.Point3f>(Extensions.To3f((this.p1).Position), Extensions.To3f((this.p2).Position), Extensions.To3f((this.p3).Position));
    }

    /// <summary>
    /// Projects each position with To2d; the Triangle2d keeps the same point order.
    /// </summary>
    public global::MoNo.Geometries.Triangle2d To2d() {
      return new global::MoNo.Geometries.Triangle2d((this.p1).Position.To2d(), (this.p2).Position.To2d(), (this.p3).Position.To2d());
    }

    /// <summary>
    /// Keeps p2 and swaps p1 and p3: (a, b, c) becomes (c, b, a), reversing the orientation, and
    /// Edge2 of the result runs from b to a.
    /// </summary>
    public global::MoNo.Geometries.Triangle<TPoint> Reverse() {
      return new global::MoNo.Geometries.Triangle<TPoint>(this.p3, this.p2, this.p1);
    }

    /// <summary>
    /// Rebuilt from the three positions on every read, unlike Polyline, which caches its box;
    /// BoundingSphere reads this too, so it repeats the work.
    /// </summary>
    public global::MoNo.Box3d BoundingBox {
      get {
        TPoint[] pts = new TPoint[3];
        pts[0] = this.p1;
        pts[1] = this.p2;
        pts[2] = this.p3;
        return new global::MoNo.Box3d(Array.ConvertAll(pts, _arg1 => _arg1.Position));
      }
    }

    public Sphere3d BoundingSphere {
      get {
        return (this).BoundingBox.BoundingSphere;
      }
    }

    /// <summary>
    /// The interface view returns the same freshly computed box.
    /// </summary>
    global::MoNo.Box3d MoNo.IBoundary3d.BoundingBox {
      get {
        return (this).BoundingBox;
      }
    }

    MoNo.Sphere3d MoNo.IBoundary3d.BoundingSphere {
      get {
        return (this).BoundingBox.BoundingSphere;
      }
    }

    /// <summary>
    /// Ordered, point-by-point F# equivalence-relation equality, so triangles with the same points
    /// in another order are not equal.
    /// </summary>
    public bool Equals(Triangle<TPoint> obj) {
      var tupledArg = this;
      var obj_1 = obj;

      if (LanguagePrimitives.GenericEqualityER(tupledArg.p1, obj_1.p1)) {
        if (LanguagePrimitives.GenericEqualityER(tupledArg.p2, obj_1.p2)) {
          return LanguagePrimitives.GenericEqualityER(tupledArg.p3, obj_1.p3);
        }
        else {
          return false;
        }
      }
      else {
        return false;
      }
    }

    public override bool Equals(object obj) { 
      if(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Triangle<TPoint>>(obj)) {
        return Equals((Triangle<TPoint>)obj);
      }
      else {
        return false;
      }
    }
  }

  /// <summary>
  /// Planar counterpart of Triangle, with the same point order and edge layout, but it implements
  /// neither IComparable form.
  /// </summary>
  [Serializable][CompilationMapping(SourceConstructFlags.ObjectType)]
  public struct Triangle2d : IEquatable<Triangle2d>, System.Collections.IStructuralEquatable, IBoundary2d {
    internal Point2d p1;
    internal Point2d p2;
    internal Point2d p3;

    /// <summary>
    /// Same fold as Triangle's hash: p3 first, then p2, then p1.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) { 
      var tupledArg = this;
      var hash = 0;
      var item = tupledArg.p3;
      var hash_1 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Point2d>(comp, item) + ((hash << 6) + (hash >> 2)));
      var item_1 = tupledArg.p2;
      var hash_2 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Point2d>(comp, item_1) + ((hash_1 << 6) + (hash_1 >> 2)));
      var item_2 = tupledArg.p1;

      return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Point2d>(comp, item_2) + ((hash_2 << 6) + (hash_2 >> 2)));
    }

    public override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) { 
      if(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Triangle2d>(obj)) {
        var tupledArg = this;
        var obj_1 = ((Triangle2d)obj);

        if(LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Point2d>(comp, tupledArg.p1, obj_1.p1)) {
          if(LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Point2d>(comp, tupledArg.p2, obj_1.p2)) {
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Point2d>(comp, tupledArg.p3, obj_1.p3);
          }
          else {
            return false;
          }
        }
        else {
          return false;
        }
      }
      else {
        return false;
      }
    }

    public Triangle2d(Point2d p1, Point2d p2, Point2d p3) {
      this.p1 = p1;
      this.p2 = p2;
      this.p3 = p3;
    }

    public Point2d Point1 {
      get {
        return this.p1;
      }
    }

    public Point2d Point2 {
      get {
        return this.p2;
      }
    }

    public Point2d Point3 {
      get {
        return this.p3;
      }
    }

    public Point2d[] Points {
      get {
        return new Point2d[] { this.p1, this.p2, this.p3 };
      }
    }

    public Segment2d Edge1 {
      get {
        return new Segment2d(this.p1, this.p2);
      }
    }

    public Segment2d Edge2 {
      get {
        return new Segment2d(this.p2, this.p3);
      }
    }

    public Segment2d Edge3 {
      get {
        return new Segment2d(this.p3, this.p1);
      }
    }

    public Segment2d[] Edges {
      get {
        return new Segment2d[] { (this).Edge1, (this).Edge2, (this).Edge3 };
      }
    }

    /// <summary>
    /// Converts each corner with Point2d.To3d and keeps the order.
    /// </summary>
    public Triangle<Point3d> To3d() {
      return new Triangle<Point3d>((this.p1).To3d(), (this.p2).To3d(), (this.p3).To3d());
    }

    /// <summary>
    /// The rectangle is rebuilt from the three points on every read; the explicit IBoundary2d
    /// version below does the same.
    /// </summary>
    public Box2d BoundingRect {
      get {
        Point2d[] pts = new Point2d[3];
        pts[0] = this.p1;
        pts[1] = this.p2;
        pts[2] = this.p3;
        return new global::MoNo.Box2d(pts);
      }
    }

    global::MoNo.Box2d MoNo.IBoundary2d.BoundingRect {
      get {
        Point2d[] pts = new Point2d[3];
        pts[0] = this.p1;
        pts[1] = this.p2;
        pts[2] = this.p3;
        return new global::MoNo.Box2d(pts);
      }
    }

    /// <summary>
    /// Ordered comparison of the three points; the first unequal point ends it with false.
    /// </summary>
    public bool Equals(Triangle2d obj) {
      var tupledArg = this;
      var obj_1 = obj;

      if (LanguagePrimitives.GenericEqualityER(tupledArg.p1, obj_1.p1)) {
        if (LanguagePrimitives.GenericEqualityER(tupledArg.p2, obj_1.p2)) {
          return LanguagePrimitives.GenericEqualityER(tupledArg.p3, obj_1.p3);
        }
        else {
          return false;
        }
      }
      else {
        return false;
      }
    }

    public override bool Equals(object obj) { 
      if(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Triangle2d>(obj)) {
        return Equals((Triangle2d)obj);
      }
      else {
        return false;
      }
    }
  }
}
