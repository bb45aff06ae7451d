/*
 * Turns a depth framebuffer into a triangle mesh. toMesh3d samples the image on a regular pixel
 * grid. AddPoint stores each recovered 3D position and records its index in a grid table, where -1
 * marks an empty cell. IsAssigned then lets a second pass keep only the grid squares whose four
 * corners all have points.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using MoNo.Geometries;
using MoNo.Graphics;

namespace MoNo.Geometries.Scenes {
  public static class DepthImageModule {
    [Serializable]
    internal class AddPoint: FSharpFunc<Point3d, Unit> {
      public override Unit Invoke(Point3d pos) {
        // The index is taken before the Add, so it equals the point's position in the list: the
        // first point stored gets 0.
        table[iu, iv] = points.Count;
        points.Add(pos);
        return null;
      }
      internal AddPoint(List<Point3d> points_stack0, int[,] table_stack0, int iu_stack0, int iv_stack0) {
        this.points = points_stack0;
        this.table = table_stack0;
        this.iu = iu_stack0;
        this.iv = iv_stack0;
      }
      public List<Point3d> points;
      public int[,] table;
      public int iu;
      public int iv;
    }
    [Serializable]
    internal class IsAssigned: FSharpFunc<int, bool> {
      internal IsAssigned() {
      }
      public override bool Invoke(int y) {
        return !(-1 == y);
      }
    }
    public static Mesh<Point3d> toMesh3d(int pitchU, int pitchV, FramebufferImage<System.Single> depthmap) {
      Size2i screenSize = depthmap.Camera.ScreenSize;
      // Integer division drops leftover pixels: a 642-pixel width with pitchU 4 gives 160 columns,
      // and the last two pixel columns are never sampled.
      int iu_count = screenSize.X / pitchU;
      int iv_count = screenSize.Y / pitchV;
      List<Point3d> points = new List<Point3d>();
      List<Facet> faces = new List<Facet>();
      int[,] table = Microsoft.FSharp.Collections.Array2DModule.CreateBased<int>(0, 0, iu_count, iv_count, -1);
      for (int iu = 0; iu <= iu_count - 1; iu++)
      for (int iv = 0; iv <= iv_count - 1; iv++) {
        // Cell (iu, iv) samples the pixel (iu * pitchU, iv * pitchV).
        Microsoft.FSharp.Core.OptionModule.Iterate<Point3d>(new AddPoint(points, table, iu, iv), MoNo.Graphics.DepthImageModule.tryGetPosition(new Point2i(iu * pitchU, iv * pitchV), depthmap));
      };
      for (int iu = 1; iu <= iu_count - 1; iu++)
      for (int iv = 1; iv <= iv_count - 1; iv++) {
        // The corners go around the square from (iu-1, iv-1) through (iu-1, iv) and (iu, iv) to
        // (iu, iv-1), so ids[0]-ids[2] and ids[1]-ids[3] are its two diagonals.
        int[] ids = new[] {table[iu - 1, iv - 1], table[iu - 1, iv], table[iu, iv], table[iu, iv - 1]};
        if (Microsoft.FSharp.Collections.ArrayModule.ForAll<int>(new IsAssigned(), ids)) {
          Point3d x0 = points[ids[0]];
          Point3d x1 = points[ids[1]];
          Point3d x2 = points[ids[2]];
          Point3d x3 = points[ids[3]];
          Vector3d d0 = x0 - x2;
          Vector3d d1 = x1 - x3;
          // The square is split along its shorter diagonal, and along x0-x2 on a tie; for example,
          // diagonals of length 1.0 for d0 and 1.4 for d1 give the triangles (0,1,2) and (0,2,3).
          if (!(d0.Length > d1.Length)) {
            faces.Add(new Facet(ids[0], ids[1], ids[2]));
            faces.Add(new Facet(ids[0], ids[2], ids[3]));
          }
          else {
            faces.Add(new Facet(ids[0], ids[1], ids[3]));
            faces.Add(new Facet(ids[1], ids[2], ids[3]));
          };
        }
      };
      return new Mesh<Point3d>(points.ToArray(), faces.ToArray());
    }
  }
}
