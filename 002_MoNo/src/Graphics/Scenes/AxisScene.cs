/*
 * Draws coordinate axes as three colored arrows, with optional X, Y and Z labels and a point at
 * the origin, sized relative to the camera's world sphere. The static DrawAxes does the drawing
 * for any length and can be called on its own. The instance Draw first reads the world sphere
 * radius, then passes AxisLengthPerRadius times that radius to DrawAxes. The bounding box and
 * sphere use the radius cached by the last Draw, so they stay at the 1.0 default until the scene
 * has been drawn once.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MoNo.Graphics.Scenes
{
  public class AxisScene : IScene, IBoundary3d
  {
    double _worldRadius = 1.0;
    double _axisLengthPerRadius = 0.25;

    /// <summary>
    /// Every state change goes through the pushed scope, so lighting, color, line width and point
    /// size return to their earlier values when the scope is disposed. Labels sit 10% beyond each
    /// arrow tip.
    /// </summary>
    public static void DrawAxes(ISceneContext sc, double len, bool drawXyzText)
    {
      using (var _ = sc.Push())
      {
        _.Lighting = false;

        if (drawXyzText)
        {
          _.Color = Color.LightGray;
          sc.DrawStrokeRoman("X", GeomUT.P(1.1 * len, 0, 0), 0.1);
          sc.DrawStrokeRoman("Y", GeomUT.P(0, 1.1 * len, 0), 0.1);
          sc.DrawStrokeRoman("Z", GeomUT.P(0, 0, 1.1 * len), 0.1);
        }

        _.LineWidth = 2.0f;

        _.Color = Color.Red;
        sc.DrawLineStrip(gl => { gl.Vertices(ArrowAxisX(len)); });
        _.Color = Color.LimeGreen;
        sc.DrawLineStrip(gl => { gl.Vertices(ArrowAxisY(len)); });
        _.Color = Color.Blue;
        sc.DrawLineStrip(gl => { gl.Vertices(ArrowAxisZ(len)); });

        _.PointSize = 6.0f;
        _.Color = Color.White;
        sc.DrawPoints(gl => { gl.Vertex(0f, 0f, 0f); });
      }
    }
    /// <summary>
    /// These points form one line strip. It runs from the origin to the tip as the shaft, then
    /// traces two closed triangles back to the tip, with barbs at 90% of the length offset 2% in Y
    /// and then in Z. For len 1 the barbs are (0.9, ±0.02, 0) and (0.9, 0, ±0.02).
    /// </summary>
    static IEnumerable<Point3d> ArrowAxisX(double len)
    {
      yield return GeomUT.P(0.0, 0.0, 0.0);
      yield return GeomUT.P(len, 0.0, 0.0);
      yield return GeomUT.P(0.90 * len, +0.02 * len, 0.0);
      yield return GeomUT.P(0.90 * len, -0.02 * len, 0.0);
      yield return GeomUT.P(len, 0.0, 0.0);
      yield return GeomUT.P(0.90 * len, 0.0, +0.02 * len);
      yield return GeomUT.P(0.90 * len, 0.0, -0.02 * len);
      yield return GeomUT.P(len, 0.0, 0.0);
    }
    /// <summary>
    /// This follows the same pattern as ArrowAxisX with the shaft along Y and the barbs offset in
    /// Z, then in X.
    /// </summary>
    static IEnumerable<Point3d> ArrowAxisY(double len)
    {
      yield return GeomUT.P(0.0, 0.0, 0.0);
      yield return GeomUT.P(0.0, len, 0.0);
      yield return GeomUT.P(0.0, 0.90 * len, +0.02 * len);
      yield return GeomUT.P(0.0, 0.90 * len, -0.02 * len);
      yield return GeomUT.P(0.0, len, 0.0);
      yield return GeomUT.P(+0.02 * len, 0.90 * len, 0.0);
      yield return GeomUT.P(-0.02 * len, 0.90 * len, 0.0);
      yield return GeomUT.P(0.0, len, 0.0);
    }
    static IEnumerable<Point3d> ArrowAxisZ(double len)
    {
      yield return GeomUT.P(0.0, 0.0, 0.0);
      yield return GeomUT.P(0.0, 0.0, len);
      yield return GeomUT.P(+0.02 * len, 0.0, 0.90 * len);
      yield return GeomUT.P(-0.02 * len, 0.0, 0.90 * len);
      yield return GeomUT.P(0.0, 0.0, len);
      yield return GeomUT.P(0.0, +0.02 * len, 0.90 * len);
      yield return GeomUT.P(0.0, -0.02 * len, 0.90 * len);
      yield return GeomUT.P(0.0, 0.0, len);
    }

    public double AxisLengthPerRadius
    {
      get { return _axisLengthPerRadius; }
      set { _axisLengthPerRadius = value; }
    }

    public double AxisLength
    {
      get { return _axisLengthPerRadius * _worldRadius; }
    }

    public void Draw(ISceneContext sc)
    {
      // The radius is cached so that AxisLength and the bounds match what was last drawn; with the
      // defaults, 0.25 × radius 4 gives arrows of length 1.
      _worldRadius = sc.Camera.WorldSphere.Radius;
      DrawAxes(sc, AxisLength, true);
    }

    public Box3d BoundingBox
    {
      get { return new Box3d(Point3d.Zero, new Size3d(AxisLength)); }
    }

    public Sphere3d BoundingSphere
    {
      get { return BoundingBox.BoundingSphere; }
    }
  }
}
