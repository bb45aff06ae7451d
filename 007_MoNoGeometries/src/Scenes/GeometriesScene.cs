/*
 * Scene factories, each exported to MEF as an ISceneFactory, that turn one kind of geometry into a
 * drawable IScene. Simple shapes hand a closure from SceneBuilders to GraphicsUT.CreateScene.
 * Triangles, soups and clouds are flattened into vertex arrays drawn as triangles, lines or
 * points, and meshes become a composite of vertex-array scenes. BreathScene wraps a source value:
 * Build asks SceneFactory for a scene for the source's current value, and Draw forwards to that
 * scene.
 */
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
    
    /// <summary>
    /// The closure captures the line, and its Invoke becomes the draw callback that GraphicsUT runs
    /// with the scene context; the second Create argument is ignored here, as in every factory in
    /// this file.
    /// </summary>
    protected override IScene Create(Line3d target, object[] _arg1) {
      return GraphicsUT.CreateScene(new Action<ISceneContext>(new SceneBuilders.DrawLineClosure(target).Invoke));
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Cube3dSceneFactory : AbstractSceneFactory<Cube3d> {
    
    protected override IScene Create(Cube3d target, object[] _arg1) {
      return GraphicsUT.CreateScene(new Action<ISceneContext>(new SceneBuilders.DrawCubeClosure(target).Invoke));
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Box3dSceneFactory : AbstractSceneFactory<Box3d> {
    
    protected override IScene Create(Box3d target, object[] _arg1) {
      return GraphicsUT.CreateScene(new Action<ISceneContext>(new SceneBuilders.DrawBoxClosure(target).Invoke));
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Sphere3dSceneFactory : AbstractSceneFactory<Sphere3d> {
    
    protected override IScene Create(Sphere3d target, object[] _arg1) {
      return GraphicsUT.CreateScene(new Action<ISceneContext>(new SceneBuilders.DrawSphereClosure(target).Invoke));
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Segment3dSceneFactory : AbstractSceneFactory<Segment3d> {
    
    protected override IScene Create(Segment3d target, object[] _arg1) {
      return GraphicsUT.CreateScene(new Action<ISceneContext>(new SceneBuilders.DrawSegmentClosure(target).Invoke));
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class CodSys3dSceneFactory : AbstractSceneFactory<CodSys3d> {
    
    protected override IScene Create(CodSys3d target, object[] _arg1) {
      return GraphicsUT.CreateScene(new Action<ISceneContext>(new SceneBuilders.DrawCodSysClosure(target).Invoke));
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Triangle3dSceneFactory : AbstractSceneFactory<Triangle<Point3d>> {
    
    protected override IScene Create(Triangle<Point3d> target, object[] _arg1) {
      // The face normal is computed once and copied into all three vertices, so the whole triangle
      // shares one normal.
      Vector3d normal = target.Normal;
      return GraphicsUT.CreateScene(GLPrimType.Triangles, target.Points.Select<Point3d, PointNormal3d>(delegate(Point3d point) {
        return new PointNormal3d(normal, point);
      }).ToArray<PointNormal3d>());
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Triangle3fSceneFactory : AbstractSceneFactory<Triangle<Point3f>> {
    
    protected override IScene Create(Triangle<Point3f> target, object[] _arg1) {
      // The normal is converted with To3f to match the single-precision vertices, whose points are
      // used without conversion.
      Vector3f normal = target.Normal.To3f();
      return GraphicsUT.CreateScene(GLPrimType.Triangles, target.Points.Select<Point3f, PointNormal3f>(delegate(Point3f point) {
        return new PointNormal3f(normal, point);
      }).ToArray<PointNormal3f>());
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Triangle3dSoupSceneFactory : AbstractSceneFactory<Soup<Triangle<Point3d>>> {
    
    protected override IScene Create(Soup<Triangle<Point3d>> soup, object[] _arg1) {
      Immutarray<Triangle<Point3d>> tris = soup.Items;
      // Each triangle takes three consecutive slots at 3*num, 3*num+1 and 3*num+2, so triangle 2
      // fills slots 6 to 8, and an empty soup gives an empty array.
      PointNormal3f[] array10 = Microsoft.FSharp.Collections.ArrayModule.Create<PointNormal3f>(3 * tris.Length, default(PointNormal3f));
      for (int num = 0; num <= tris.Length - 1; num++) {
        Triangle<Point3d> tri = tris[num];
        // The positions and the normal are all narrowed to single precision, and the three
        // vertices share the face normal.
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
    
    protected override IScene Create(Soup<Triangle<Point3f>> soup, object[] _arg1) {
      Immutarray<Triangle<Point3f>> tris = soup.Items;
      PointNormal3f[] array10 = Microsoft.FSharp.Collections.ArrayModule.Create<PointNormal3f>(3 * tris.Length, default(PointNormal3f));
      for (int num = 0; num <= tris.Length - 1; num++) {
        Triangle<Point3f> tri = tris[num];
        // This uses the same layout as the double-precision soup, but the points are already
        // single precision, so only the normal needs To3f.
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
    
    protected override IScene Create(Soup<Segment3d> soup, object[] _arg1) {
      // Each segment takes two points: a soup of 3 segments gives 6 slots, each filled by
      // SceneBuilders.SegmentPoint for its index, and the array is drawn as independent lines.
      Point3d[] segments = new Point3d[2 * soup.Items.Length];
      for (int i = 0; i <= segments.Length - 1; i++) {
        segments[i] = SceneBuilders.SegmentPoint(soup, i);
      };
      return GraphicsUT.CreateScene(GLPrimType.Lines, segments);
    }
    
  }

  [Serializable]
  public class MeshSceneFactory<TPoint> : AbstractSceneFactory<IMesh<TPoint>> where TPoint : IPoint3d {
    
    /// <summary>
    /// SceneBuilders.CreateScenes breaks the mesh into vertex-array scenes, starting at index 0
    /// with an empty list, and all of them are drawn together as one composite scene.
    /// </summary>
    protected override IScene Create(IMesh<TPoint> mesh, object[] _arg1) {
      // The open generic type is not exported; the factories for the four point kinds below are.
      return GraphicsUT.CreateCompositeScene(SceneBuilders.CreateScenes<TPoint>(mesh, 0, FSharpList<IVertexArrayScene>.Empty));
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Mesh3dSceneFactory : MeshSceneFactory<Point3d> {
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Mesh3fSceneFactory : MeshSceneFactory<Point3f> {
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class MeshNormal3dSceneFactory : MeshSceneFactory<PointNormal3d> {
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class MeshNormal3fSceneFactory : MeshSceneFactory<PointNormal3f> {
  }

  [Serializable]
  public class CloudSceneFactory<TPoint> : AbstractSceneFactory<Cloud<TPoint>> where TPoint : IPoint3d {
    
    /// <summary>
    /// Only each point's Position is drawn, so normals and any other per-point data of the point
    /// type are dropped.
    /// </summary>
    protected override IScene Create(Cloud<TPoint> cloud, object[] _arg1) {
      // The open generic type is not exported; the factories for the four point kinds below are.
      return GraphicsUT.CreateScene(GLPrimType.Points, cloud.Points.Select<TPoint, Point3d>(delegate(TPoint point) {
        return point.Position;
      }).ToArray<Point3d>());
    }
    
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Cloud3dSceneFactory : CloudSceneFactory<Point3d> {
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class Cloud3fSceneFactory : CloudSceneFactory<Point3f> {
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class CloudNormal3dSceneFactory : CloudSceneFactory<PointNormal3d> {
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class CloudNormal3fSceneFactory : CloudSceneFactory<PointNormal3f> {
  }

  [Serializable]
  [System.ComponentModel.Composition.Export(typeof(ISceneFactory))]
  public class ColoredMesh3fSceneFactory : AbstractSceneFactory<IMesh<ColoredPoint3f>> {
    
    /// <summary>
    /// SceneBuilders.ColoredMeshSequence expands the colored mesh into colored vertices with
    /// normals, which are collected into one array and drawn as triangles; every argument after the
    /// mesh starts at its default value.
    /// </summary>
    protected override IScene Create(IMesh<ColoredPoint3f> mesh, object[] _arg1) {
      return GraphicsUT.CreateScene(GLPrimType.Triangles, SeqModule.ToArray<ColoredPointNormal3f>(new SceneBuilders.ColoredMeshSequence(mesh, default(Facet), default(ColoredPoint3f), default(ColoredPoint3f), default(ColoredPoint3f), default(Vector3f), null, 0, default(ColoredPointNormal3f))));
    }
    
  }


  /// <summary>
  /// Ties a source to a scene: the dependency, build and draw members all work through the src and
  /// scene fields.
  /// </summary>
  [Serializable]
  public class BreathScene<T> : BreathObject, IBuild, IDependent, IScene {
    /// <summary>
    /// This is the source whose Value is turned into a scene on each Build.
    /// </summary>
    internal IBreath<T> src;
    /// <summary>
    /// This stays null until the first Build and is replaced by a new scene on every later Build.
    /// </summary>
    internal IScene scene;

    /// <summary>
    /// The dependency sequence is built from this instance and filtered with OfType, so only its
    /// IBreath items are reported as sources.
    /// </summary>
    IEnumerable<IBreath> IDependent.Sources { get { return new SceneBuilders.BreathSceneSequence<T>(this, 0, null).OfType<IBreath>(); } }

    void IBuild.Build() {
      // The current value is boxed and passed to SceneFactory.NewInstance with an empty argument
      // array, so a rebuild reflects whatever the source holds at that moment.
      scene = SceneFactory.NewInstance((object) src.Value, new object[0]);
    }

    void IScene.Draw(ISceneContext sc) {
      // Nothing is drawn until Build has run once.
      if (scene != null) {
        scene.Draw(sc);
      }
    }
  }

}
