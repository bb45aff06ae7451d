/*
 * Holds the function objects and sequence generators that the geometry types use. Each
 * bounding-box class is a Unit-to-Box3d function: on every Invoke it reads the owner stored in its
 * public @this field, projects the owner's points, vertices or items to positions or boxes, and
 * passes that lazy sequence to GetBoundingBox. The two segment sequences walk a
 * PolylineSegmentCollection by index. They yield this.@this[i] for i from 0 to Length - 1 under a
 * small state machine kept in pc.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using MoNo;
using MoNo.Geometries;

namespace MoNo.Geometries.Closures
{
  internal static class GeometryClosures
  {
    #region Polyline

    /// <summary>
    /// Projects a point to its Position for SeqModule.Map; PolylineBoundingBox makes a fresh
    /// instance on each call.
    /// </summary>
    [Serializable]
    internal class PointPosition<TPoint> : FSharpFunc<TPoint, Point3d>
      where TPoint : IPoint3d
    {
      internal PointPosition()
      {
      }
      public override Point3d Invoke(TPoint p)
      {
        return p.Position;
      }
    }

    [Serializable]
    internal class PolylineBoundingBox<TPoint> : FSharpFunc<Unit, Box3d>
      where TPoint : IPoint3d
    {
      /// <summary>
      /// Owning polyline. Nothing here assigns it, so whoever creates this function must set it
      /// before Invoke.
      /// </summary>
      public Polyline<TPoint> @this;

      public override Box3d Invoke(Unit unitVar)
      {
        var points = this.@this.points;
        return SeqModule.Map<TPoint, Point3d>(new PointPosition<TPoint>(), points).GetBoundingBox();
      }
    }

    #endregion

    #region PolylineSegmentCollection

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class SegmentSequence<TPoint> : GeneratedSequenceBase<Segment<TPoint>>
      where TPoint : IPoint3d
    {
      /// <summary>
      /// State kept between GenerateNext calls. pc is 0 before the start, 1 once the index range
      /// exists, 2 after a yield and 3 when finished; current holds the last yielded segment.
      /// </summary>
      public PolylineSegmentCollection<TPoint> @this;
      public int i;
      public IEnumerator<int> @enum;
      public int pc;
      public Segment<TPoint> current;

      public SegmentSequence(PolylineSegmentCollection<TPoint> @this, int i, IEnumerator<int> @enum, int pc, Segment<TPoint> current)
      {
        this.@this = @this;
        this.i = i;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }

      /// <summary>
      /// Returns 1 after storing the next segment in current and 0 when done; next is never
      /// written. Example: Length 3 yields this.@this[0], [1] and [2], then the fourth call finds
      /// MoveNext false, sets pc to 3 and disposes the range. Length 0 gives the empty range 0..-1
      /// and ends on the first call.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<Segment<TPoint>> next)
      {
        if (pc == 3)
        {
          current = default(Segment<TPoint>);
          return 0;
        }
        if (pc != 1)
        {
          if (pc == 2)
            i = 0;
          else
          {
            // Runs on the first call only: the inclusive range 0..Length-1 is built once, so
            // Length is read a single time per pass.
            @enum = Operators.OperatorIntrinsics.RangeInt32(0, 1, this.@this.Length - 1).GetEnumerator();
            pc = 1;
          }
          if (@enum.MoveNext())
          {
            i = @enum.Current;
            pc = 2;
            current = this.@this[i];
            return 1;
          }
        }
        pc = 3;
        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
        @enum = null;
        current = default(Segment<TPoint>);
        return 0;
      }

      /// <summary>
      /// Stops iteration early: a range that was created is disposed, pc is set to 3 and current is
      /// cleared. An exception from Dispose is kept and rethrown after the loop; pc is already 3 by
      /// then, so the loop does not repeat.
      /// </summary>
      public override void Close()
      {
        Exception error = null;
        while (pc != 3)
        {
          try
          {
            if (pc != 0)
            {
              pc = 3;
              LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
            }
            pc = 3;
            current = default(Segment<TPoint>);
          }
          catch (Exception ex)
          {
            error = ex;
          }
        }
        if (error != null)
          throw error;
      }

      /// <summary>
      /// True only when pc is 1 or 2, the states in which a range enumerator may still need
      /// disposing.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (pc)
          {
            case 0:
            case 3:
              return false;
            default:
              return true;
          }
        }
      }

      [DebuggerNonUserCode]
      public override Segment<TPoint> LastGenerated
      {
        get { return current; }
      }

      [DebuggerNonUserCode]
      public override IEnumerator<Segment<TPoint>> GetFreshEnumerator()
      {
        // Each new enumeration starts at pc 0 over the same collection with its own range, so the
        // state of this instance is left untouched.
        return new SegmentSequence<TPoint>(this.@this, 0, null, 0, default(Segment<TPoint>));
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class SegmentItemsSequence<TPoint> : GeneratedSequenceBase<Segment<TPoint>>
      where TPoint : IPoint3d
    {
      /// <summary>
      /// The fields and state machine match SegmentSequence step for step, so a change to one needs
      /// the same change in the other.
      /// </summary>
      public PolylineSegmentCollection<TPoint> @this;
      public int i;
      public IEnumerator<int> @enum;
      public int pc;
      public Segment<TPoint> current;

      public SegmentItemsSequence(PolylineSegmentCollection<TPoint> @this, int i, IEnumerator<int> @enum, int pc, Segment<TPoint> current)
      {
        this.@this = @this;
        this.i = i;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }

      public override int GenerateNext(ref IEnumerable<Segment<TPoint>> next)
      {
        if (pc == 3)
        {
          current = default(Segment<TPoint>);
          return 0;
        }
        if (pc != 1)
        {
          if (pc == 2)
            i = 0;
          else
          {
            @enum = Operators.OperatorIntrinsics.RangeInt32(0, 1, this.@this.Length - 1).GetEnumerator();
            pc = 1;
          }
          if (@enum.MoveNext())
          {
            i = @enum.Current;
            pc = 2;
            current = this.@this[i];
            return 1;
          }
        }
        pc = 3;
        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
        @enum = null;
        current = default(Segment<TPoint>);
        return 0;
      }

      public override void Close()
      {
        Exception error = null;
        while (pc != 3)
        {
          try
          {
            if (pc != 0)
            {
              pc = 3;
              LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
            }
            pc = 3;
            current = default(Segment<TPoint>);
          }
          catch (Exception ex)
          {
            error = ex;
          }
        }
        if (error != null)
          throw error;
      }

      public override bool CheckClose
      {
        get
        {
          switch (pc)
          {
            case 0:
            case 3:
              return false;
            default:
              return true;
          }
        }
      }

      [DebuggerNonUserCode]
      public override Segment<TPoint> LastGenerated
      {
        get { return current; }
      }

      [DebuggerNonUserCode]
      public override IEnumerator<Segment<TPoint>> GetFreshEnumerator()
      {
        return new SegmentItemsSequence<TPoint>(this.@this, 0, null, 0, default(Segment<TPoint>));
      }
    }

    #endregion

    #region Cloud

    /// <summary>
    /// Plain selector wrapped in a Func for LINQ Select, whereas PointPosition is an FSharpFunc
    /// used with SeqModule.Map.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class CloudPositionSelector<TPoint>
      where TPoint : IPoint3d
    {
      public CloudPositionSelector()
      {
      }
      internal Point3d Invoke(TPoint arg)
      {
        return arg.Position;
      }
    }

    [Serializable]
    internal class CloudBoundingBox<TPoint> : FSharpFunc<Unit, Box3d>
      where TPoint : IPoint3d
    {
      public Cloud<TPoint> @this;

      public override Box3d Invoke(Unit unitVar)
      {
        return this.@this.points.Select<TPoint, Point3d>(
          new Func<TPoint, Point3d>(new CloudPositionSelector<TPoint>().Invoke)).GetBoundingBox();
      }
    }

    #endregion

    #region Soup

    /// <summary>
    /// Yields each item's own BoundingBox, so SoupBoundingBox combines boxes rather than points.
    /// </summary>
    [Serializable]
    internal class ItemBoundingBox<TItem> : FSharpFunc<TItem, Box3d>
      where TItem : IBoundary3d
    {
      internal ItemBoundingBox()
      {
      }
      public override Box3d Invoke(TItem item)
      {
        return item.BoundingBox;
      }
    }

    [Serializable]
    internal class SoupBoundingBox<TItem> : FSharpFunc<Unit, Box3d>
      where TItem : IBoundary3d
    {
      public Soup<TItem> @this;

      public override Box3d Invoke(Unit unitVar)
      {
        var items = this.@this.items;
        return SeqModule.Map<TItem, Box3d>(new ItemBoundingBox<TItem>(), items).GetBoundingBox();
      }
    }

    #endregion

    #region Mesh

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class MeshPositionSelector<TVertex>
      where TVertex : IPoint3d
    {
      public MeshPositionSelector()
      {
      }
      internal Point3d Invoke(TVertex arg)
      {
        return arg.Position;
      }
    }

    /// <summary>
    /// Builds the mesh box from Vertices alone; facets are not read, so vertices that no facet uses
    /// still widen the box.
    /// </summary>
    [Serializable]
    internal class MeshBoundingBox<TVertex> : FSharpFunc<Unit, Box3d>
      where TVertex : IPoint3d
    {
      public Mesh<TVertex> @this;

      public override Box3d Invoke(Unit unitVar)
      {
        return this.@this.vertices.Select<TVertex, Point3d>(
          new Func<TVertex, Point3d>(new MeshPositionSelector<TVertex>().Invoke)).GetBoundingBox();
      }
    }

    #endregion
  }
}
