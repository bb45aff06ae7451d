using System;
using System.Collections.Generic;
using System.Linq;
using MoNo;
using MoNo.Core;
using MoNo.Graphics;
using MoNo.OpenGL;
using Microsoft.FSharp.Collections;
namespace MoNo.Geometries.Scenes {
  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Line3dSceneFactory : AbstractSceneFactory<Line3d> {
    
    public override IScene Create(Line3d target, object[] _arg1) {
      Action<ISceneContext> args10 = delegate(ISceneContext args00) {
        {
          args00.Draw(GLPrimType.Line_Loop, new[] {target.Point1, target.Point2});
          return;
        }
      };
      return GraphicsUT.CreateScene(args10);
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Cube3dSceneFactory : AbstractSceneFactory<Cube3d> {
    
    public override IScene Create(Cube3d target, object[] _arg1) {
      Action<ISceneContext> args10 = delegate(ISceneContext args00) {
        {
          Point3d[] points;
          Point3d pm = Geometry.PointOfVector3d(target.Size);
          // The eight corners are sign combinations of Size, so Size acts as a half-extent centred
          // on the origin; a Size of (1,2,3) spans x from -1 to 1, y from -2 to 2, z from -3 to 3.
          points = new[] {Geometry.PointOfVector3d(pm.x, pm.y, pm.z), Geometry.PointOfVector3d(-pm.x, pm.y, pm.z), Geometry.PointOfVector3d(-pm.x, pm.y, -pm.z), Geometry.PointOfVector3d(pm.x, pm.y, -pm.z), Geometry.PointOfVector3d(pm.x, -pm.y, pm.z), Geometry.PointOfVector3d(-pm.x, -pm.y, pm.z), Geometry.PointOfVector3d(-pm.x, -pm.y, -pm.z), Geometry.PointOfVector3d(pm.x, -pm.y, -pm.z)};
          // Corners 0-3 share +y and 4-7 share -y, so each loop outlines one face and corner i
          // pairs with corner i+4.
          args00.Draw(GLPrimType.Line_Loop, (new[] { 0, 1, 2, 3 }).Select<int, Point3d>(delegate(int x) {
            return points[x];
          }).ToArray<Point3d>());
          args00.Draw(GLPrimType.Line_Loop, (new[] { 4, 5, 6, 7 }).Select<int, Point3d>(delegate(int x) {
            return points[x];
          }).ToArray<Point3d>());
          // Pairs i and i+4 join the two y faces with the four remaining edges.
          args00.Draw(GLPrimType.Lines, new[] {points[0], points[4], points[1], points[5], points[2], points[6], points[3], points[7]});
          return;
        }
      };
      return GraphicsUT.CreateScene(args10);
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Box3dSceneFactory : AbstractSceneFactory<Box3d> {
    
    public override IScene Create(Box3d target, object[] _arg1) {
      Action<ISceneContext> args10 = delegate(ISceneContext args00) {
        {
          BoundingBox bbox = target.BoundingBox;
          Point3d[] points;
          Point3d pm = bbox.Min;
          Point3d pm2 = new Point3d(bbox.Min.x, bbox.Min.y, bbox.Max.z);
          Point3d pm3 = new Point3d(bbox.Min.x, bbox.Max.y, bbox.Max.z);
          Point3d pm4 = new Point3d(bbox.Min.x, bbox.Max.y, bbox.Min.z);
          Point3d pm5 = new Point3d(bbox.Max.x, bbox.Min.y, bbox.Min.z);
          Point3d pm6 = new Point3d(bbox.Max.x, bbox.Min.y, bbox.Max.z);
          Point3d pm7 = bbox.Max;
          // Corners 0-3 share Min.x and 4-7 share Max.x, in the same order, so corner i pairs with
          // corner i+4 as in the cube.
          points = new[] {pm, pm2, pm3, pm4, pm5, pm6, pm7, new Point3d(bbox.Max.x, bbox.Max.y, bbox.Min.z)};
          args00.Draw(GLPrimType.Line_Loop, new[] {points[0], points[1], points[2], points[3]});
          args00.Draw(GLPrimType.Line_Loop, new[] {points[4], points[5], points[6], points[7]});
          args00.Draw(GLPrimType.Lines, new[] {points[0], points[4], points[1], points[5], points[2], points[6], points[3], points[7]});
          return;
        }
      };
      return GraphicsUT.CreateScene(args10);
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Sphere3dSceneFactory : AbstractSceneFactory<Sphere3d> {
    
    public override IScene Create(Sphere3d target, object[] _arg1) {
      Action<ISceneContext> args10 = delegate(ISceneContext args00) {
        {
          // Twelve steps of 30 degrees per circle; the sphere is drawn as three great circles, not
          // as a surface.
          const int num = 12;
          // Steps run from 0 to num-1, so no point repeats the first and Line_Loop closes each
          // circle.
          double angle = 2.0 * Math.PI / num;
          Point3d center = target.Center;
          double radius = target.Radius;
          Func<int, Point3d> onXYPlane = delegate(int step) {
            return new Point3d(center.x + radius * Math.Cos(angle * step), center.y + radius * Math.Sin(angle * step), center.z);
          };
          Func<int, Point3d> onYZPlane = delegate(int step) {
            return new Point3d(center.x, center.y + radius * Math.Cos(angle * step), center.z + radius * Math.Sin(angle * step));
          };
          Func<int, Point3d> onXZPlane = delegate(int step) {
            return new Point3d(center.x + radius * Math.Cos(angle * step), center.y, center.z + radius * Math.Sin(angle * step));
          };
          args00.Draw(GLPrimType.Line_Loop, Enumerable.Range(0, num).Select<int, Point3d>(onXYPlane).ToArray<Point3d>());
          args00.Draw(GLPrimType.Line_Loop, Enumerable.Range(0, num).Select<int, Point3d>(onYZPlane).ToArray<Point3d>());
          args00.Draw(GLPrimType.Line_Loop, Enumerable.Range(0, num).Select<int, Point3d>(onXZPlane).ToArray<Point3d>());
          return;
        }
      };
      return GraphicsUT.CreateScene(args10);
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Segment3dSceneFactory : AbstractSceneFactory<Segment3d> {
    
    public override IScene Create(Segment3d target, object[] _arg1) {
      Action<ISceneContext> args10 = delegate(ISceneContext args00) {
        {
          args00.Draw(GLPrimType.Lines, new[] { target.Start, target.End });
          return;
        }
      };
      return GraphicsUT.CreateScene(args10);
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class CodSys3dSceneFactory : AbstractSceneFactory<CodSys3d> {
    
    public override IScene Create(CodSys3d target, object[] _arg1) {
      Action<ISceneContext> args10 = delegate(ISceneContext args00) {
        {
          Point3d origin = target.Origin;
          // Each axis vector is drawn at its own length from the origin, so the lines are not unit
          // length unless the axes are.
          args00.Draw(GLPrimType.Lines, new[] {origin, origin.OffsetVector(Geometry.PointOfVector3d(target.UAxis))});
          args00.Draw(GLPrimType.Lines, new[] {origin, origin.OffsetVector(Geometry.PointOfVector3d(target.VAxis))});
          args00.Draw(GLPrimType.Lines, new[] {origin, origin.OffsetVector(Geometry.PointOfVector3d(target.WAxis))});
          return;
        }
      };
      return GraphicsUT.CreateScene(args10);
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Triangle3dSceneFactory : AbstractSceneFactory<Triangle<Point3d>> {
    
    public override IScene Create(Triangle<Point3d> target, object[] _arg1) {
      // One normal is shared by all three vertices, so the triangle shades flat.
      Vector3d normal = target.Normal;
      return GraphicsUT.CreateScene(GLPrimType.Triangles, target.Points.Select<Point3d, PointNormal3d>(delegate(Point3d point) {
        return new PointNormal3d(normal, point);
      }).ToArray<PointNormal3d>());
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Triangle3fSceneFactory : AbstractSceneFactory<Triangle<Point3f>> {
    
    public override IScene Create(Triangle<Point3f> target, object[] _arg1) {
      Vector3f normal = target.Normal.To3f();
      return GraphicsUT.CreateScene(GLPrimType.Triangles, target.Points.Select<Point3f, PointNormal3f>(delegate(Point3f point) {
        return new PointNormal3f(normal, point);
      }).ToArray<PointNormal3f>());
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Triangle3dSoupSceneFactory : AbstractSceneFactory<Soup<Triangle<Point3d>>> {
    
    public override IScene Create(Soup<Triangle<Point3d>> soup, object[] _arg1) {
      Immutarray<Triangle<Point3d>> tris = soup.Items;
      // Three vertices per triangle, laid out in order as 3*i, 3*i+1 and 3*i+2; an empty soup
      // gives an empty array.
      PointNormal3f[] array10 = Microsoft.FSharp.Collections.ArrayModule.Create<PointNormal3f>(3 * tris.Length, default(PointNormal3f));
      for (int num = 0; num <= tris.Length - 1; num++) {
        Triangle<Point3d> tri = tris[num];
        // Double-precision points and normals are narrowed to float for drawing.
        Vector3f normal = tri.Normal.To3f();
        array10[3 * num] = new PointNormal3f(normal, tri.Point1.To3f());
        array10[3 * num + 1] = new PointNormal3f(normal, tri.Point2.To3f());
        array10[3 * num + 2] = new PointNormal3f(normal, tri.Point3.To3f());
      };
      return GraphicsUT.CreateScene(GLPrimType.Triangles, array10);
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Triangle3fSoupSceneFactory : AbstractSceneFactory<Soup<Triangle<Point3f>>> {
    
    public override IScene Create(Soup<Triangle<Point3f>> soup, object[] _arg1) {
      Immutarray<Triangle<Point3f>> tris = soup.Items;
      PointNormal3f[] array10 = Microsoft.FSharp.Collections.ArrayModule.Create<PointNormal3f>(3 * tris.Length, default(PointNormal3f));
      for (int num = 0; num <= tris.Length - 1; num++) {
        Triangle<Point3f> tri = tris[num];
        Vector3f normal = tri.Normal.To3f();
        array10[3 * num] = new PointNormal3f(normal, tri.Point1);
        array10[3 * num + 1] = new PointNormal3f(normal, tri.Point2);
        array10[3 * num + 2] = new PointNormal3f(normal, tri.Point3);
      };
      return GraphicsUT.CreateScene(GLPrimType.Triangles, array10);
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Segment3dSoupSceneFactory : AbstractSceneFactory<Soup<Segment3d>> {
    
    public override IScene Create(Soup<Segment3d> soup, object[] _arg1) {
      Point3d[] segments = new Point3d[2 * soup.Items.Length];
      for (int i = 0; i <= segments.Length - 1; i++) {
        // Even slots take the segment start (parameter 0), odd slots its end (parameter 1); slot i
        // belongs to segment i/2, so 5 gives the end of segment 2.
        segments[i] = soup.Items[i / 2].PointAt((i & 1) == 0 ? 0.0 : 1.0);
      };
      return GraphicsUT.CreateScene(GLPrimType.Lines, segments);
    }
    
  }

  [Serializable]
  public class MeshSceneFactory<TPoint> : AbstractSceneFactory<IMesh<TPoint>> where TPoint : IPoint3d {
    
    public override IScene Create(IMesh<TPoint> mesh, object[] _arg1) {
      // No Export attribute appears here, so the open generic type is not registered as shown.
      return GraphicsUT.CreateCompositeScene(MeshSceneFactoryUtility<TPoint>.mesh2scenes(mesh, 0, FSharpList<IVertexArrayScene>.Empty));
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class ColoredMesh3fSceneFactory : AbstractSceneFactory<IMesh<ColoredPoint3f>> {
    
    public override IScene Create(IMesh<ColoredPoint3f> mesh, object[] _arg1) {
      IMesh<ColoredPoint3f> args10 = mesh;
      return GraphicsUT.CreateScene(GLPrimType.Triangles, args10.TriangleIndices().SelectMany<Facet, ColoredPointNormal3f>(delegate(Facet facet) {
        ColoredPoint3f p1 = args10.GetVertex(facet.Index1);
        ColoredPoint3f p2 = args10.GetVertex(facet.Index2);
        ColoredPoint3f p3 = args10.GetVertex(facet.Index3);
        // The normal is computed per facet and copied onto all three vertices, so shared vertices
        // are emitted once per facet and shading is flat.
        Vector3f n = new Triangle<ColoredPoint3f>(p1, p2, p3).Normal.To3f();
        return new[] {new ColoredPointNormal3f(n, p1), new ColoredPointNormal3f(n, p2), new ColoredPointNormal3f(n, p3)};
      }).ToArray<ColoredPointNormal3f>());
    }
    
  }


  [Serializable]
  public class BreathScene<T> : BreathObject, IBuild, IDependent, IScene {
    internal IBreath<T> src;
    internal IScene scene;

    /// <summary>
    /// The single source is the dependency that drives rebuilding; OfType drops it if it is null.
    /// </summary>
    IEnumerable<IBreath> IDependent.Sources { get { return new[] { src }.OfType<IBreath>(); } }

    void IBuild.Build() {
      // The scene is rebuilt from the source's current value each time Build runs.
      scene = SceneFactory.NewInstance((object) src.Value, new object[0]);
    }
  }

}
