/*
 * Implements the scene context on top of the MGL wrapper. Most render-state properties here do not
 * use fields: they read and write MGL's static state, so every instance sees the same values. The
 * instance itself keeps the camera, the location set by SetLocation, the view-operation and
 * highlighting flags, the active selection, the active selection color map and the per-type
 * decoration stacks. Picking works in two ways: BeginSelection opens a run that PushPickName feeds
 * with per-object names, and EnterColorMapSelectionMode opens a pass that PushPickColor feeds.
 * Pixel reads flip the top-down screen y before calling MGL.
 */
using MoNo.Core;
using MoNo.OpenGL;
using System;
using System.Collections.Generic;
using System.Linq;
using MGL = MoNo.OpenGL.MGL;

namespace MoNo.Graphics
{
    using Color = System.Drawing.Color;

	/// <summary>
	/// ISceneContextのOpenGL実装
	/// </summary>
	class GLSceneContext : ISceneContext
	{
		/// <summary>
		/// Shared do-nothing handle returned when a Begin/Enter/Push call has nothing to undo, so
		/// callers can always wrap the result in using without a null check.
		/// </summary>
		static readonly IDisposable _nullDispose = CoreUT.MakeDisposable(() => { });

		/// <summary>
		/// Invoked on every Context read rather than captured once, so the context returned is
		/// whatever the factory yields at that moment.
		/// </summary>
		readonly Func<MGL.IContext> _getContext;
		readonly ICamera _camera;
		bool _viewOperation;
		/// <summary>
		/// Set only through SetLocation; both DrawStrokeRoman overloads check it and draw nothing
		/// when it does not match their space.
		/// </summary>
		SceneLocation _location;

		/// <summary>
		/// Non-null only from BeginSelection until the callback it registers runs; PushPickName
		/// pushes names only while it is set.
		/// </summary>
		Selection _currentSelection;
		/// <summary>
		/// Non-null only inside the scope opened by EnterColorMapSelectionMode;
		/// IsColorMapSelectionMode and PushPickColor both test it.
		/// </summary>
		SelectionColorMap _currentSelectionColorMap;
		/// <summary>
		/// Keyed by each decoration's exact runtime type, so an instance of a subclass lands on its
		/// own stack and a lookup by its base type does not find it.
		/// </summary>
		Dictionary<Type, Stack<IDecoration>> _decorations = new Dictionary<Type, Stack<IDecoration>>();

		public GLSceneContext(Func<MGL.IContext> getContext, ICamera camera)
		{
            _getContext = getContext;
			_camera = camera;
		}

        // 旧コンストラクタ
        public GLSceneContext(MGL.IContext context, ICamera camera)
            : this(() => context, camera)
        { }

		public void SetLocation(SceneLocation location)
		{
			_location = location;
		}

		public MGL.IContext Context
		{
			get { return _getContext(); }
		}

		public ICamera Camera
		{
			get { return _camera; }
		}

		public SceneLocation Location
		{
			get { return _location; }
		}

		public bool Highlighting { get; set; }

		public bool ViewOperation
		{
			get { return _viewOperation; }
			set { _viewOperation = value; }
		}

		public bool Lighting
		{
			get { return MGL.LightingEnabled; }
			set { MGL.LightingEnabled = value; }
		}

		public bool Normalization
		{
			get { return MGL.NormalizeEnabled; }
			set { MGL.NormalizeEnabled = value; }
		}

		public bool AutoNormal
		{
			get { return MGL.AutoNormalEnabled; }
			set { MGL.AutoNormalEnabled = value; }
		}

		public bool DepthTest
		{
			get { return MGL.DepthTestEnabled; }
			set { MGL.DepthTestEnabled = value; }
		}

		public bool DepthMask
		{
			get { return MGL.DepthMask; }
			set { MGL.DepthMask = value; }
		}

		public bool StencilTest
		{
			get { return MGL.StencilTestEnabled; }
			set { MGL.StencilTestEnabled = value; }
		}

		public bool ColorMaterial
		{
			get { return MGL.ColorMaterialEnabled; }
			set
			{
				MGL.ColorMaterialEnabled = value;
				// Enabling also binds ambient and diffuse material on both faces to the current
				// color; disabling leaves that binding untouched.
				if (value)
				{
					MGL.SetColorMaterial(GLFace.FrontAndBack, GLMaterialColor.AmbientAndDiffuse);
				}
			}
		}

		public MGL.Material FrontMaterial
		{
			get { return MGL.FrontMaterial; }
			set { MGL.FrontMaterial = value; }
		}

		public MGL.Material BackMaterial
		{
			get { return MGL.BackMaterial; }
			set { MGL.BackMaterial = value; }
		}

		public void SetMaterial(MGL.Material material)
		{
			MGL.SetMaterial(GLFace.FrontAndBack, material);
		}

		#region 色設定

		public Color Color
		{
			get { return MGL.Color.ToDrawingColor(); }
			// Converts between the drawing Color and MGL's float color on every access, in both
			// directions.
			set { MGL.Color = value.ToColor4f(); }
		}

		public Vector3d Normal
		{
			get { return MGL.Normal; }
			set { MGL.Normal = value; }
		}

		#endregion

		public bool BackFaceCulling
		{
			get { return MGL.CullFaceEnabled; }
			// Culling and two-sided lighting are switched as a pair: culling on means one-sided
			// lighting, and culling off means two-sided. The getter reports only the cull enable
			// flag.
			set
			{
				if (value)
				{
					MGL.CullFaceEnabled = true;
					MGL.CullFace = GLFace.Back;
					MGL.LightingTwoSide = false;	// なんだろう？必要な気がするんだが
				}
				else
				{
					MGL.CullFaceEnabled = false;
					MGL.LightingTwoSide = true;
				}
			}
		}

		public PolygonMode PolygonMode
		{
			get
			{
				// Only the front-face mode is read; a value outside the three cases returns the
				// enum default.
				switch (MGL.FrontPolygonMode)
				{
				case OpenGL.GLPolygonMode.Point: return PolygonMode.Point;
				case OpenGL.GLPolygonMode.Line:  return PolygonMode.Line;
				case OpenGL.GLPolygonMode.Fill:  return PolygonMode.Fill;
				}
				return default(PolygonMode);
			}
			set
			{
				// The setter writes both faces at once; an unmatched value falls back to Fill.
				var mode = OpenGL.GLPolygonMode.Fill;
				switch (value)
				{
					case PolygonMode.Point: mode = OpenGL.GLPolygonMode.Point; break;
					case PolygonMode.Line:  mode = OpenGL.GLPolygonMode.Line;  break;
					case PolygonMode.Fill:  mode = OpenGL.GLPolygonMode.Fill;  break;
				}
				MGL.SetPolygonMode(OpenGL.GLFace.FrontAndBack, mode);
			}
		}

		public LineStipple LineStipple
		{
			get
			{
				// Solid is represented by disabling stippling, not by a pattern; every other enum
				// value is the 16-bit pattern itself, cast in both directions.
				if (!MGL.LineStippleEnabled)
				{
					return LineStipple.Solid;
				}
				return (LineStipple)MGL.LineStipplePattern;
			}
			set
			{
				if (value == LineStipple.Solid)
				{
					MGL.LineStippleEnabled = false;
				}
				else
				{
					MGL.LineStippleEnabled = true;
					MGL.LineStipplePattern = (UInt16)value;
				}
			}
		}

		public bool IsSelectionMode
		{
			get { return MGL.RenderMode == GLRenderMode.Select; }
		}

		public float PointSize
		{
			get { return MGL.PointSize; }
			set { MGL.PointSize = value; }
		}

		public float LineWidth
		{
			get { return MGL.LineWidth; }
			set { MGL.LineWidth = value; }
		}

		public HmMatrix3f Matrix
		{
			get { return MGL.Matrix; }
			set { MGL.Matrix = value; }
		}

		public Color GetPixel(Point2i pt)
		{
			// Converts a top-down y into a bottom-up row: with a screen height of 600, pt.Y = 0
			// reads row 599 and pt.Y = 599 reads row 0.
			return MGL.ReadColorPixel(GeomUT.P(pt.X, _camera.ScreenSize.Y - pt.Y - 1)).ToDrawingColor();
		}

		public UInt32 GetDepth(Point2i pt)
		{
			return MGL.ReadDepthPixel(GeomUT.P(pt.X, _camera.ScreenSize.Y - pt.Y - 1));
		}
		
		public UInt32 GetDepth(Box2i rect)
		{
			var x = rect.Lower.X;
			// The box's upper edge becomes the bottom row of the read. For a height of 600 and a
			// box with Lower (10,20), Upper.Y 30 and Size 4x10, the read starts at (10,569) with
			// size 4x10.
			var y = _camera.ScreenSize.Y - rect.Upper.Y - 1;
			// Width and height are clamped to at least 1, so an empty box still samples one pixel;
			// the smallest depth in the area is returned.
			var width  = Math.Max(1, rect.Size.X);
			var height = Math.Max(1, rect.Size.Y);
			rect = new Box2i(new Point2i(x, y), new Size2i(width, height));
			return MGL.ReadDepthPixels(rect).Min();
		}

		public IDisposable BeginSelection(Selection selection)
		{
			// Starts only when no selection is active and one is given; a nested or null call gets
			// the do-nothing handle and leaves the outer run untouched.
			if (_currentSelection == null && selection != null)
			{
				_currentSelection = selection;
				// The callback stores the collected items on the selection and clears
				// _currentSelection, which frees BeginSelection for the next pick.
				return Sub.SelectionMode.Run(items =>
				{
					_currentSelection.SetItems(items);
					_currentSelection = null;
				});
			}
			return _nullDispose;
		}

		public IDisposable PushPickName(object obj)
		{
			// Outside a selection run nothing is pushed, so drawing code can call this
			// unconditionally; inside a run the handle pops the name again, so handles must be
			// disposed in nesting order.
			if (_currentSelection != null)
			{
				GL.glPushName(_currentSelection.GetPickName(obj));
				return CoreUT.MakeDisposable(() => GL.glPopName());
			}
			return _nullDispose;
		}

		public bool IsColorMapSelectionMode
		{
			get { return _currentSelectionColorMap != null; }
		}

		public IDisposable EnterColorMapSelectionMode(SelectionColorMap map)
		{
			// Enters only when neither this context nor MGL is already in color-map mode; nested
			// calls get the do-nothing handle. The selection color is reset to a default Color3b
			// right after entering.
			if (_currentSelectionColorMap == null && !MGL.IsColorMapSelectionMode)
			{
				_currentSelectionColorMap = map;
				var mode = MGL.EnterColorMapSelectionMode();
				MGL.SetSelectionColor(new Color3b());
				// Disposal leaves MGL's color-map mode first and clears the map afterwards.
				return CoreUT.MakeDisposable(() =>
				{
					mode.Dispose();
					_currentSelectionColorMap = null;
				});
			}
			return _nullDispose;

		}

		public IDisposable PushPickColor(object obj)
		{
			// Delegates to the active map; outside color-map mode it returns the do-nothing
			// handle.
			return _currentSelectionColorMap != null ?
				_currentSelectionColorMap.PushPickColor(obj) : _nullDispose;
		}

		public void PushDecoration(IDecoration deco)
		{
			Stack<IDecoration> stack;
			// The stack for a type is created on first push; deco must not be null, because
			// GetType is called on it.
			if (!_decorations.TryGetValue(deco.GetType(), out stack))
			{
				stack = new Stack<IDecoration>();
				_decorations.Add(deco.GetType(), stack);
			}
			stack.Push(deco);
		}

		public IDecoration PopDecoration(Type type)
		{
			Stack<IDecoration> stack;
			// Returns null both when the type was never pushed and when its stack has been
			// emptied.
			if (_decorations.TryGetValue(type, out stack))
			{
				if (stack.Count == 0)
				{
					return null;
				}
				return stack.Pop();
			}
			return null;
		}

		public IDecoration PeekDecoration(Type type)
		{
			// Same lookup as PopDecoration, but the entry stays on the stack.
			Stack<IDecoration> stack;
			if (_decorations.TryGetValue(type, out stack))
			{
				if (stack.Count == 0)
				{
					return null;
				}
				return stack.Peek();
			}
			return null;
		}

		public T PopDecoration<T>() where T : IDecoration
		{
			// Looks up exactly typeof(T), so a decoration pushed as a subclass of T is not found
			// here.
			return (T)PopDecoration(typeof(T));
		}

		public T PeekDecoration<T>() where T : IDecoration
		{
			return (T)PeekDecoration(typeof(T));
		}

		public void Draw(GLPrimType type, Action<MGL.IBeginEnd> draw)
		{
			// Each Draw* helper below only picks the primitive type and forwards to this method.
			MGL.BeginEnd(type, draw);
		}

		public void DrawPoints(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.Points, draw);
		}

		public void DrawLines(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.Lines, draw);
		}

		public void DrawLineStrip(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.LineStrip, draw);
		}

		public void DrawLineLoop(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.LineLoop, draw);
		}

		public void DrawTriangles(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.Triangles, draw);
		}

		public void DrawTriangleStrip(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.TriangleStrip, draw);
		}

		public void DrawTriangleFan(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.TriangleFan, draw);
		}

		public void DrawQuads(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.Quads, draw);
		}

		public void DrawQuadStrip(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.QuadStrip, draw);
		}

		public void DrawPolygon(Action<MGL.IBeginEnd> draw)
		{
			Draw(OpenGL.GLPrimType.Polygon, draw);
		}

		public void DrawStrokeRoman(string str, Int32 x, Int32 y, double scale)
		{
			// Draws only in screen space. The matrix negates y and moves the origin to (x, y),
			// then glyphs are scaled uniformly by scale.
			if (Location != SceneLocation.Screen)
			{
				return;
			}
			var cod = new HmMatrix3d
			(
				1,  0, 0, 0,
				0, -1, 0, 0,
				0,  0, 1, 0,
				x, y, 0, 1		// HmCod3dだと位置が遠すぎる。もっと手前に置きたい
			);
			// The push here and the pop at the end keep the transform and scaling from leaking
			// into later drawing.
			GL.glPushMatrix();

			// モデル行列はここを通して編集する
			MGL.MultMatrix(cod);

			GL.glScaled(scale, scale, scale);
			MGL.StrokeCharacters(OpenGL.GLStrokeFont.Roman, str);

			GL.glPopMatrix();
		}

		public void DrawStrokeRoman(string str, Point3d pos, double scale)
		{
			// Draws only in world space, in a coordinate system built from the camera's ViewingPos
			// and placed at pos.
			if (Location != SceneLocation.World)
			{
				return;
			}
			var cs = new CodSys3d(Camera.ViewingPos.R, pos);
			GL.glPushMatrix();

			// モデル行列はここを通して編集する
			MGL.MultMatrix(cs);

			// Ties text size to ViewingScale and the smaller screen side: scale 12, ViewingScale
			// 10 and an 800x600 screen give mag = 12*2*10/600 = 0.4.
			var mag = scale * 2 * Camera.ViewingScale / Math.Min(Camera.ScreenSize.X, Camera.ScreenSize.Y);
			GL.glScaled(mag, mag, mag);
			MGL.StrokeCharacters(OpenGL.GLStrokeFont.Roman, str);

			GL.glPopMatrix();
		}

		public IScope Push()
		{
			return new Scope(this);
		}
	}
}
