/*
 * Wraps point arrays into 3D shapes that report bounding volumes: a Polyline is an open or closed
 * sequence of points, a Cloud an unordered set of points, and a Soup a set of items that have
 * their own bounds. Each builds its Box3d lazily through an object passed to
 * LazyExtensions.Create, computing it on the first BoundingBox or BoundingSphere read and reusing
 * it afterwards, and the sphere is always taken from that box. A polyline's segments are not
 * stored but exposed through PolylineSegmentCollection, a read-only view that builds each Segment
 * from neighbouring points on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using MoNo.Geometries.Closures;

namespace MoNo.Geometries {
  [Serializable][CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Polyline<TPoint> : IPolyline<TPoint>, IBoundary3d where TPoint : IPoint3d {
    /// <summary>
    /// Read directly by PolylineSegmentCollection to build segments; the lazy box is computed once,
    /// so it reflects the points held at its first access.
    /// </summary>
    internal Immutarray<TPoint> points;
    /// <summary>
    /// When true, an extra segment joins the last point back to the first.
    /// </summary>
    internal bool isLoop;
    internal Lazy<Box3d> box;

    public Polyline(bool isLoop, Immutarray<TPoint> points) {
      this.points = points;
      this.isLoop = isLoop;
      // The closure keeps a reference to this instance, so the box is computed from its fields
      // only when box.Value is first read.
      this.box = LazyExtensions.Create(new GeometryClosures.PolylineBoundingBox<TPoint> { @this = this });
    }

    public Polyline(bool isLoop, TPoint[] points) : this(isLoop, new Immutarray<TPoint>(points)) {
    }

    public bool IsLoop {
      get {
        return this.isLoop;
      }
    }

    public Immutarray<TPoint> Points {
      get {
        return this.points;
      }
    }

    /// <summary>
    /// Each read allocates a new view over the current points; no segments are copied or cached.
    /// </summary>
    public IReadOnlyList<Segment<TPoint>> Segments {
      get {
        return (IReadOnlyList<global::MoNo.Geometries.Segment<TPoint>>)((new PolylineSegmentCollection<TPoint>(this)));
      }
    }

    public Box3d BoundingBox {
      get {
        return this.box.Value;
      }
    }

    public Sphere3d BoundingSphere {
      get {
        return (this.box.Value).BoundingSphere;
      }
    }

    global::MoNo.Box3d MoNo.IBoundary3d.BoundingBox {
      get {
        return this.box.Value;
      }
    }

    MoNo.Sphere3d MoNo.IBoundary3d.BoundingSphere {
      get {
        return (this.box.Value).BoundingSphere;
      }
    }

    bool MoNo.Geometries.IPolyline<TPoint>.IsLoop {
      get {
        return this.isLoop;
      }
    }

    MoNo.Immutarray<TPoint> MoNo.Geometries.IPolyline<TPoint>.Points {
      get {
        return this.points;
      }
    }

    IReadOnlyList<Segment<TPoint>> MoNo.Geometries.IPolyline<TPoint>.Segments {
      get {
        return (IReadOnlyList<global::MoNo.Geometries.Segment<TPoint>>)((new PolylineSegmentCollection<TPoint>(this)));
      }
    }
  }

  [Serializable][CompilationMapping(SourceConstructFlags.ObjectType)]
  internal partial class PolylineSegmentCollection<TPoint> : IReadOnlyList<Segment<TPoint>>, IEnumerable where TPoint : IPoint3d {
    internal Polyline<TPoint> self;

    internal PolylineSegmentCollection(Polyline<TPoint> self) {
      this.self = self;
    }

    /// <summary>
    /// A closed loop of n points has n segments and an open line has n - 1, for example 4 points
    /// give 4 or 3; an empty open polyline gives 0.
    /// </summary>
    internal int Length {
      get {
        return Math.Max(0, (self.points).Length - (self.isLoop ? 0 : 1));
      }
    }

    internal int Count {
      get {
        PolylineSegmentCollection<TPoint> coll = this;

        return coll.Length;
      }
    }

    /// <summary>
    /// Segment i runs from point i to point i + 1, the modulo wrapping only for the closing segment
    /// of a loop: with 4 points and isLoop, i = 3 gives points[3] to points[0]. Valid indices are 0
    /// to Length - 1.
    /// </summary>
    internal Segment<TPoint> this[int i] {
      get {
        return new global::MoNo.Geometries.Segment<TPoint>(this.self.points[i], this.self.points[(i + 1) % this.self.points.Length]);
      }
    }

    /// <summary>
    /// Builds every segment eagerly through the indexer, in order.
    /// </summary>
    internal Segment<TPoint>[] ToArray() {
      var n = this.Length;

      // A negative count would land here and throw instead of making an
      // array.
      if (n < 0) {
        throw new System.ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count");
      }
      else {
        Segment<TPoint>[] result = new Segment<TPoint>[n];
        int lower = 0;
        int upper;

        upper = n - 1;

        // False when n is 0, so an empty polyline yields an empty array.
        if (upper >= lower) {
          for (var i = lower; i <= upper; i++) {
            result[i] = this[i];
          }
        }

        return result;
      }
    }

    /// <summary>
    /// Lazy enumeration: each segment is built as it is yielded, and Length is re-read on every
    /// step.
    /// </summary>
    IEnumerator<Segment<TPoint>> IEnumerable<Segment<TPoint>>.GetEnumerator() {
      PolylineSegmentCollection<TPoint> coll = this;

      for (var i = 0; i < coll.Length; i++) {
        yield return coll[i];
      }
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return ((IEnumerable<Segment<TPoint>>)this).GetEnumerator();
    }

    int System.Collections.Generic.IReadOnlyCollection<Segment<TPoint>>.Count {
      get {
        PolylineSegmentCollection<TPoint> coll = this;

        return coll.Count;
      }
    }

    Segment<TPoint> System.Collections.Generic.IReadOnlyList<Segment<TPoint>>.this[int i] {
      get {
        PolylineSegmentCollection<TPoint> coll = this;

        return coll[i];
      }
    }
  }

  [Serializable][CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Cloud<TPoint> : IBoundary3d where TPoint : IPoint3d {
    internal Immutarray<TPoint> points;
    internal Lazy<Box3d> box;

    /// <summary>
    /// Unlike Polyline, Cloud has no array overload and no segments; only the bounding box is
    /// derived from the points.
    /// </summary>
    public Cloud(Immutarray<TPoint> points) {
      this.points = points;
      this.box = LazyExtensions.Create(new GeometryClosures.CloudBoundingBox<TPoint> { @this = this });
    }

    public Immutarray<TPoint> Points {
      get {
        return this.points;
      }
    }

    public Box3d BoundingBox {
      get {
        return this.box.Value;
      }
    }

    public Sphere3d BoundingSphere {
      get {
        return (this.box.Value).BoundingSphere;
      }
    }

    global::MoNo.Box3d MoNo.IBoundary3d.BoundingBox {
      get {
        return this.box.Value;
      }
    }

    MoNo.Sphere3d MoNo.IBoundary3d.BoundingSphere {
      get {
        return (this.box.Value).BoundingSphere;
      }
    }
  }

  [Serializable][CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Soup<T> : IBoundary3d where T : IBoundary3d {
    /// <summary>
    /// Items can be any bounded shapes, including Polylines, Clouds or other Soups, since each
    /// implements IBoundary3d.
    /// </summary>
    internal Immutarray<T> items;
    internal Lazy<Box3d> box;

    public Soup(Immutarray<T> items) {
      this.items = items;
      this.box = LazyExtensions.Create(new GeometryClosures.SoupBoundingBox<T> { @this = this });
    }

    public Soup(T[] items) : this(new Immutarray<T>(items)) {
    }

    public Immutarray<T> Items {
      get {
        return this.items;
      }
    }

    public Box3d BoundingBox {
      get {
        return this.box.Value;
      }
    }

    public Sphere3d BoundingSphere {
      get {
        return (this.box.Value).BoundingSphere;
      }
    }

    global::MoNo.Box3d MoNo.IBoundary3d.BoundingBox {
      get {
        return this.box.Value;
      }
    }

    MoNo.Sphere3d MoNo.IBoundary3d.BoundingSphere {
      get {
        return (this.box.Value).BoundingSphere;
      }
    }
  }
}
