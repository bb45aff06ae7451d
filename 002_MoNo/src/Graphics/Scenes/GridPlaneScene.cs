/*
 * Draws a gray, unlit grid over Bounds in the XY plane of the CodSys coordinate system. It picks a
 * spacing from the camera's length per pixel so that grid lines stay a readable distance apart on
 * screen.
 */
using System;
using MoNo.OpenGL;

namespace MoNo.Graphics.Scenes
{
  public class GridPlaneScene : IScene
  {
    public CodSys3d CodSys = CodSys3d.Unit;
    public Box2d Bounds = GeomUT.Box(GeomUT.P(-1.0, -1.0), GeomUT.P(+1.0, +1.0));

    public void Draw(ISceneContext sc)
    {
      using (var _ = sc.Push())
      {
        _.Lighting = false;
        _.Color = GraphicsUT.ToDrawingColor(new Color3f(0.5f, 0.5f, 0.5f));

        _.MultMatrix(CodSys);

        // 座標系 CodSys をカメラの透視変換で viewport 座標系に変換したときに、
        // 目盛りの間隔が x 方向 (y 方向も) viewport 座標 16～80 単位程度になるような世界座標の長さを求める。
        var lengthPerPixel = sc.Camera.LengthPerPixel;

        // Rounds 16 pixels' worth of length up to a power of ten, then halves it if that exceeds
        // 80 pixels, which keeps the spacing between 16 and 80 pixels. For 0.007 per pixel,
        // log10(0.112) ≈ -0.95, the ceiling is 0 and the scale is 1, which is 143 px, so it is
        // halved to 0.5, which is 71 px.
        var x = System.Math.Log10(16.0 * lengthPerPixel);
        var scale = System.Math.Pow(10.0, System.Math.Ceiling(x));
        if (scale / lengthPerPixel > 80.0)
        {
          scale = scale / 2.0;
        }

        using (var __ = MGL.Begin(GLPrimType.Lines))
        {
          // Lines start at 0 and step outward in both directions, so one passes through the origin
          // whenever the origin lies inside Bounds; each loop stops before reaching the bound.
          for (var v = 0.0; v < Bounds.Upper.X; v += scale)
          {
            __.Vertex(v, Bounds.Lower.Y);
            __.Vertex(v, Bounds.Upper.Y);
          }
          for (var v = 0.0; v > Bounds.Lower.X; v -= scale)
          {
            __.Vertex(v, Bounds.Lower.Y);
            __.Vertex(v, Bounds.Upper.Y);
          }
          for (var v = 0.0; v < Bounds.Upper.Y; v += scale)
          {
            __.Vertex(Bounds.Lower.X, v);
            __.Vertex(Bounds.Upper.X, v);
          }
          for (var v = 0.0; v > Bounds.Lower.Y; v -= scale)
          {
            __.Vertex(Bounds.Lower.X, v);
            __.Vertex(Bounds.Upper.X, v);
          }
        }
      }
    }
  }
}
