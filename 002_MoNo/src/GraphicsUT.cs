using Microsoft.FSharp.Core;
using MoNo.CSharpUtils;
using MoNo.Graphics;
using MoNo.OpenGL;
using static MoNo.OpenGL.MGL;
using static MoNo.OpenGL.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Light = MoNo.Graphics.Light;
using Color = System.Drawing.Color;

namespace MoNo
{
    /// <summary>
    /// グラフィックス系の汎用ユーティリティを提供する
    /// </summary>
    public static class GraphicsUT
    {
        #region Default

        /// <summary>
        /// RunFitAnimation の既定のアニメーション時間 [ミリ秒]
        /// </summary>
        public const int DefaultFitAnimationMilliseconds = 400;

        /// <summary>
        /// デバッグ用の bitmap 出力先ファイルを取得設定する．null ならば出力しない．
        /// </summary>
        public static string DebugBackBufferBitmapOutputPath = null;

        /// <summary>
        /// ピッキング・アパーチャーのサイズ
        /// </summary>
        public const int DefaultPickingApertureSize = 8;

        #endregion //Default

        #region GLScene

        /// <summary>
        /// バックバッファに対して、選択色情報マップを作成する。　
        /// 選択色情報マップは PickRect や PickAt で使用する。
        /// 背景色は黒で決め打ちしている。
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        /// <seealso cref="SelectionColorMap.PickRect"/>
        /// <seealso cref="SelectionColorMap.PickAt"/>
        public static SelectionColorMap DrawSelectionColorMapToBackBuffer(this IView view)
        {
            var result = new SelectionColorMap();

            var sc = view.SceneContext;
            // If the context cannot be made current the map comes back empty and every pick on it
            // finds nothing.
            if (sc.Context.MakeCurrent())
            {
                // The colour-map mode scope wraps only the draw, so normal drawing state returns
                // even if the draw throws; the black background is the colour that matches no
                // object.
                using (sc.EnterColorMapSelectionMode(result))
                    view.DrawToBackBuffer(Color.Black, view.SceneGraph);
            }

            return result;
        }

        /// <summary>
        /// 指定矩形内の選択色情報を抽出する
        /// </summary>
        /// <param name="map"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        /// <seealso cref="DrawSelectionColorMapToBackBuffer"/>
        public static object[] PickRect(this SelectionColorMap map, Box2i rect)
        {
            // ToArray runs the pick immediately, so the result does not change if the map changes
            // later.
            return map.PickObjects(rect).ToArray();
        }

        /// <summary>
        /// 指定矩形内の選択色情報を抽出して、指定型にキャストしたものを整列して返す。
        /// キャストに失敗したものは捨てられる。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="map"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        /// <seealso cref="DrawSelectionColorMapToBackBuffer"/>
        public static T[] PickRect<T>(this SelectionColorMap map, Box2i rect)
        {
            // Objects not of type T are dropped silently rather than causing an error.
            return map.PickObjects(rect).OfType<T>().ToArray();
        }

        /// <summary>
        /// 指定点でアパーチャー内の選択色情報を抽出してトップを返す。
        /// </summary>
        /// <param name="map"></param>
        /// <param name="pt"></param>
        /// <param name="aperture"></param>
        /// <returns></returns>
        /// <seealso cref="DrawSelectionColorMapToBackBuffer"/>
        public static FSharpOption<object> PickAt(this SelectionColorMap map, Point2i pt, int aperture)
        {
            // TryHead gives None when nothing lies in the aperture, so callers never get null.
            return map.PickObjects(GetPickingApertureRect(pt, aperture)).TryHead();
        }

        /// <summary>
        /// 指定点でアパーチャー内の選択色情報を抽出して指定型にキャストされたトップを返す。
        /// キャストに失敗したものは捨てられる。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="map"></param>
        /// <param name="pt"></param>
        /// <param name="aperture"></param>
        /// <returns></returns>
        /// <seealso cref="DrawSelectionColorMapToBackBuffer"/>
        public static FSharpOption<T> PickAt<T>(this SelectionColorMap map, Point2i pt, int aperture)
        {
            return map.PickObjects(GetPickingApertureRect(pt, aperture)).OfType<T>().TryHead();
        }

        /// <summary>
        /// 指定点でアパーチャー内の選択色情報を抽出してトップを返す。
        /// </summary>
        /// <param name="map"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        /// <seealso cref="DrawSelectionColorMapToBackBuffer"/>
        /// <seealso cref="DefaultPickingApertureSize"/>
        public static FSharpOption<object> PickAt(this SelectionColorMap map, Point2i pt)
        {
            return map.PickAt(pt, DefaultPickingApertureSize);
        }

        /// <summary>
        /// 指定点でアパーチャー内の選択色情報を抽出して指定型にキャストされたトップを返す。
        /// キャストに失敗したものは捨てられる。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="map"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        /// <seealso cref="DrawSelectionColorMapToBackBuffer"/>
        /// <seealso cref="DefaultPickingApertureSize"/>
        public static FSharpOption<T> PickAt<T>(this SelectionColorMap map, Point2i pt)
        {
            return map.PickAt<T>(pt, DefaultPickingApertureSize);
        }

        /// <summary>
        /// ビューの状態を変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="args"></param>
        /// <param name="milliseconds"></param>
        public static void RunViewAnimation(IEnumerable<ViewAnimationArg> args, int milliseconds)
        {
            Graphics.Sub.ViewAnimation.Run(args, milliseconds);
        }

        /// <summary>
        /// ビューの状態を変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="milliseconds"></param>
        public static void RunViewAnimation(this ViewAnimationArg arg, int milliseconds)
        {
            // A single argument runs through the same path as a list of one view.
            RunViewAnimation(new[] { arg }, milliseconds);
        }

        /// <summary>
        /// ビューの状態を変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="dst"></param>
        /// <param name="milliseconds"></param>
        public static void RunViewAnimation(this IView view, CameraData dst, int milliseconds)
        {
            RunViewAnimation(new ViewAnimationArg(view, dst), milliseconds);
        }

        /// <summary>
        /// ビューの状態を変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="viewpos"></param>
        /// <param name="scale"></param>
        /// <param name="milliseconds"></param>
        public static void RunViewAnimation(this IView view, CodSys3d viewpos, double scale, int milliseconds)
        {
            RunViewAnimation(new ViewAnimationArg(view, viewpos, scale), milliseconds);
        }

        /// <summary>
        /// ビューの状態を変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="sphere"></param>
        /// <param name="rot"></param>
        /// <param name="milliseconds"></param>
        public static void RunViewAnimation(this IView view, Sphere3d sphere, Rotation3d rot, int milliseconds)
        {
            RunViewAnimation(new ViewAnimationArg(view, sphere, rot), milliseconds);
        }

        /// <summary>
        /// ビューの状態を FitBoundary にフィットするように変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="rot"></param>
        public static void RunFitAnimation(this IView view, Rotation3d rot, int milliseconds)
        {
            // The fit argument is built inside the operation scope, so the boundary is read while
            // the view is marked as being operated.
            view.InvokeViewOperation(() => RunViewAnimation(view.MakeFitAnimationArg(rot), milliseconds));
        }

        /// <summary>
        /// ビューの状態を FitBoundary にフィットするように変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="u"></param>
        /// <param name="v"></param>
        public static void RunFitAnimation(this IView view, Vector3d u, Vector3d v, int milliseconds)
        {
            view.InvokeViewOperation(() => RunViewAnimation(view.MakeFitAnimationArg(u, v), milliseconds));
        }

        /// <summary>
        /// ビューの状態を FitBoundary にフィットするように変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="milliseconds"></param>
        public static void RunFitAnimation(this IView view, int milliseconds)
        {
            view.InvokeViewOperation(() => RunViewAnimation(view.MakeFitAnimationArg(), milliseconds));
        }

        /// <summary>
        /// ビューの状態を FitBoundary にフィットするように変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="rot"></param>
        public static void RunFitAnimation(this IView view, Rotation3d rot)
        {
            view.RunFitAnimation(rot, DefaultFitAnimationMilliseconds);
        }

        /// <summary>
        /// ビューの状態を FitBoundary にフィットするように変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="u"></param>
        /// <param name="v"></param>
        public static void RunFitAnimation(this IView view, Vector3d u, Vector3d v)
        {
            view.RunFitAnimation(u, v, DefaultFitAnimationMilliseconds);
        }

        /// <summary>
        /// ビューの状態を FitBoundary にフィットするように変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        public static void RunFitAnimation(this IView view)
        {
            view.RunFitAnimation(DefaultFitAnimationMilliseconds);
        }

        /// <summary>
        /// 複数のビューの状態を FitBoundary にフィットするように変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="views"></param>
        /// <param name="milliseconds"></param>
        public static void RunFitAnimation(this IEnumerable<IView> views, int milliseconds)
        {
            // Only views that have an Operation enter a view-operation scope; views without one
            // still take part in the animation.
            var scopes = views.Where(view => view.Operation != null).Select(view => view.Operation.EnterViewOperation()).ToArray();
            try
            {
                // All views are animated together in one Run call so they move over the same time
                // span.
                RunViewAnimation(views.Select(view => view.MakeFitAnimationArg()), milliseconds);
            }
            finally
            {
                // Scopes are disposed in finally so every view leaves the operation state even if
                // the animation throws.
                foreach (var scope in scopes)
                    scope.Dispose();
            }
        }

        /// <summary>
        /// 複数のビューの状態を FitBoundary にフィットするように変化させるアニメーションを実行する。
        /// </summary>
        /// <param name="view"></param>
        public static void RunFitAnimation(this IEnumerable<IView> views)
        {
            views.RunFitAnimation(DefaultFitAnimationMilliseconds);
        }

        /// <summary>
        /// ビューの状態を、指定軸とニアレストな座標軸をアラインさせるようにアニメーションさせる。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="rot"></param>
        /// <param name="milliseconds"></param>
        public static void RunAlignAnimation(this IView view, Rotation3d rot, int milliseconds = DefaultFitAnimationMilliseconds)
        {
            // The new coordinate system keeps the current viewing origin and scale and changes
            // only the rotation.
            var codsys = new CodSys3d(rot, view.Camera.ViewingPos.O);
            view.InvokeViewOperation(() => RunViewAnimation(view, codsys, view.Camera.ViewingScale, milliseconds));
        }

        /// <summary>
        /// ビューの状態を、指定軸とニアレストな座標軸をアラインさせるようにアニメーションさせる。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="milliseconds"></param>
        public static void RunAlignAnimation(this IView view, Vector3d u, Vector3d v, int milliseconds = DefaultFitAnimationMilliseconds)
        {
            view.RunAlignAnimation(CodSys3d.MakeRotation(u, v), milliseconds);
        }

        /// <summary>
        /// ビューの Eye 軸と宇ビューポート軸の近軸となる座標軸をアラインさせるようにアニメーションさせる。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="milliseconds"></param>
        public static void RunAlignAnimation(this IView view, int milliseconds = DefaultFitAnimationMilliseconds)
        {
            // The six signed unit axes are the candidates; the closest one by angle is chosen for
            // each of U and V.
            var axes = new[] { Vector3d.Ex, Vector3d.Ey, Vector3d.Ez, -Vector3d.Ex, -Vector3d.Ey, -Vector3d.Ez };
            // U and V are matched independently, so both could pick the same or opposite axis when
            // the view is near a diagonal; MakeRotation then gets non-perpendicular input.
            var u = axes.FindMinOrDefault(axis => Vector3d.AngleOf(view.Camera.ViewingPos.U, axis));
            var v = axes.FindMinOrDefault(axis => Vector3d.AngleOf(view.Camera.ViewingPos.V, axis));
            view.RunAlignAnimation(u, v, milliseconds);
        }
        #endregion //GLScene

        #region GLScene Animation
        //-----------------------------------------------------------------------
        #region ビューアニメーション引数

        /// <summary>
        /// ビューアニメーション引数を作成する
        /// </summary>
        /// <param name="view"></param>
        /// <param name="dst"></param>
        /// <returns></returns>
        public static ViewAnimationArg MakeAnimationArg(this IView view, CameraData dst)
        {
            return new ViewAnimationArg(view, dst);
        }

        /// <summary>
        /// ビューアニメーション引数を作成する
        /// </summary>
        /// <param name="view"></param>
        /// <param name="viewpos"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public static ViewAnimationArg MakeAnimationArg(this IView view, CodSys3d viewpos, double scale)
        {
            return new ViewAnimationArg(view, viewpos, scale);
        }

        /// <summary>
        /// ビューアニメーション引数を作成する
        /// </summary>
        /// <param name="view"></param>
        /// <param name="viewpos"></param>
        /// <returns></returns>
        public static ViewAnimationArg MakeAnimationArg(this IView view, CodSys3d viewpos)
        {
            return new ViewAnimationArg(view, viewpos, view.Camera.ViewingScale);
        }

        /// <summary>
        /// ビューアニメーション引数を作成する
        /// </summary>
        /// <param name="view"></param>
        /// <param name="sphere"></param>
        /// <param name="rot"></param>
        /// <returns></returns>
        public static ViewAnimationArg MakeAnimationArg(this IView view, Sphere3d sphere, Rotation3d rot)
        {
            return new ViewAnimationArg(view, sphere, rot);
        }

        /// <summary>
        /// ビューアニメーション引数を作成する
        /// </summary>
        /// <param name="view"></param>
        /// <param name="sphere"></param>
        /// <returns></returns>
        public static ViewAnimationArg MakeAnimationArg(this IView view, Sphere3d sphere)
        {
            return new ViewAnimationArg(view, sphere, view.Camera.ViewingPos.R);
        }

        /// <summary>
        /// ビューがテキトーにフィットする Fit アニメーション引数を作成する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="rot"></param>
        /// <returns></returns>
        public static ViewAnimationArg MakeFitAnimationArg(this IView view, Rotation3d rot)
        {
            CoreUT.Build(view.FitBoundary as Core.IDependent);
            return view.MakeAnimationArg(view.FitBoundary.BoundingSphere, rot);
        }

        /// <summary>
        /// ビューがテキトーにフィットする Fit アニメーション引数を作成する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public static ViewAnimationArg MakeFitAnimationArg(this IView view, Vector3d u, Vector3d v)
        {
            return view.MakeFitAnimationArg(CodSys3d.MakeRotation(u, v));
        }

        /// <summary>
        /// ビューがテキトーにフィットする Fit アニメーション引数を作成する。
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static ViewAnimationArg MakeFitAnimationArg(this IView view)
        {
            return view.MakeFitAnimationArg(view.Camera.ViewingPos.R);
        }
        #endregion //ビューアニメーション引数

        #region シーン

        /// <summary>
        /// 描画処理を行うシーンを作成する。
        /// </summary>
        /// <param name="draw"></param>
        public static IScene CreateScene(Action<ISceneContext> draw)
        {
            // The returned scene calls the delegate on every draw rather than drawing once.
            return new SceneDelegator(draw);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(GLPrimType mode, Point3f[] data)
        {
            return VertexArrayScene.Create(mode, data);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(GLPrimType mode, Point3d[] data)
        {
            return VertexArrayScene.Create(mode, data);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(GLPrimType mode, PointNormal3f[] data)
        {
            return VertexArrayScene.Create(mode, data);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(GLPrimType mode, PointNormal3d[] data)
        {
            return VertexArrayScene.Create(mode, data);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(GLPrimType mode, PointNormalUV3f[] data)
        {
            return VertexArrayScene.Create(mode, data);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(GLPrimType mode, PointUV3f[] data)
        {
            return VertexArrayScene.Create(mode, data);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(GLPrimType mode, ColoredPoint3f[] data)
        {
            return VertexArrayScene.Create(mode, data);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(GLPrimType mode, ColoredPointNormal3f[] data)
        {
            return VertexArrayScene.Create(mode, data);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(Point3f[] data, params Array<int>[] elements)
        {
            return VertexArrayScene.Create(data, elements);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(Point3d[] data, params Array<int>[] elements)
        {
            return VertexArrayScene.Create(data, elements);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(PointNormal3f[] data, params Array<int>[] elements)
        {
            return VertexArrayScene.Create(data, elements);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(PointNormal3d[] data, params Array<int>[] elements)
        {
            return VertexArrayScene.Create(data, elements);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(PointNormalUV3f[] data, params Array<int>[] elements)
        {
            return VertexArrayScene.Create(data, elements);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(PointUV3f[] data, params Array<int>[] elements)
        {
            return VertexArrayScene.Create(data, elements);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(ColoredPoint3f[] data, params Array<int>[] elements)
        {
            return VertexArrayScene.Create(data, elements);
        }

        /// <summary>
        /// 頂点配列を描画するシーンを作成する。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateScene(ColoredPointNormal3f[] data, params Array<int>[] elements)
        {
            return VertexArrayScene.Create(data, elements);
        }

        /// <summary>
        /// 複数のシーンをまとめた合成シーンを作成する。
        /// Boundable なシーンのみ受け付ける。
        /// </summary>
        /// <param name="scenes"></param>
        /// <returns></returns>
        public static IBoundedScene CreateCompositeScene(params IBoundedScene[] scenes)
        {
            return new Graphics.Scenes.CompositeBoundedScene(scenes);
        }

        /// <summary>
        /// 複数のシーンをまとめた合成シーンを作成する。
        /// </summary>
        /// <param name="scenes"></param>
        /// <returns></returns>
        public static IBoundedScene CreateCompositeScene(IEnumerable<IBoundedScene> scenes)
        {
            // The sequence is copied to an array once, so later changes to the source are not
            // seen.
            return CreateCompositeScene(scenes.ToArray());
        }

        /// <summary>
        /// 複数のシーンをまとめた合成シーンを作成する。
        /// 頂点配列シーンのみ受け付ける。
        /// </summary>
        /// <param name="scenes"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateCompositeScene(params IVertexArrayScene[] scenes)
        {
            return new Graphics.Scenes.CompositeVertexArrayScene(scenes);
        }

        /// <summary>
        /// 複数のシーンをまとめた合成シーンを作成する。
        /// 頂点配列シーンのみ受け付ける。
        /// </summary>
        /// <param name="scenes"></param>
        /// <returns></returns>
        public static IVertexArrayScene CreateCompositeScene(IEnumerable<IVertexArrayScene> scenes)
        {
            return CreateCompositeScene(scenes.ToArray());
        }

        #endregion //シーン
        #endregion

        #region スタイル系

        #region DrawWithPolygonStyle

        /// <summary>
        /// 多角形描画スタイルを適用した状態で描画処理を行う。
        /// </summary>
        /// <param name="sc"></param>
        /// <param name="draw"></param>
        /// <seealso cref="PolygonOffsetFactor"/>
        /// <seealso cref="PolygonOffsetUnits"/>
        public static void DrawWithPolygonStyle(this ISceneContext sc, Action<ISceneContext> draw)
        {
            Graphics.Sub.DrawWithPolygonStyle.Run(draw, sc);
        }

        /// <summary>
        /// 多角形描画スタイルを、適用するときに使用される広がりとずれの因子を取得設定する。
        /// </summary>
        /// <seealso cref="DrawWithPolygonStyle"/>
        /// <seealso cref="PolygonOffsetUnits"/>
        public static float PolygonOffsetFactor
        {
            get { return Graphics.Sub.DrawWithPolygonStyle.PolygonOffsetFactor; }
            set { Graphics.Sub.DrawWithPolygonStyle.PolygonOffsetFactor = value; }
        }

        /// <summary>
        /// 多角形描画スタイルを、適用するときに使用されるゼロでないずれの因子を取得設定する。
        /// </summary>
        /// <seealso cref="DrawWithPolygonStyle"/>
        /// <seealso cref="PolygonOffsetFactor"/>
        public static float PolygonOffsetUnits
        {
            get { return Graphics.Sub.DrawWithPolygonStyle.PolygonOffsetUnits; }
            set { Graphics.Sub.DrawWithPolygonStyle.PolygonOffsetUnits = value; }
        }

        /// <summary>
        /// Shader が有効な時、ポリゴンスタイルが PolygonStyles.Mesh のときは既定で適用する
        /// </summary>
        /// <seealso cref="PolygonStyle"/>
        /// <seealso cref="PolygonStyles.Mesh"/>
        public static PolygonStyles DefaultShaderApplicableFlag
        {
            set { PolygonStyle.DefaultShaderApplicableFlag = value; }
            get { return PolygonStyle.DefaultShaderApplicableFlag; }
        }
        #endregion  // DrawWithPolygonStyle

        #endregion

        #region Picking

        /// <summary>
        /// The selection buffer size is shared across all views, since it is a static setting.
        /// </summary>
        public static int SelectionBufferSize
        {
            get { return Graphics.Sub.SelectionMode.BufferSize; }
            set { Graphics.Sub.SelectionMode.BufferSize = value; }
        }

        /// <summary>
        /// perspective 時のニア面設定のための、FitBoundingsphere からの係数
        /// </summary>
        public static double ZNearFactorForPerspective
        {
            // This sets a static factor shared by every camera.
            get { return Graphics.Camera.ZNearFactorForPerspective; }
            set { Graphics.Camera.ZNearFactorForPerspective = value; }
        }

        /// <summary>
        /// 指定点でアパーチャー内のレクトを取得する。アパーチャーが偶数のときの点は下あたり？微妙。
        /// </summary>
        /// <param name="mouse"></param>
        /// <param name="aperture"></param>
        /// <returns></returns>
        public static Box2i GetPickingApertureRect(Point2i mouse, int aperture)
        {
            // The half size uses integer division, so an aperture of 8 gives a box from mouse-4 to
            // mouse+4, and an aperture of 7 gives mouse-3 to mouse+3; odd and even sizes one apart
            // can yield the same box.
            return new Box2i(mouse - aperture / 2 * Vector2i.One, mouse + aperture / 2 * Vector2i.One);
        }

        /// <summary>
        /// 指定点でアパーチャー内のレクトを取得する。
        /// </summary>
        /// <param name="mouse"></param>
        /// <returns></returns>
        public static Box2i GetPickingApertureRect(Point2i mouse)
        {
            return GetPickingApertureRect(mouse, DefaultPickingApertureSize);
        }

        /// <summary>
        /// ウィンドウ位置（左上が原点） -> シーンのワールド座標 に変換する。ウィンドウ外のときはnull。
        /// panel.InvokeGL(() => view.GetWorldPosition(mouse)) などとして使用する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public static Point3d? GetWorldPosition(this IView view, Point2i pt)
        {
            // The depth buffer's row origin is at the bottom while window coordinates start at the
            // top, so the row is flipped; with a screen height of 600, window row 0 reads depth
            // row 599.
            var pz = MGL.ReadDepthPixelF(new Point2i(pt.X, view.Camera.ScreenSize.Y - pt.Y - 1));
            // A depth still at (or within 1e-9 of) the clear value means nothing was drawn at that
            // pixel, so no world position exists and null is returned.
            if (pz >= MGL.DepthClearValue - 1e-9)
                return null;
            // The unflipped window point is passed here, so ScreenToWorld is expected to take
            // top-left window coordinates.
            return view.Camera.ScreenToWorld(pt, pz);
        }

        /// <summary>
        /// ウィンドウ位置（左上が原点） -> シーンのワールド座標 に変換する。ウィンドウ外のときはnull。
        /// panel.InvokeGL(() => view.GetWorldPosition(mouse)) などとして使用する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public static Point3d? GetWorldPosition(this IView view, System.Drawing.Point pt)
        {
            return view.GetWorldPosition(pt.ToPoint2i());
        }
        #endregion //Picking

        #region 描画関連

        /// <summary>
        /// SceneContext を指定のターゲットにバインドして、RedererScene の List をレンダリングして、swap buffer してからバインドを解除する。
        /// swap buffer はバインドを解除する前に行うことに注意。背景色 backColor でクリアする。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="backColor"></param>
        /// <param name="worldScene"></param>
        public static void DrawWorldSceneToBackBuffer(this IView view, Color backColor, IScene worldScene)
        {
            view.DrawToBackBuffer(backColor, null, worldScene, null, null);
        }

        /// <summary>
        /// SceneContext を指定のターゲットにバインドして、RedererScene の List をレンダリングして、swap buffer してからバインドを解除する。
        /// swap buffer はバインドを解除する前に行うことに注意。背景色 backColor でクリアする。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="backColor"></param>
        /// <param name="worldScene"></param>
        public static void DrawWorldSceneToBackBuffer(this IView view, Color backColor, Action<ISceneContext> worldScene)
        {
            view.DrawWorldSceneToBackBuffer(backColor, CreateScene(worldScene));
        }

        /// <summary>
        /// SceneContext を指定のターゲットにバインドして、RedererScene の List をレンダリングして、swap buffer してからバインドを解除する。
        /// swap buffer はバインドを解除する前に行うことに注意。背景色 backColor でクリアする。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="backColor"></param>
        /// <param name="drawBackground"></param>
        /// <param name="drawWorld"></param>
        /// <param name="drawCamera"></param>
        /// <param name="drawForground"></param>
        public static void DrawToBackBuffer(this IView view, Color backColor, Action<ISceneContext> drawBackground, Action<ISceneContext> drawWorld, Action<ISceneContext> drawCamera, Action<ISceneContext> drawForground)
        {
            // Every layer gets a scene even when its delegate is null, so this overload does not
            // skip layers as the IScene overload does.
            view.DrawToBackBuffer(backColor, CreateScene(drawBackground), CreateScene(drawWorld), CreateScene(drawCamera), CreateScene(drawForground));
        }

        /// <summary>
        /// SceneContext を指定のターゲットにバインドして、RedererScene の List をレンダリングして、swap buffer してからバインドを解除する。
        /// swap buffer はバインドを解除する前に行うことに注意。背景色 backColor でクリアする。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="backColor"></param>
        /// <param name="backgroundScene"></param>
        /// <param name="worldScene"></param>
        /// <param name="cameraScene"></param>
        /// <param name="forgroundScene"></param>
        public static void DrawToBackBuffer(this IView view, Color backColor, IScene backgroundScene, IScene worldScene, IScene cameraScene, IScene forgroundScene)
        {
            var scene = new SceneGraph();
            if (backgroundScene != null) scene.BackgroundScenes.Add(backgroundScene);
            if (worldScene != null) scene.WorldScenes.Add(worldScene);
            if (cameraScene != null) scene.CameraScenes.Add(cameraScene);
            if (forgroundScene != null) scene.ForegroundScenes.Add(forgroundScene);

            // Scenes left null are simply absent from their layer.
            view.DrawToBackBuffer(backColor, scene);
        }

        /// <summary>
        /// SceneContext を指定のターゲットにバインドして、RedererScene の List をレンダリングして、swap buffer してからバインドを解除する。
        /// swap buffer はバインドを解除する前に行うことに注意。背景色 backColor でクリアする。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="backColor"></param>
        /// <param name="sceneGraph"></param>
        public static void DrawToBackBuffer(this IView view, Color backColor, ISceneGraph sceneGraph)
        {
            var sc = view.SceneContext;
            // If MakeCurrent fails nothing is drawn and no error is raised, unlike InitProjection,
            // which throws.
            if (sc.Context.MakeCurrent())
            {
                // Depth is cleared to 1.0 and stencil to 0; GetWorldPosition relies on the depth
                // clear value to tell empty pixels apart.
                MGL.ClearBuffers(backColor.ToColor4f(), 1.0, 0);

                // The projection is set after the clear and before the scene draws, so each draw
                // starts from the current camera state.
                sc.InitProjection();
                sceneGraph.Draw(sc);
                // glFinish blocks until all GL work is done, so the back buffer is complete before
                // any swap or debug readback.
                GL.glFinish();     // フロントバッファにも反映するため。そうしないとスワップすると、一瞬古いバッファがフロントに転送される状態になってちらつく。

                // The debug bitmap is read after glFinish so the saved image contains the finished
                // frame; each call overwrites the same file.
                if (DebugBackBufferBitmapOutputPath != null)
                {
                    using (var bitmap = MGL.ReadColorPixelsToBitmap24bppRgb())
                        bitmap.Save(DebugBackBufferBitmapOutputPath);
                }
            }
        }

        /// <summary>
        /// 通常描画時の投影変換行列を初期化する。
        /// </summary>
        /// <param name="sc"></param>
        public static void InitProjection(this ISceneContext sc)
        {
            // Unlike DrawToBackBuffer, a failed MakeCurrent here throws instead of silently doing
            // nothing.
            if (!sc.Context.MakeCurrent())
                throw new Exception("wglMakeCurrent() failed");
            GLProjection.InitProjection(sc.Camera);
        }

        /// <summary>
        /// 選択モード時の投影変換行列を初期化する。
        /// </summary>
        /// <param name="sc"></param>
        public static void InitSelection(this ISceneContext sc, int x, int y, int width, int height)
        {
            if (!sc.Context.MakeCurrent())
                throw new Exception("wglMakeCurrent() failed");
            GLProjection.InitSelection(sc.Camera, x, y, width, height);
        }
        #endregion //描画関連

        #region Ex

        /// <summary>
        /// 変換行列、位置・方向属性のライトの初期化を行って、PushMatrix, DepthMask, LegacyLightModel を初期化したスコープを作る。
        /// DepthTest, Shader, MeshStyle, ShowName, SceneAlpha は変更しない。
        /// </summary>
        /// <param name="sc"></param>
        /// <param name="lights"></param>
        /// <returns></returns>
        public static IScope BeginWorldScene(this ISceneContext sc, Light[] lights)
        {
            if (!sc.Context.MakeCurrent())
                throw new Exception("wglMakeCurrent() failed");

            // The returned scope owns the pushed state; the caller must dispose it to restore the
            // matrix and depth and lighting flags.
            var result = sc.Push();
            sc.SetLocation(SceneLocation.World);

            // 無限遠光源（方向属性）は、モデル・ビュー変換行列を変える前に送る必要がある。
            lights.Where(light => !light.IsWorldCoordinate).ForEach(light => light.Draw(sc));

            // The world matrix must be set between the two light passes; moving this line changes
            // where both kinds of light end up.
            result.Matrix = WorldSceneCollection.MakeMatrix(sc);

            result.DepthMask = true;
            result.DepthTest = true;
            result.Lighting = true;

            // 局所光源（位置属性）は、モデル・ビュー変換行列を設定してから送る必要がある。
            lights.Where(light => light.IsWorldCoordinate).ForEach(light => light.Draw(sc));

            return result;
        }

        /// <summary>
        /// 変換行列、位置・方向属性のライトの初期化を行って、PushMatrix, DepthMask, LegacyLightModel を初期化したスコープを作る。
        /// DepthTest, Shader, MeshStyle, ShowName, SceneAlpha は変更しない。
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        public static IScope BeginWorldScene(this ISceneContext sc)
        {
            // With no lights, only the matrix and state flags are set up.
            return sc.BeginWorldScene(new Light[0]);
        }

        /// <summary>
        /// 画面シーンの設定を行って、PushMatrix, DepthMask, DepthTest, LegacyLightModel を初期化したスコープを作る。
        /// Lighting, Shader, MeshStyle, ShowName, SceneAlpha は変更しない。
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        public static IScope BeginScreenScene(this ISceneContext sc)
        {
            if (!sc.Context.MakeCurrent())
                throw new Exception("wglMakeCurrent() failed");

            var result = sc.Push();
            sc.SetLocation(SceneLocation.Screen);
            result.Matrix = ScreenSceneCollection.MakeMatrix(sc);
            // Screen scenes turn off depth test, depth writes and lighting so overlays draw on top
            // of the world in their flat colours.
            result.DepthTest = false;
            result.DepthMask = false;
            result.Lighting = false;
            return result;
        }

        /// <summary>
        /// カメラを使って、SceneContext を作成して返す。
        /// </summary>
        /// <param name="rc"></param>
        /// <param name="camara"></param>
        /// <returns></returns>
        public static ISceneContext CreateSceneContext(this IContext rc, ICamera camera)
        {
            return new GLSceneContext(rc, camera);
        }

        /// <summary>
        /// worldSphere と size を使って、SceneContext を作成して返す。
        /// </summary>
        /// <param name="rc"></param>
        /// <param name="world"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static ISceneContext CreateSceneContext(this IContext rc, IBoundary3d world, Size2i size)
        {
            return rc.CreateSceneContext(CameraFactory.NewInstance(world, size));
        }

        /// <summary>
        /// カメラを作成して、SceneContext を作成して返す。
        /// </summary>
        /// <param name="fb"></param>
        /// <returns></returns>
        public static ISceneContext CreateSceneContext(this IFramebuffer fb, IBoundary3d world)
        {
            return fb.Context.CreateSceneContext(world, fb.Size);
        }

        /// <summary>
        /// オフスクリーン描画を行うイメージ・コンテキストと SceneContext のペアを作成して返す。
        /// オフスクリーン描画が行われるグラフィックス・メモリの HBITMAP を reslut に返す。
        /// NULL なら作成失敗。Context.Handle で表示する予定のコントロール画面とコンパチの ID を取得できる。
        /// 破棄は、SceneContext.Context を Dispose すればよい。HDC と HGLRC は内部でちゃんと作成・破棄される。
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="hbitmap"></param>
        /// <returns></returns>
        public static ISceneContext CreateOffscreenSceneContext(ICamera camera, out nint hbitmap)
        {
            // The offscreen size is taken from the camera's screen size, so the camera must be
            // sized before this call.
            var rc = MGL.CreateOffscreenContext(camera.ScreenSize.X, camera.ScreenSize.Y, out hbitmap);
            // A null context means creation failed and null is returned; hbitmap is still assigned
            // through the out parameter.
            if (rc == null) return null;

            return rc.CreateSceneContext(camera);
        }

        /// <summary>
        /// オフスクリーン描画を行うイメージ・コンテキストと SceneContext のペアを作成して返す。
        /// オフスクリーン描画が行われるグラフィックス・メモリの HBITMAP を reslut に返す。
        /// NULL なら作成失敗。Context.Handle で表示する予定のコントロール画面とコンパチの ID を取得できる。
        /// 破棄は、SceneContext.Context を Dispose すればよい。HDC と HGLRC は内部でちゃんと作成・破棄される。
        /// </summary>
        /// <param name="world"></param>
        /// <param name="size"></param>
        /// <param name="hbitmap"></param>
        /// <returns></returns>
        public static ISceneContext CreateOffscreenSceneContext(IBoundary3d world, Size2i size, out nint hbitmap)
        {
            return CreateOffscreenSceneContext(CameraFactory.NewInstance(world, size), out hbitmap);
        }

        /// <summary>
        /// オフスクリーン描画を行うイメージ・コンテキストと SceneContext のペアを作成して返す。
        /// オフスクリーン描画が行われるグラフィックス・メモリの HBITMAP を reslut に返す。
        /// pfd により OpenGL の描画ターゲットを指定できる。
        /// NULL なら作成失敗。Context.Handle で表示する予定のコントロール画面とコンパチの ID を取得できる。
        /// 破棄は、SceneContext.Context を Dispose すればよい。HDC と HGLRC は内部でちゃんと作成・破棄される。
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="pfd"></param>
        /// <param name="hbitmap"></param>
        /// <returns></returns>
        public static ISceneContext CreateOffscreenSceneContext(ICamera camera, PIXELFORMATDESCRIPTOR pfd, out nint hbitmap)
        {
            var rc = MGL.CreateOffscreenContext(camera.ScreenSize.X, camera.ScreenSize.Y, pfd, out hbitmap);
            if (rc == null) return null;

            return rc.CreateSceneContext(camera);
        }

        /// <summary>
        /// オフスクリーン描画を行うイメージ・コンテキストと SceneContext のペアを作成して返す。
        /// オフスクリーン描画が行われるグラフィックス・メモリの HBITMAP を reslut に返す。
        /// pfd により OpenGL の描画ターゲットを指定できる。
        /// NULL なら作成失敗。Context.Handle で表示する予定のコントロール画面とコンパチの ID を取得できる。
        /// 破棄は、SceneContext.Context を Dispose すればよい。HDC と HGLRC は内部でちゃんと作成・破棄される。
        /// </summary>
        /// <param name="world"></param>
        /// <param name="size"></param>
        /// <param name="pfd"></param>
        /// <param name="hbitmap"></param>
        /// <returns></returns>
        public static ISceneContext CreateOffscreenSceneContext(IBoundary3d world, Size2i size, PIXELFORMATDESCRIPTOR pfd, out nint hbitmap)
        {
            return CreateOffscreenSceneContext(CameraFactory.NewInstance(world, size), pfd, out hbitmap);
        }

        #endregion //Ex

        #region インタラクションの便利メソッド
        /// <summary>
        /// ビュー操作アクションを与えると、ビュー操作状態であることをヒントし、アクションを実行する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="action"></param>
        public static void InvokeViewOperation(this IView view, Action action)
        {
            // Without an Operation the action still runs, just without the view-operation hint.
            if (view.Operation != null)
            {
                using (view.Operation.EnterViewOperation())
                    action();
            }
            else
                action();
        }
        #endregion //インタラクションの便利メソッド

        #region シーン操作
        /// <summary>
        /// 点を描画する。
        /// </summary>
        /// <param name="p">描画する点</param>
        /// <param name="sc"></param>
        public static void Draw(this Point3d p, ISceneContext sc)
        {
            using (new SuspendLighting())
            {
                sc.DrawPoints(gl => gl.Vertex(p));
            }
        }

        /// <summary>
        /// 線を描画する。
        /// </summary>
        /// <param name="line">描画する線</param>
        /// <param name="sc"></param>
        public static void Draw(this Line3d line, ISceneContext sc)
        {
            using (new SuspendLighting())
            {
                // The second vertex has a homogeneous w of zero, so the line runs from the origin
                // toward a point at infinity along the direction.
                sc.DrawLines(gl => gl.Vertices(new HmCod3d[] { line.Origin, new HmCod3d(line.Direction) }));
            }
        }

        /// <summary>
        /// 線分を描画する。
        /// </summary>
        /// <param name="segment"></param>
        /// <param name="sc"></param>
        public static void Draw(this Segment3d segment, ISceneContext sc)
        {
            using (new SuspendLighting())
                Util.DrawLine(segment.P1, segment.P2);
        }

        /// <summary>
        /// ワイヤー形式の立方体を描画する。
        /// </summary>
        /// <param name="box">描画する矩形</param>
        /// <param name="sc"></param>
        public static void Draw(this Box3d box, ISceneContext sc)
        {
            using (new SuspendLighting())
                Util.DrawWireBox(box);
        }

        /// <summary>
        /// ワイヤー形式の箱を描画する。
        /// </summary>
        /// <param name="cube">描画する立方体</param>
        /// <param name="sc"></param>
        public static void Draw(this Cube3d cube, ISceneContext sc)
        {
            using (new SuspendLighting())
                Util.DrawWireBox(cube);
        }

        /// <summary>
        /// 球を描画する。
        /// </summary>
        /// <param name="sphere"></param>
        /// <param name="sc"></param>
        public static void Draw(this Sphere3d sphere, ISceneContext sc)
        {
            // Solid spheres are drawn with lighting left as it is, unlike points, lines and boxes.
            Util.DrawSolidSphere(sphere);
        }

        /// <summary>
        /// 軸の始点と XYZ 方向軸を描画する。
        /// </summary>
        /// <param name="codsys"></param>
        /// <param name="sc"></param>
        public static void Draw(this CodSys3d codsys, ISceneContext sc)
        {
            using (var scope = sc.Push())
            {
                // The axes are drawn in the coordinate system's frame and the push scope restores
                // the matrix afterwards.
                scope.MultMatrix(codsys);
                var sphere = sc.Camera.WorldSphere;
                // Axis length is a quarter of the camera's world sphere radius, so a radius of 8
                // gives axes of length 2 whatever the system's own size.
                var length = 0.25 * sphere.Radius;
                Graphics.Scenes.AxisScene.DrawAxes(sc, length, false);
            }
        }

        class SuspendLighting : IDisposable
        {
            /// <summary>
            /// The field initialiser runs before the constructor body, so the lighting state is
            /// captured before it is switched off and Dispose restores the caller's value.
            /// </summary>
            readonly bool _lighting = MGL.LightingEnabled;

            public SuspendLighting()
            {
                MGL.LightingEnabled = false;
            }

            public void Dispose()
            {
                MGL.LightingEnabled = _lighting;
            }
        }

        /// <summary>
        /// 円柱を描画する
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="radius"></param>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        public static void DrawSolidCylinder(Line3d axis, double radius, double t1, double t2)
        {
            Util.DrawSolidCylinder(axis, radius, t1, t2);
        }

        /// <summary>
        /// 円錐を描画する
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="radius1"></param>
        /// <param name="radius2"></param>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        public static void DrawSolidCone(Line3d axis, double radius1, double radius2, double t1, double t2)
        {
            Util.DrawSolidCone(axis, radius1, radius2, t1, t2);
        }
        #endregion //シーン操作

        #region 型変換系
        /// <summary>
        /// Point型 -> Point2i型
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static Point2i ToPoint2i(this System.Drawing.Point p)
        {
            return new Point2i(p.X, p.Y);
        }

        /// <summary>
        /// Point2i型 -> Point型
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static System.Drawing.Point ToDrawingPoint(this Point2i p)
        {
            return new System.Drawing.Point(p.X, p.Y);
        }

        /// <summary>
        /// Size型 -> Size2i型
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Size2i ToSize2i(this System.Drawing.Size s)
        {
            return new Size2i(s.Width, s.Height);
        }

        /// <summary>
        /// Size2i型 -> Size型
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static System.Drawing.Size ToDrawingSize(this Size2i s)
        {
            return new System.Drawing.Size(s.X, s.Y);
        }

        /// <summary>
        /// Rectangle型 -> Box2i型
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Box2i ToBox2i(this System.Drawing.Rectangle rect)
        {
            // Box2i is built from location plus size here, while GetPickingApertureRect builds one
            // from two corners.
            return new Box2i(rect.Location.ToPoint2i(), rect.Size.ToSize2i());
        }

        /// <summary>
        /// Box2i型 -> Rectangle型
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static System.Drawing.Rectangle ToDrawingRectangle(this Box2i src)
        {
            return new System.Drawing.Rectangle(src.Lower.ToDrawingPoint(), src.Size.ToDrawingSize());
        }

        /// <summary>
        /// System.Drawing.Color型 -> Color4b 型
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Color4b ToColor4b(this Color color)
        {
            return new Color4b(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// System.Drawing.Color型  -> Color4f 型
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Color4f ToColor4f(this Color color)
        {
            return new Color4f(color.ToColor4b());
        }

        /// <summary>
        /// System.Drawing.Color型 -> Color3b型
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Color3b ToColor3b(this Color color)
        {
            return new Color3b(color.R, color.G, color.B);
        }

        /// <summary>
        /// System.Drawing.Color型 -> Color3f型
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Color3f ToColor3f(this Color color)
        {
            // The float colour goes through the byte conversion, so each channel is n/255 of a
            // 0..255 value.
            return color.ToColor4f().ToColor3f();
        }

        public static Color ToDrawingColor(this Color3b src)
        {
            // This FromArgb overload takes RGB only, so the result is fully opaque.
            return Color.FromArgb((int)src.R, (int)src.G, (int)src.B);
        }

        public static Color ToDrawingColor(this Color4b src)
        {
            // Alpha comes first in FromArgb's argument order.
            return Color.FromArgb((int)src.A, (int)src.R, (int)src.G, (int)src.B);
        }

        public static Color ToDrawingColor(this Color3f src)
        {
            return src.ToColor3b().ToDrawingColor();
        }

        public static Color ToDrawingColor(this Color4f src)
        {
            return src.ToColor4b().ToDrawingColor();
        }
        #endregion //型変換系

        #region シーンのピック

        /// <summary>
        /// 指定点でアパーチャー内の指定型のシーンをピックして、トップを返す。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="view"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        /// <seealso cref="DefaultPickingApertureSize"/>
        public static PickInfo<T> PickAt<T>(this IView view, Point2i pt) where T : IScene
        {
            return view.PickAt<T>(pt, DefaultPickingApertureSize);
        }

        /// <summary>
        /// 指定点でアパーチャー内の指定型のシーンを、深度テストしてピックして、トップを返す。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="view"></param>
        /// <param name="pt"></param>
        /// <param name="aperture"></param>
        /// <returns></returns>
        public static PickInfo<T> PickAt<T>(this IView view, Point2i pt, int aperture) where T : IScene
        {
            // This returns the first hit in the order Pick reports them, or null when nothing of
            // type T is hit; depth testing is always on for point picks.
            return view.PickScenes<T>(GetPickingApertureRect(pt, aperture), true).FirstOrDefault();
        }

        /// <summary>
        /// 指定矩形内の指定型のシーンを、深度テストせずにピックする。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="view"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static PickInfo<T>[] PickRect<T>(this IView view, Box2i rect) where T : IScene
        {
            // Rectangle picks never depth-test, so objects hidden behind others inside the
            // rectangle are also returned.
            return view.PickScenes<T>(rect, false).ToArray();
        }

        /// <summary>
        /// 指定矩形内のシーンをピックして、指定型のものだけを返す。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="view"></param>
        /// <param name="rect"></param>
        /// <param name="depthTest"></param>
        /// <returns></returns>
        public static IEnumerable<PickInfo<T>> PickScenes<T>(this IView view, Box2i rect, bool depthTest) where T : IScene
        {
            return view.PickScenes(rect, depthTest)
                .Where(item => item.HitObject is T)
                .Select(item => new PickInfo<T>((T)item.HitObject, item.HitPosition));
        }

        /// <summary>
        /// 指定矩形内のシーンをピックする。
        /// depthTest が真のときは、深度バッファより奥にあるものは捨てられる。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="rect"></param>
        /// <param name="depthTest"></param>
        /// <returns></returns>
        public static IEnumerable<PickInfo> PickScenes(this IView view, Box2i rect, bool depthTest)
        {
            // The depth buffer is read before Pick runs, so it reflects the last normal draw
            // rather than anything the selection pass might leave behind.
            var maxDepth = GetMaxDepth(view, rect);
            var selection = view.Pick(rect);
            return selection.Items
                .Where(item => item.Length != 0)
                .Where(item => !depthTest || !(item.Zmin > maxDepth))
                .Select(item => new PickInfo(selection.GetObject(item.TopName), view.Camera.ScreenToWorld(rect.Center, item.Zmin)))
                .WhereNotNull();
        }

        /// <summary>
        /// 指定矩形内の深度バッファの最大値を取得する。
        /// </summary>
        /// <param name="view"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        static uint GetMaxDepth(IView view, Box2i rect)
        {
            var x = rect.Lower.X;
            // Selection rectangles are in top-left window coordinates while depth reads use
            // bottom-left rows, so the rectangle's upper edge is mirrored against the screen
            // height to get the lower read row.
            var y = view.Camera.ScreenSize.Y - rect.Upper.Y;
            // Width and height are clamped to at least 1 so a zero-sized rectangle, such as a
            // single click point, still reads one depth pixel instead of none.
            var width = Math.Max(1, rect.Size.X);
            var height = Math.Max(1, rect.Size.Y);
            rect = new Box2i(new Point2i(x, y), new Size2i(width, height));
            // Max() on an empty sequence throws, so the clamping above keeps the read from
            // returning no pixels.
            return MGL.ReadDepthPixels(rect).Max();
        }
        #endregion //シーンのピック
    }
}
