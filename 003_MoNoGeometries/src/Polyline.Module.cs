/*
 * Module functions for polylines: an empty constructor and point-wise transforms. Every transform
 * goes through map, which applies a per-point function object to each point in order and keeps the
 * loop flag. The nested classes are those function objects, and each holds the coordinate system
 * it converts with.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MoNo;

namespace MoNo.Geometries
{
  #region Polyline

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Polyline
  {
    #region Construction

    /// <summary>
    /// Returns a polyline that is not a loop and has zero points; each call builds a new one.
    /// </summary>
    public static Polyline<TPoint> empty<TPoint>()
      where TPoint : IPoint3d
    {
      return new Polyline<TPoint>(false, new TPoint[] { });
    }

    #endregion

    #region Queries

    /// <summary>
    /// Builds a new polyline with the same length and loop flag, where point k comes from input
    /// point k. Example: a closed 4-point input gives a closed 4-point result, and an empty input
    /// gives an empty result without calling func.
    /// </summary>
    public static Polyline<TResult> map<T, TResult>(
      FSharpFunc<T, TResult> func, IPolyline<T> polyline)
      where T : IPoint3d
      where TResult : IPoint3d
    {
      var isLoop = polyline.IsLoop;
      // Reads the points through __RAW_ARRAY__ and writes the results into a fresh array, so map
      // only reads the input polyline.
      var points = polyline.Points.__RAW_ARRAY__;
      var count = points.Length;
      var pts = new TResult[count];
      var hasLoop = isLoop;
      for (int i = 0; i < count; i++)
        pts[i] = func.Invoke(points[i]);
      return new Polyline<TResult>(hasLoop, new Immutarray<TResult>(pts));
    }

    /// <summary>
    /// Accepts any point type but always yields Point3d, since only Position is passed on; any
    /// other per-point data is dropped.
    /// </summary>
    public static Polyline<Point3d> globalize<TPoint>(
      CodSys3d codsys, IPolyline<TPoint> pol)
      where TPoint : IPoint3d
    {
      return map(new GlobalizePoint<TPoint>(codsys), pol);
    }

    /// <summary>
    /// Counterpart of globalize that calls codsys.Localize on each Position.
    /// </summary>
    public static Polyline<Point3d> localize<TPoint>(
      CodSys3d codsys, IPolyline<TPoint> pol)
      where TPoint : IPoint3d
    {
      return map(new LocalizePoint<TPoint>(codsys), pol);
    }

    /// <summary>
    /// Point3d-specific variant that transforms the points directly instead of going through
    /// Position.
    /// </summary>
    public static Polyline<Point3d> globalize3d(
      CodSys3d codsys, IPolyline<Point3d> polyline)
    {
      return map(new Globalize3d(codsys), polyline);
    }

    /// <summary>
    /// Widens each Point3f with To3d, transforms it in double precision, then narrows it back with
    /// To3f, so the results carry only float precision.
    /// </summary>
    public static Polyline<Point3f> globalize3f(
      CodSys3d codsys, IPolyline<Point3f> polyline)
    {
      return map(new Globalize3f(codsys), polyline);
    }

    public static Polyline<Point3d> localize3d(
      CodSys3d codsys, IPolyline<Point3d> polyline)
    {
      return map(new Localize3d(codsys), polyline);
    }

    public static Polyline<Point3f> localize3f(
      CodSys3d codsys, IPolyline<Point3f> polyline)
    {
      return map(new Localize3f(codsys), polyline);
    }

    public static Polyline<Point3d> toPolyline3d<TPoint>(IPolyline<TPoint> pol)
      where TPoint : IPoint3d
    {
      return map(new ToPoint3d<TPoint>(), pol);
    }

    /// <summary>
    /// Function objects used by map; each stores codsys in a public field at construction and reads
    /// it on every Invoke.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Closure), Serializable]
    internal class GlobalizePoint<TPoint> : FSharpFunc<TPoint, Point3d>
      where TPoint : IPoint3d
    {
      public CodSys3d codsys;
      internal GlobalizePoint(
        CodSys3d codsys)
      {
        this.codsys = codsys;
      }
      public override Point3d Invoke(TPoint p)
      {
        return codsys.Globalize(p.Position);
      }
    }

    [CompilationMapping(SourceConstructFlags.Closure), Serializable]
    internal class LocalizePoint<TPoint> : FSharpFunc<TPoint, Point3d>
      where TPoint : IPoint3d
    {
      public CodSys3d codsys;
      internal LocalizePoint(
        CodSys3d codsys)
      {
        this.codsys = codsys;
      }
      public override Point3d Invoke(TPoint p)
      {
        return codsys.Localize(p.Position);
      }
    }

    [CompilationMapping(SourceConstructFlags.Closure), Serializable]
    internal class Globalize3d : FSharpFunc<Point3d, Point3d>
    {
      public CodSys3d codsys;
      internal Globalize3d(
        CodSys3d codsys)
      {
        this.codsys = codsys;
      }
      public override Point3d Invoke(Point3d arg00)
      {
        return this.codsys.Globalize(arg00);
      }
    }

    [CompilationMapping(SourceConstructFlags.Closure), Serializable]
    internal class Globalize3f : FSharpFunc<Point3f, Point3f>
    {
      public CodSys3d codsys;
      internal Globalize3f(
        CodSys3d codsys)
      {
        this.codsys = codsys;
      }
      public override Point3f Invoke(Point3f p)
      {
        return this.codsys.Globalize(p.To3d()).To3f();
      }
    }

    [CompilationMapping(SourceConstructFlags.Closure), Serializable]
    internal class Localize3d : FSharpFunc<Point3d, Point3d>
    {
      public CodSys3d codsys;
      internal Localize3d(
        CodSys3d codsys)
      {
        this.codsys = codsys;
      }
      public override Point3d Invoke(Point3d arg00)
      {
        return this.codsys.Localize(arg00);
      }
    }

    [CompilationMapping(SourceConstructFlags.Closure), Serializable]
    internal class Localize3f : FSharpFunc<Point3f, Point3f>
    {
      public CodSys3d codsys;
      internal Localize3f(
        CodSys3d codsys)
      {
        this.codsys = codsys;
      }
      public override Point3f Invoke(Point3f p)
      {
        return this.codsys.Localize(p.To3d()).To3f();
      }
    }

    /// <summary>
    /// Position-only projection; toPolyline3d uses it to copy the positions and loop flag into a
    /// Point3d polyline.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Closure), Serializable]
    internal class ToPoint3d<TPoint> : FSharpFunc<TPoint, Point3d>
      where TPoint : IPoint3d
    {
      internal ToPoint3d()
      {
      }
      public override Point3d Invoke(TPoint p)
      {
        return p.Position;
      }
    }
    #endregion
  }

  #endregion
}
