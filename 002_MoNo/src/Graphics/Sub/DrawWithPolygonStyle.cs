/*
 * Draws a shape callback in up to three passes (filled faces, edges and vertices), chosen by the
 * PolygonStyle decoration on the context and its current polygon mode. The public Run reduces the
 * style to the flags that suit that mode. The private Run makes each pass inside one pushed scope,
 * giving each its own polygon mode, color and shader. Faces are pushed back with a polygon offset
 * so that the later edge and vertex passes show on top. With no decoration, only DrawFaces runs.
 */
using System;
using System.Drawing;
using MoNo.OpenGL;

namespace MoNo.Graphics.Sub
{
  static class DrawWithPolygonStyle
  {
    public static float PolygonOffsetFactor = 0.0f;
    public static float PolygonOffsetUnits = 1e4f;

    // 表示属性を設定して描画 draw() を呼び出す。描画後は表示属性を復元する。
    public static void Run(Action<ISceneContext> draw, ISceneContext sc)
    {
      var style = sc.PeekDecoration<PolygonStyle>();
      if (style == null)
      {
        DrawFaces(draw, sc);
        return;
      }

      // Modes other than these three draw nothing.
      switch (sc.PolygonMode)
      {
        case PolygonMode.Fill:
          Run(draw, sc, style.Flag, style.ShaderApplicableFlag);
          break;
        // Line mode cannot fill faces, so a face or edge request becomes edges, and the vertex
        // flag is kept.
        case PolygonMode.Line:
          {
            var style1 = style.Flag & PolygonStyles.Vertex;
            if (style.DrawFace || style.DrawEdge)
            {
              style1 |= PolygonStyles.Edge;
            }
            Run(draw, sc, style1, style.ShaderApplicableFlag);
            break;
          }
        case PolygonMode.Point:
          Run(draw, sc, PolygonStyles.Vertex, style.ShaderApplicableFlag);
          break;
      }
    }

    static void Run(Action<ISceneContext> draw, ISceneContext sc, PolygonStyles style, PolygonStyles shaderStyle)
    {
      using (var _ = sc.Push())
      {
        var fillPoly = (style & PolygonStyles.Face) != 0;
        var drawEdge = (style & PolygonStyles.Edge) != 0;
        var drawVertex = (style & PolygonStyles.Vertex) != 0;

        if (fillPoly)
        {
          _.PolygonMode = PolygonMode.Fill;

          MGL.PolygonOffsetFillEnabled = true;
          {
            // The offset units grow with the square root of ViewingScale over ViewingDepth; a
            // scale of 4 and a depth of 100 give 0.2 × 1e4 = 2000 units.
            var factor = (float)System.Math.Sqrt(sc.Camera.ViewingScale / sc.Camera.ViewingDepth);
            GL.glPolygonOffset(PolygonOffsetFactor, factor * PolygonOffsetUnits);
          }
          if ((shaderStyle & PolygonStyles.Face) == 0)
          {
            // Changes made on the scope carry into the later passes and are undone when the scope
            // is disposed.
            _.ShaderProgram = 0;
          }
          DrawFaces(draw, sc);
          MGL.PolygonOffsetFillEnabled = false;
        }

        if (drawEdge)
        {
          if (fillPoly)
          {
            SetEdgeColor(_);
          }

          _.PolygonMode = PolygonMode.Line;

          if ((shaderStyle & PolygonStyles.Edge) == 0)
          {
            _.ShaderProgram = 0;
          }
          draw(sc);
        }

        if (drawVertex)
        {
          if (fillPoly | drawEdge)
          {
            SetVertexColor(_);
          }

          _.PolygonMode = PolygonMode.Point;

          if ((shaderStyle & PolygonStyles.Edge) == 0)
          {
            _.ShaderProgram = 0;
          }
          draw(sc);
        }
      }
    }

    static void SetEdgeColor(IScope scope)
    {
      var c = scope.Color;
      // Halves each RGB channel so that edges draw darker than the faces beneath them.
      scope.Color = Color.FromArgb(c.R / 2, c.G / 2, c.B / 2);
      scope.Lighting = false;
    }

    static void SetVertexColor(IScope scope)
    {
      // Complements the packed ARGB value, so red vertices show as cyan.
      scope.Color = Color.FromArgb(~scope.Color.ToArgb());
      scope.Lighting = false;
    }

    static void DrawFaces(Action<ISceneContext> draw, ISceneContext sc)
    {
      // Culling front faces first draws the far side; culling back faces next draws the near side
      // over it, so translucent blending comes out back to front.
      if (sc.Color.A < 255 && !sc.BackFaceCulling) // 半透明
      {
        MGL.CullFaceEnabled = true;
        MGL.CullFace = GLFace.Front;
        draw(sc);
        MGL.CullFace = GLFace.Back;
        draw(sc);
        sc.BackFaceCulling = false; // 形状 draw() に対して BackFaceCulling を 2 回指定しないように。
      }
      else // 不透明
      {
        draw(sc);
      }
    }
  }
}
