/*
 * Provides scene factories keyed by target type, a collection that sets the camera location before
 * drawing, and a collection that recomputes a bounding sphere on Build. Camera turns fit, zoom,
 * pan and rotate into changes of a viewing coordinate system and scale, and converts points among
 * screen, camera and world space. Its mutable state sits in Breath cells, which Sources lists
 * together with the world boundary and the screen size. Screen-to-camera steps use a per-pixel
 * length that depends on camera z; camera-to-world steps go through ViewingPos.Globalize, and the
 * reverse through Localize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MoNo.Core;

namespace MoNo.Graphics {
	/// <summary>シーンファクトリの抽象基底クラスです。</summary>
	///
	/// <remarks><para>
	/// たいていのシーンファクトリは、この抽象クラスから派生します。
	/// </para></remarks>
	public abstract class AbstractSceneFactory<T> : ISceneFactory {
		/// <summary>派生クラスで実装する、インスタンス生成メソッドです。</summary>
		protected abstract IScene Create(T target, object[] args);

		/// <summary>インスタンス化対象の型を返します。</summary>
		public Type TargetType { get { return typeof(T); } }

		/// <summary>シーンを生成します。</summary>
		public IScene NewInstance(object target, params object[] args)
			{ return Create((T)target, args); }
	}


	/// <summary>デリゲートでシーンを生成するシーンファクトリです。</summary>
	public class DelegateSceneFactory<T> : AbstractSceneFactory<T> {
		/// <summary>
		/// Only the target is passed on; the extra args given to NewInstance are dropped by this
		/// factory.
		/// </summary>
		private readonly Func<T, IScene> _factory;

		/// <summary>シーンを生成するデリゲートを指定して、
		/// インスタンスを初期化します。</summary>
		public DelegateSceneFactory(Func<T, IScene> factory)
			{ _factory = factory; }

		/// <summary>デリゲートを呼び出してシーンを生成します。</summary>
		protected override IScene Create(T target, object[] args)
			{ return _factory(target); }
	}


	/// <summary>
	/// SetLocation is called before base.Draw, so the location change precedes every child's
	/// drawing.
	/// </summary>
	internal sealed class CameraSceneCollection : SceneCollection {
		public override void Draw(ISceneContext context) {
			context.SetLocation(SceneLocation.Camera);
			base.Draw(context);
		}
	}


	/// <summary>これをシーンに含めると、パイプ構築の際、
	/// 含まれるすべての要素のうちで最大の境界球を
	/// <see cref="BoundingSphere"/> に設定します。</summary>
	public class BoundarySceneCollection : SceneCollection, IBoundary3d {
		/// <summary>この要素の境界の直方体を返します。</summary>
		public Box3d BoundingBox { get { return BoundingSphere.BoundingBox; } }

		/// <summary>境界球を取得・設定します。</summary>
		public Sphere3d BoundingSphere { get; private set; }

		/// <summary>インスタンスを初期化します。</summary>
		public BoundarySceneCollection()
			{ BoundingSphere = Sphere3d.Null; }

		/// <summary>境界球などの更新を行います。</summary>
		public override void Build() {
			// The base Build runs first, and the children's spheres are read only after it
			// returns.
			base.Build();
			// The result starts as Sphere3d.Null and each valid child sphere is added to it.
			// Children that are not IBoundary3d and spheres flagged invalid are skipped, so with
			// none left the result stays Sphere3d.Null.
			Sphere3d boundary = Sphere3d.Null;
			this.OfType<IBoundary3d>().Select(bound => bound.BoundingSphere).
				Where(sphere => !sphere.IsInvalid).
				ForEach(sphere => boundary.Add(sphere));
			BoundingSphere = boundary;
		}
	}


	/// <summary>パンやズームなどの操作で順次更新されるカメラの位置で
	/// 視体積内にある 3 次元位置を、スクリーン座標やカメラ座標に変換するための機能を
	/// 提供します。</summary>
	[ TypeConverter(typeof(ExpandableObjectConverter)) ]
	internal class Camera : BreathObject, IDependent, IBreath, ICamera {
		private readonly IBoundary3d _WorldBoundary;
		private readonly IBreath<Size2i> _ScreenSize;
		/// <summary>
		/// Each piece of camera state has its own Breath listed in Sources. The defaults match
		/// CameraData: unit system, zero center, scale 1, 10 degrees, no perspective.
		/// </summary>
		private readonly Breath<CodSys3d> _ViewingPos =
			new Breath<CodSys3d>(CodSys3d.Unit);
		private readonly Breath<Point2d> _ViewingCenter =
			new Breath<Point2d>(Point2d.Zero);
		private readonly Breath<double> _ViewingScale = new Breath<double>(1);
		private readonly Breath<double> _ViewingAngle =
			new Breath<double>(Angle.DegToRad(10));
		private readonly Breath<bool> _Perspective = new Breath<bool>(false);

		/// <summary>パースがあるとき、視体積の手前の面の距離を
		/// 世界の半径に対する比で制限する係数です。</summary>
		public static double ZNearFactorForPerspective = 0.01;

		/// <summary>世界の境界および画面の大きさを指定して、
		/// インスタンスを初期化します。</summary>
		public Camera(IBoundary3d world, IBreath<Size2i> screen) {
			// The world and the screen Breath are stored as given, so every derived value reads
			// their current state.
			_WorldBoundary = world;
			_ScreenSize = screen;
		}

		/// <summary>世界の境界および画面の大きさを指定して、
		/// インスタンスを初期化します。</summary>
		public Camera(IBoundary3d world, Size2i screen) :
			this(world, new Breath<Size2i>(screen))
		{
		}

		/// <summary>指定したカメラをコピーして、インスタンスを初期化します。</summary>
		public Camera(Camera src) {
			// The copy shares the world and the screen, but takes the camera state into Breaths of
			// its own, so moving one camera leaves the other where it is.
			_WorldBoundary = src._WorldBoundary;
			_ScreenSize = src._ScreenSize;
			_ViewingPos.Value = src._ViewingPos.Value;
			_ViewingCenter.Value = src._ViewingCenter.Value;
			_ViewingScale.Value = src._ViewingScale.Value;
			_ViewingAngle.Value = src._ViewingAngle.Value;
			_Perspective.Value = src._Perspective.Value;
		}

		public IEnumerable<IBreath> Sources {
			get {
				// The as cast yields null in the sequence when the world boundary is not an
				// IBreath.
				yield return _WorldBoundary as IBreath;
				yield return _ScreenSize;
				yield return _ViewingPos;
				yield return _ViewingCenter;
				yield return _ViewingScale;
				yield return _ViewingAngle;
				yield return _Perspective;
			}
		}

		/// <summary>スクリーンサイズを取得します。</summary>
		public Size2i ScreenSize { get { return _ScreenSize.Value; } }

		/// <summary>世界を囲む最小の球を取得します。</summary>
		public Sphere3d WorldSphere { get { return _WorldBoundary.BoundingSphere; } }

		/// <summary>中心の向きと原点を取得・設定します。</summary>
		public CodSys3d ViewingPos {
			get { return _ViewingPos.Value; }
			set { _ViewingPos.Value = value; }
		}

		/// <summary>中心点をスクリーン面上の 2 次元で表す点を取得・設定します
		/// （基点をフォーカルポイントにとります）。</summary>
		public Point2d ViewingCenter {
			get { return _ViewingCenter.Value; }
			set { _ViewingCenter.Value = value; }
		}

		/// <summary>可視領域の横半分または縦半分の長さであるスケール値を
		/// 取得・設定します。</summary>
		public double ViewingScale {
			get { return _ViewingScale.Value; }
			set { _ViewingScale.Value = value; }
		}

		/// <summary>パース状態にあるかどうかを取得・設定します。</summary>
		public bool Perspective {
			get { return _Perspective.Value; }
			set { _Perspective.Value = value; }
		}

		/// <summary>焦点距離を取得します。</summary>
		/// <remarks>
		/// <see cref="ViewingScale"/> と <see cref="ViewingAngle"/>
		/// から計算されます。
		/// </remarks>
		public double FocalDistance {
			// With the default scale 1 and angle 10°, tan ≈ 0.176 and the focal distance is about
			// 5.67; it grows and shrinks in proportion to the scale.
			get { return _ViewingScale.Value / Math.Tan(_ViewingAngle.Value); }
		}

		/// <summary>視野角を取得・設定します。</summary>
		public double ViewingAngle {
			get { return _ViewingAngle.Value; }
			set { _ViewingAngle.Value = value; }
		}

		/// <summary>視体積の奥行きの大きさを取得します。</summary>
		public double ViewingDepth {
			// This is the world center's distance along camera z plus the world radius, so the
			// slab of ±ViewingDepth around the camera origin contains the whole sphere. For
			// example, a center at camera z = -3 with radius 2 gives 5.
			get { return Math.Abs(ViewingPos.Localize(WorldSphere.Center).Z) +
				WorldSphere.Radius; }
		}

		/// <summary>視界の横と縦の大きさを取得します。</summary>
		public Size2d ViewingSize {
			get {
				// The scale is the half-size of the shorter screen side, and the longer side is
				// stretched by the aspect ratio; 800×600 with scale 1 gives 1.333 by 1. A zero
				// width or height gives an infinite or NaN size.
				if(ScreenSize.X < ScreenSize.Y)
					return new Size2d(ViewingScale,
						ViewingScale * ScreenSize.Y / ScreenSize.X);
				else
					return new Size2d(
						ViewingScale * ScreenSize.X / ScreenSize.Y, ViewingScale);
			}
		}

		/// <summary>視体積を取得します。</summary>
		/// <remarks>返される直方体はカメラ座標系上のものです。</remarks>
		public Box3d ViewingVolume {
			get {
				var size = ViewingSize;
				var center = ViewingCenter;
				// Near and far are distances in front of the eye: the focal distance minus or plus
				// the depth slab. In orthographic mode near may be negative.
				var near = FocalDistance - ViewingDepth;
				var far = FocalDistance + ViewingDepth;
				if(Perspective) {
					double r = WorldSphere.Radius;
					double k = ZNearFactorForPerspective;
					// A perspective frustum needs a positive near plane, so near is raised to at
					// least the factor times the world radius; radius 100 with the default factor
					// 0.01 gives 1.
					if(near < k * r) near = k * r;
				}
				return new Box3d(
					new Point3d(-size.X + center.X, -size.Y + center.Y, near),
					new Point3d(size.X + center.X, size.Y + center.Y, far));
			}
		}

		/// <summary>投影面上の 1 ピクセルの幅を取得します。</summary>
		public double LengthPerPixel {
			get {
				var size = Math.Min(ScreenSize.X, ScreenSize.Y);
				// The shorter side spans twice the scale, so scale 1 on 800×600 gives 2 / 600 ≈
				// 0.00333 per pixel.
				return 2 * ViewingScale / size;
			}
		}

		/// <summary>視線ベクトルを取得します。</summary>
		public Vector3d EyeshotVector { get { return -ViewingPos.N; } }

		/// <summary>視線が通過する点を取得します。</summary>
		public Point3d EyePosition { get { return ViewingPos.O + FocalDistance * ViewingPos.N; } }

		/// <summary>直方体を囲む球を基に、可視領域の大きさを設定します。</summary>
		public void Fit(Sphere3d sphere) {
			// The center offset is taken into world space and subtracted, so the sphere center
			// ends up under the view center rather than under the camera origin. The radius then
			// becomes the half-size of the shorter side.
			var offset = new Vector3d(ViewingCenter.X, ViewingCenter.Y, 0);
			// カメラ原点を、指定された「直方体を囲む球」の中心に移します。
			ViewingPos = new CodSys3d(ViewingPos.R,
				sphere.Center - ViewingPos.Globalize(offset));
			ViewingScale = sphere.Radius;
		}

		/// <summary>直方体を基に、可視領域の大きさを設定します。</summary>
		public void Fit(Box3d box) {
			var c = Point3d.Interpolate(box.Lower, box.Upper);
			// r is the distance from c to the upper corner. When c is the midpoint, box
			// (0,0,0)–(2,2,1) gives c (1,1,0.5) and r 1.5, and the sphere passes through every
			// corner.
			var r = (c - box.Upper).Length;
			Fit(new Sphere3d(c, r));
		}

		/// <summary>カメラを倍率を指定してズームします。</summary>
		/// <remarks>scale が 1 より大きいとき、視野が小さくなります。</remarks>
		public void Zoom(double scale) { ViewingScale /= scale; }

		/// <summary>指定した点で倍率を指定してズームします。</summary>
		/// <param name="scale">倍率を表す値。</param>
		/// <param name="center">ズームの中心としたいスクリーン上の点。</param>
		public void Zoom(double scale, Point2i center) {
			// The origin moves toward the point under the cursor by (1 - 1/scale) of its offset on
			// camera z = 0, so that point keeps its pixel. For example, at scale 2 a point at
			// camera x = 4 moves to x = 2, while the per-pixel length halves.
			var surfacePos = ScreenToCamera(center);
			// カメラ原点を回し前のカメラ z 座標 0 の位置に移すベクトル。
			var moveVec = CameraToWorld((1 - 1 / scale) *
				GeomUT.V(surfacePos.X, surfacePos.Y, 0));
			ViewingPos = new CodSys3d(ViewingPos.R, ViewingPos.O + moveVec);
			ViewingScale /= scale;
		}

		/// <summary>領域を指定してズームします。</summary>
		public void Zoom(Box2i rect) {
			Size2i size = ScreenSize;
			// Integer halves round down for odd screen sizes.
			Point2i center = new Point2i(size.X / 2, size.Y / 2);	// 基準点
			Vector2i direction = rect.Center - center;
			Size2i rectSize = rect.Size;

			// After the pan, the scale is multiplied by the smaller of the width and height
			// ratios. A 400×300 rectangle on 800×600 halves the scale. A ratio at or below 0.001,
			// as from a click without a drag, falls back to halving.
			Pan(direction);		// 矩形の中心を原点に移動
			// 矩形をウィンドウに内接させるための比を求めます。
			double r = Math.Min((double)rectSize.X / size.X,
				(double)rectSize.Y / size.Y);
			ViewingScale *= (r > 1e-3 ? r : 0.5);
		}

		/// <summary>現在のカメラ原点を通る指定した軸でカメラを回転します。</summary>
		public void Rotate(Vector3d axis, double rad) {
			var r = new Rotation3d(axis, rad);
			// Only the orientation changes; the origin is kept, so the camera turns about its own
			// origin.
			ViewingPos = new CodSys3d(ViewingPos.R * r, ViewingPos.O);
		}

		/// <summary>指定した軸でカメラを回転します。</summary>
		public void Rotate(Line3d axis, double rad) {
			var r = new Rotation3d(axis.Direction, rad);
			var newR = ViewingPos.R * r;
			// axis.Originから現在のカメラ原点に向う逆向きのベクトルwを
			// 回転して元に戻し、axis.Originに足したものが、新しい
			// カメラ原点になります。
			var origin = axis.Origin;
			var invR = r.Inverse();
			ViewingPos = new CodSys3d(newR,
				origin + invR.Rotate(ViewingPos.O - axis.Origin));
		}

		/// <summary>掲示される図形が画面上を移動するようにカメラを移動します。</summary>
		public void Pan(Vector2i mov) {
			// A screen vector is converted on camera z = 0 with y flipped. At 0.005 per pixel, 10
			// pixels right moves the origin 0.05 along camera x, and 10 pixels down moves it 0.05
			// along -y.
			ViewingPos = new CodSys3d(ViewingPos.R,
				ViewingPos.O + ScreenToWorld(mov));
		}

		/// <summary>指定したスクリーン座標の視線を表す直線を、世界座標上で求めます。</summary>
		public Line3d GetEyeshotLine(System.Drawing.Point p) {
			// In perspective the ray starts at the screen point on camera z = 0 and points along
			// the line from the eye through it. In orthographic mode every ray runs parallel to
			// -N.
			if(Perspective) {
				var p3 = ScreenToCamera(p);
				// 視点原点を通り、直線ePp3と平行な直線。
				// e = (0, 0, FocalDistance), P = (0, 0, 0)とし、
				// 単位ベクトルで求めます。
				var v = -FocalDistance * Vector3d.Ez + (p3 - Point3d.Zero);
				return new Line3d(CameraToWorld(p3), CameraToWorld(v.Normalize()));
			}
			else return new Line3d(ScreenToWorld(p), EyeshotVector);
		}

		/// <summary>スクリーン座標の視線を表す直線を、世界座標上で求めます。</summary>
		public Line3d GetEyeshotLine(Point2i p, uint depth) {
			if(Perspective) {
				// The start point lies at the camera z decoded from the 32-bit depth rather than
				// on z = 0.
				var p3 = ScreenToCamera(p, depth);
				// 原点を通り、直線ePp3と平行な直線。
				// e = (0, 0, FocalDistance), P = (0, 0, 0)とし、
				// 単位ベクトルで求めます。
				var v = -FocalDistance * Vector3d.Ez + (p3 - Point3d.Zero);
				return new Line3d(CameraToWorld(p3), CameraToWorld(v.Normalize()));
			}
			else return new Line3d(ScreenToWorld(p, depth), EyeshotVector);
		}

		/// <summary>指定した深度でのスケール値を取得します。</summary>
		public double GetViewingScale(double cameraZ) {
			// In perspective the visible half-size shrinks linearly toward the eye and reaches 0
			// at cameraZ = FocalDistance. In orthographic mode depth has no effect.
			return ViewingScale - (Perspective ? cameraZ * Math.Tan(ViewingAngle) : 0);
		}

		/// <summary>指定した深度での 1 ピクセルの幅を取得します。</summary>
		public double GetLengthPerPixel(double cameraZ) {
			var size = Math.Min(ScreenSize.X, ScreenSize.Y);
			return 2 * GetViewingScale(cameraZ) / size;
		}

		/// <summary>深度バッファの値（0〜1）をカメラ座標の z 座標に変換します。</summary>
		public double DepthToCameraZ(double depth) {
			// Depth 0 is the near plane and 1 the far plane. In orthographic mode the mapping is
			// linear: 0 maps to +ViewingDepth, 0.5 to 0, and 1 to -ViewingDepth.
			if(Perspective) {
				var v = ViewingVolume.Z;	// カメラから見た z 座標の範囲。
				// With near n and far f, the eye distance is n·f / (f - depth·(f - n)), which is n
				// at depth 0 and f at depth 1. Camera z is the focal distance minus that distance.
				return FocalDistance - v.Lower * v.Upper / (v.Upper - depth * v.Width);
			}
			else return (1 - 2 * depth) * ViewingDepth;
		}

		/// <summary>深度バッファの値（0〜UInt32.MaxValue）をカメラ座標の z 座標に変換します。</summary>
		public double DepthToCameraZ(uint depth) {
			// Dividing by 2^32 keeps the result below 1 even for UInt32.MaxValue.
			return DepthToCameraZ(depth / 4294967296.0);
		}

		/// <summary>カメラ座標の z 座標を深度バッファの値（0〜1）に変換します。</summary>
		public double CameraToDepth(double cameraZ) {
			if(Perspective) {
				// For example, n = 1, f = 3 and distance d = 2 give 3·(2 - 1) / (2·2) = 0.75,
				// which DepthToCameraZ turns back into d = 2. The orthographic branch inverts the
				// linear map.
				var d = FocalDistance - cameraZ;	// 焦点と点の距離。
				var v = ViewingVolume.Z;	// カメラから見た z 座標の範囲。
				return v.Upper * (d - v.Lower) / (d * v.Width);
			}
			else return (1 - cameraZ / ViewingDepth) / 2;
		}

		/// <summary>世界座標の位置を深度バッファの値（0〜1）に変換します。</summary>
		public double WorldToDepth(Point3d p) { return CameraToDepth(WorldToCamera(p).Z); }

		/// <summary>スクリーン座標をカメラ座標に変換します。</summary>
		public Point3d ScreenToCamera(Point2i p) { return ScreenToCameraOnZ(p, 0); }
		/// <summary>スクリーン座標をカメラ座標に変換します。</summary>
		public Point3d ScreenToCamera(System.Drawing.Point p) {
			return ScreenToCamera(GraphicsUT.ToPoint2i(p));
		}
		/// <summary>スクリーン座標をカメラ座標に変換します。</summary>
		public Point3d ScreenToCamera(Point2i p, uint depth) {
			return ScreenToCamera(p, depth / 4294967296.0);
		}
		/// <summary>スクリーン座標をカメラ座標に変換します。</summary>
		public Point3d ScreenToCamera(Point2i p, double depth) {
			return ScreenToCameraOnZ(p, DepthToCameraZ(depth));
		}
		/// <summary>スクリーン座標ベクトルをカメラ座標ベクトルに変換します。</summary>
		public Vector3d ScreenToCamera(Vector2i v) { return ScreenToCameraOnZ(v, 0); }
		/// <summary>スクリーン座標ベクトルをカメラ座標ベクトルに変換します。</summary>
		public Vector3d ScreenToCamera(Vector2i v, double depth) {
			return ScreenToCameraOnZ(v, DepthToCameraZ(depth));
		}

		/// <summary>スクリーン座標を指定した深度の面上のカメラ座標に投影します。</summary>
		/// <param name="cameraZ">点が属するカメラ座標の Z 値。</param>
		public Point3d ScreenToCameraOnZ(Point2i p, double cameraZ) {
			var r = GetLengthPerPixel(cameraZ);
			// Positions are measured from (size - 1) / 2, so on an 800-pixel width x = 399.5 is
			// camera x 0. Screen y runs down and camera y up, hence center.Y - p.Y.
			var center = GeomUT.P(0.5 * (ScreenSize.X - 1), 0.5 * (ScreenSize.Y - 1));
			return GeomUT.P(r * (p.X - center.X), r * (center.Y - p.Y), cameraZ);
		}

		/// <summary>スクリーン座標のベクトルをカメラ座標ベクトルに変換します。</summary>
		public Vector3d ScreenToCameraOnZ(Vector2i v, double cameraZ) {
			var r = GetLengthPerPixel(cameraZ);
			// A vector ignores the center offset; only the y flip and the per-pixel length apply,
			// and its z is always 0.
			return GeomUT.V(r * v.X, -r * v.Y, 0);
		}

		/// <summary>カメラ座標をスクリーン座標に投影した実数値ベースのプロットを取得します。</summary>
		public Point2d CameraToScreen2d(Point3d p) {
			var r = GetLengthPerPixel(p.Z);
			var center = GeomUT.P(0.5 * (ScreenSize.X - 1), 0.5 * (ScreenSize.Y - 1));
			// This inverts ScreenToCameraOnZ at the point's own z, so in perspective farther
			// points land nearer the center.
			return GeomUT.P(center.X + p.X / r, center.Y - p.Y / r);
		}

		/// <summary>カメラ座標を大域的スクリーン3次元座標に投影した実数値ベースのプロットを返します。</summary>
		public Point3d CameraToScreen3d(Point3d p) {
			return new Point3d(CameraToScreen2d(p), CameraToDepth(p.Z));
		}

		/// <summary>カメラ座標をスクリーン座標に投影します。</summary>
		public Point2i CameraToScreen(Point3d p) {
			var proj = CameraToScreen2d(p);
			// Math.Round defaults to banker's rounding, so 2.5 becomes 2.
			return new Point2i((int)Math.Round(proj.X), (int)Math.Round(proj.Y));
		}

		/// <summary>カメラ座標をスクリーン座標に投影します。</summary>
		public Point2i CameraToScreen(Point3d p, out double depth) {
			var proj = CameraToScreen3d(p);
			depth = proj.Z;
			return new Point2i((int)Math.Round(proj.X), (int)Math.Round(proj.Y));
		}

		/// <summary>カメラ座標をスクリーン座標に投影します。</summary>
		public Point2i CameraToScreen(Point3d p, out uint depth) {
			double d;
			var pt = CameraToScreen(p, out d);
			// The 0–1 depth is scaled by UInt32.MaxValue; 0.5 becomes 2147483647 after truncation.
			depth = (uint)(UInt32.MaxValue * d);
			return pt;
		}
		
		/// <summary>カメラ座標ベクトルをスクリーン座標ベクトルに変換します。</summary>
		public Vector2i CameraToScreen(Vector3d v) {
			// LengthPerPixel at z = 0 is used whatever the vector's depth, and y is negated after
			// rounding.
			return new Vector2i((int)Math.Round(v.X / LengthPerPixel),
				-(int)Math.Round(v.Y / LengthPerPixel));
		}

		/// <summary>カメラ座標を世界座標に変換します。</summary>
		public Point3d CameraToWorld(Point3d p) { return ViewingPos.Globalize(p); }
		/// <summary>カメラ座標ベクトルを世界座標ベクトルに変換します。</summary>
		public Vector3d CameraToWorld(Vector3d v) { return ViewingPos.Globalize(v); }
		/// <summary>カメラ座標系を世界座標系に変換します。</summary>
		public HmCod3d CameraToWorld(HmCod3d c) { return ViewingPos.Globalize(c); }

		/// <summary>世界座標をカメラ座標に変換します。</summary>
		public Point3d WorldToCamera(Point3d p) { return ViewingPos.Localize(p); }
		/// <summary>世界座標ベクトルをカメラ座標ベクトルに変換します。</summary>
		public Vector3d WorldToCamera(Vector3d v) { return ViewingPos.Localize(v); }
		/// <summary>世界座標系をカメラ座標系に変換します。</summary>
		public HmCod3d WorldToCamera(HmCod3d c) { return ViewingPos.Localize(c); }

		/// <summary>スクリーン座標を世界座標に変換して返します。</summary>
		public Point3d ScreenToWorld(Point2i p) {
			// Without a depth the point lands on camera z = 0, the plane through the camera
			// origin.
			return CameraToWorld(ScreenToCamera(p));
		}
		/// <summary>スクリーン座標を世界座標に変換して返します。</summary>
		public Point3d ScreenToWorld(System.Drawing.Point p) {
			return ScreenToWorld(GraphicsUT.ToPoint2i(p));
		}
		/// <summary>スクリーン座標を世界座標に変換して返します。</summary>
		public Point3d ScreenToWorld(Point2i p, uint depth) {
			return CameraToWorld(ScreenToCamera(p, depth));
		}
		/// <summary>スクリーン座標を世界座標に変換して返します。</summary>
		public Point3d ScreenToWorld(Point2i p, double depth) {
			return CameraToWorld(ScreenToCamera(p, depth));
		}
		/// <summary>スクリーン座標ベクトルをワールド座標ベクトルに変換します。</summary>
		public Vector3d ScreenToWorld(Vector2i v) {
			return CameraToWorld(ScreenToCamera(v));
		}
		/// <summary>スクリーン座標ベクトルをワールド座標ベクトルに変換します。</summary>
		public Vector3d ScreenToWorld(Vector2i v, double depth) {
			return CameraToWorld(ScreenToCamera(v, depth));
		}

		/// <summary>スクリーン座標を指定した z 座標の面上のワールド座標に投影します。</summary>
		/// <param name="cameraZ">点が属するカメラ座標の Z 値。</param>
		public Point3d ScreenToWorldOnZ(Point2i p, double cameraZ) {
			return CameraToWorld(ScreenToCameraOnZ(p, cameraZ));
		}
		/// <summary>スクリーン座標ベクトルを指定した z 座標の面上にワールド座標ベクトルに投影します。</summary>
		public Vector3d ScreenToWorldOnZ(Vector2i v, double cameraZ) {
			return CameraToWorld(ScreenToCameraOnZ(v, cameraZ));
		}

		/// <summary>世界座標位置をスクリーンに投影した点の座標を取得します。</summary>
		public Point2i WorldToScreen(Point3d p) { return CameraToScreen(WorldToCamera(p)); }
		/// <summary>世界座標位置をスクリーンに投影した点の座標を取得します。</summary>
		public Point2i WorldToScreen(Point3d p, out double depth) {
			return CameraToScreen(WorldToCamera(p), out depth);
		}
		/// <summary>世界座標位置をスクリーンに投影した点の座標を取得します。</summary>
		public Point2i WorldToScreen(Point3d p, out uint depth) {
			return CameraToScreen(WorldToCamera(p), out depth);
		}
		/// <summary>ワールド座標ベクトルをスクリーン座標ベクトルに変換します。</summary>
		public Vector2i WorldToScreen(Vector3d v) { return CameraToScreen(WorldToCamera(v)); }

		/// <summary>世界座標位置をスクリーンに投影した点の座標を
		/// 実数値ベースで取得します。</summary>
		public Point2d WorldToScreen2d(Point3d p)
			{ return CameraToScreen2d(WorldToCamera(p)); }

		/// <summary>世界座標位置をスクリーンに投影した点の座標を
		/// 実数値ベースで取得します。</summary>
		public Point3d WorldToScreen3d(Point3d p)
			{ return CameraToScreen3d(WorldToCamera(p)); }
	}
}
