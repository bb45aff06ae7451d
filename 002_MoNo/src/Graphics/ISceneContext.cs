/*
 * Declares the drawing state a scene sees while it draws: camera, render switches, material,
 * colour, line and point style, matrix and selection modes. Setting a property on the context
 * changes that state directly. Push returns an IScope that exposes a similar subset plus
 * ShaderProgram and is disposed to end the scope. Drawing goes through Draw methods that take a
 * callback, which receives an IBeginEnd for one primitive type.
 */
using System;
using System.Drawing;
using MoNo.OpenGL;
using static MoNo.OpenGL.MGL;

namespace MoNo.Graphics
{
    public interface ISceneContext
    {
        IContext Context { get; }
        ICamera Camera { get; }

        SceneLocation Location { get; }
        bool Highlighting { get; set; }
        bool ViewOperation { get; set; }

        bool Lighting { get; set; }
        bool Normalization { get; set; }
        bool AutoNormal { get; set; }

        bool DepthTest { get; set; }
        bool DepthMask { get; set; }

        bool StencilTest { get; set; }

        bool ColorMaterial { get; set; }
        MGL.Material FrontMaterial { get; set; }
        MGL.Material BackMaterial { get; set; }
        void SetMaterial(MGL.Material material);
        Color Color { get; set; }
        Vector3d Normal { get; set; }

        bool BackFaceCulling { get; set; }

        PolygonMode PolygonMode { get; set; }
        LineStipple LineStipple { get; set; }
        float PointSize { get; set; }
        float LineWidth { get; set; }

        HmMatrix3f Matrix { get; set; }
        bool IsSelectionMode { get; }
        bool IsColorMapSelectionMode { get; }

        /// <summary>
        /// These return IDisposable, so callers can bracket the drawing of one pick object or one
        /// colour-map pass in a using block.
        /// </summary>
        IDisposable EnterColorMapSelectionMode(SelectionColorMap map);
        void SetLocation(SceneLocation location);
        IDisposable PushPickName(Object obj);
        IDisposable PushPickColor(Object obj);
        Color GetPixel(Point2i pt);
        uint GetDepth(Point2i pt);
        uint GetDepth(Box2i rect);
        /// <summary>
        /// Push adds a decoration. Pop and Peek look one up by Type, given either as an argument or
        /// as the generic parameter; Pop also removes it.
        /// </summary>
        void PushDecoration(IDecoration deco);
        IDecoration PopDecoration(Type type);
        IDecoration PeekDecoration(Type type);
        T PopDecoration<T>() where T : IDecoration;
        T PeekDecoration<T>() where T : IDecoration;

        /// <summary>
        /// Draw takes the primitive type explicitly, while the named forms fix it; each one passes
        /// an IBeginEnd to the callback for emitting vertices.
        /// </summary>
        void Draw(GLPrimType type, Action<IBeginEnd> draw);
        void DrawPoints(Action<IBeginEnd> draw);
        void DrawLines(Action<IBeginEnd> draw);
        void DrawLineStrip(Action<IBeginEnd> draw);
        void DrawLineLoop(Action<IBeginEnd> draw);
        void DrawTriangles(Action<IBeginEnd> draw);
        void DrawTriangleStrip(Action<IBeginEnd> draw);
        void DrawTriangleFan(Action<IBeginEnd> draw);
        void DrawQuads(Action<IBeginEnd> draw);
        void DrawQuadStrip(Action<IBeginEnd> draw);
        void DrawPolygon(Action<IBeginEnd> draw);
        void DrawStrokeRoman(String str, int x, int y, double scale);
        void DrawStrokeRoman(String str, Point3d pos, double scale);

        IScope Push();
    }

    /// <summary>
    /// Disposing the scope ends it. Its properties mirror the context's, so state can be changed
    /// inside a using block, and ShaderProgram is settable only here.
    /// </summary>
    public interface IScope : IDisposable
    {
        ISceneContext SceneContext { get; }

        bool BackFaceCulling { get; set; }
        bool ColorMaterial { get; set; }
        bool DepthMask { get; set; }
        bool DepthTest { get; set; }
        bool StencilTest { get; set; }

        void EnableDecoration(IDecoration deco);

        bool Lighting { get; set; }
        bool Normalization { get; set; }
        bool AutoNormal { get; set; }

        LineStipple LineStipple { get; set; }
        float LineWidth { get; set; }
        Color Color { get; set; }
        MGL.Material FrontMaterial { get; set; }
        MGL.Material BackMaterial { get; set; }
        void SetMaterial(MGL.Material material);
        HmMatrix3f Matrix { get; set; }
        void MultMatrix(HmMatrix3d mat);
        void MultMatrix(HmMatrix3f mat);

        void MultMatrix(CodSys3d codsys);
        Vector3d Normal { get; set; }
        float PointSize { get; set; }
        PolygonMode PolygonMode { get; set; }

        uint ShaderProgram { get; set; }
    }
}
