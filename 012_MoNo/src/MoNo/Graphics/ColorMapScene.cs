/*
 * Reads pixels of a colour-map scene drawn into the view's back buffer and decodes them into ids.
 * Every reader goes through drawToBackBuffer: it draws the scene over black, runs a reading
 * closure, and then clears the colour, stencil and depth buffers in a finally block. Rectangle
 * reads return a flat pixel array, and idx2point maps each index back to a point. tryGetByRect
 * returns the hit nearest the rectangle's centre, and collectByRect and collectBy return distinct
 * ids, collectBy only for points its filter accepts. ScreenToViewport flips y between screen and
 * viewport coordinates.
 */
using System;
using System.Drawing;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MoNo;

namespace MoNo.Graphics
{
    public static partial class ColorMapScene
    {
        /// <summary>
        /// * Draw with selection colors to the back buffer, then clear the buffers. * need view context
        /// </summary>
        static internal A1 drawToBackBuffer<A1>(IView view, IColorMapScene scene, FSharpFunc<Unit, A1> f) {
            // The scene must be drawn before f runs, so that the read sees the selection colours.
            try {
                MoNo.GraphicsUT.DrawWorldSceneToBackBuffer(view, Color.Black, scene);

                // The result is computed before the finally block clears the buffers, so the clear
                // does not affect the value returned.
                return f.Invoke(null);
            }
            finally
            {
                // color | stencil | depth
                MoNo.OpenGL.GL.glClear(0x4000u | 0x0400u | 0x0100u);
            }
        }

        public static Color4b getPixel4b(IView view, Point2i p, IColorMapScene scene) {
            return drawToBackBuffer<Color4b>(view, scene, new PixelReader(view, p));
        }
        public static Color3b getPixel3b(IView view, Point2i p, IColorMapScene scene) { 
            // Reads four channels and then drops alpha, because decoding works on Color3b.
            var col = getPixel4b(view, p, scene);
    
            return col.ToColor3b();
        }

        public static Color4b[] collectPixels4b(IView view, Box2i rect, IColorMapScene scene) {
            return drawToBackBuffer<Color4b[]>(view, scene, new RectColorReader(view, rect));
        }
        public static Color3b[] collectPixels3b(IView view, Box2i rect, IColorMapScene scene) {
            // Converts each pixel after the whole rectangle has been read.
            return drawToBackBuffer<Color3b[]>(view, scene, new RectColor3bReader(view, rect));
        }

        /// <summary>k-th pixel in rect. 0-th is rect.LowerLeft, 1-th is rectLowerLeft + (1, 0), etc.</summary>
        static internal Point2i idx2point(Box2i rect, int k) {
            // Rows run downward from Upper.Y. For example, with Lower.X=10, Upper.Y=50 and
            // Size.X=4, k=5 gives (10+5%4, 50-5/4) = (11, 49), and k=0 gives (Lower.X, Upper.Y).
            // If Size.X is 0, the division throws.
            return new Point2i(rect.Lower.X + k % rect.Size.X , rect.Upper.Y - k / rect.Size.X);
        }

        public static FSharpOption<int> tryGetByRect(IView view, Box2i rect, IColorMapScene scene) {
            // Pairs each pixel with its point, so the distance to the centre can be measured
            // later.
            var collectionpointcolor =
                ArrayModule.MapIndexed<Color4b, Tuple<Point2i, Color3b>>(new IndexToPixelMapper(rect),
                                       collectPixels4b(view, rect, scene));
            // Choose keeps only pixels whose colour decodes to an id, each tagged with its point.
            var l =
                SeqModule.ToList(
                    SeqModule.Choose<Tuple<Point2i, Color3b>, Tuple<Point2i, int>>(new TupleIndexDecoder(scene),
                                     collectionpointcolor));
            // An F# list has a null tail only when it is empty, so this test means at least one
            // hit was found; otherwise None (null) is returned.
            if (null != l.TailOrNull)
            {
                return pickIndex(rect, l, null);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Of several hits, the one nearest the centre of rect wins.
        /// </summary>
        static internal FSharpOption<int> pickIndex(Box2i rect, FSharpList<Tuple<Point2i, int>> hits, Unit unitVar) {
            // The nearest hit is found by squared distance, so no square root is needed. For
            // example, with centre (5,5), a hit at (6,5) scores 1 and one at (3,5) scores 4, so
            // the first one wins.
            Point2i c = rect.Center;
            Tuple<Point2i, int> nearest = ListModule.MinBy<Tuple<Point2i, int>, int>(
                FSharpFunc<Tuple<Point2i, int>, int>.FromConverter(h => (h.Item1.X - c.X) * (h.Item1.X - c.X) + (h.Item1.Y - c.Y) * (h.Item1.Y - c.Y)), hits);
            return FSharpOption<int>.Some(nearest.Item2);
        }

        public static FSharpList<int> collectByRect(IView view, Box2i rect, IColorMapScene scene) {
            var pixels = collectPixels4b(view, rect, scene);

            // Distinct keeps each id once, in the order it is first met in the pixel array.
            return
                SeqModule.ToList(
                    SeqModule.Distinct(
                        SeqModule.Choose<Color4b, int>(new ColorIndexDecoder(scene),
                                         pixels)));
        }

        /// <summary>
        /// The filter is given the point worked out by idx2point and runs before decoding, so
        /// rejected pixels are never decoded.
        /// </summary>
        public static FSharpList<int> collectBy(IView view, Box2i rect, FSharpFunc<Point2i, bool> filter, IColorMapScene scene) {
            var decodeId = new PixelTupleIndexDecoder(scene);
            var pointcolorpairs =
                ArrayModule.MapIndexed<Color4b, Tuple<Point2i, Color3b>>(new IndexToPixelPairMapper(rect),
                                       collectPixels4b(view, rect, scene));

            return
                SeqModule.ToList(
                    SeqModule.Distinct(
                        SeqModule.Choose<Tuple<Point2i, Color3b>, int>(decodeId,
                            SeqModule.Filter<Tuple<Point2i, Color3b>>(new PixelPointFilter(filter),
                                             pointcolorpairs))));
        }

        /// <summary>
        /// Reads the single pixel at the stored point after the scene has been drawn.
        /// </summary>
        internal class PixelReader : FSharpFunc<Unit, Color4b>
        {
            public IView view;
            public Point2i Point;
            internal PixelReader(IView view, Point2i p) {
                this.view = view;
                this.Point = p;
            }
            public override Color4b Invoke(Unit _arg) {
                return Color4bExt.readScreen(view, Point);
            }
        }
        internal class RectColorReader : FSharpFunc<Unit, Color4b[]>
        {
            public IView view;
            public Box2i rect;
            internal RectColorReader(IView view, Box2i rect) {
                this.view = view;
                this.rect = rect;
            }
            public override Color4b[] Invoke(Unit _arg) {
                return ColorListFuncs.readScreen(view, rect);
            }
        }
        internal class RectColor3bReader : FSharpFunc<Unit, Color3b[]>
        {
            public IView view;
            public Box2i rect;
            internal RectColor3bReader(IView view, Box2i rect) {
                this.view = view;
                this.rect = rect;
            }
            public override Color3b[] Invoke(Unit _arg) {
                return Array.ConvertAll(ColorListFuncs.readScreen(view, rect), col => col.ToColor3b());
            }
        }
        /// <summary>
        /// Turns an array index and its pixel into a (point, Color3b) pair, using idx2point.
        /// </summary>
        internal class IndexToPixelMapper : OptimizedClosures.FSharpFunc<int, Color4b, Tuple<Point2i, Color3b>>
        {
            public Box2i rect;
            internal IndexToPixelMapper(Box2i rect) {
                this.rect = rect;
            }
            public override Tuple<Point2i, Color3b> Invoke(int k, Color4b col) {
                return new Tuple<Point2i, Color3b>(ColorMapScene.idx2point(rect, k), col.ToColor3b());
            }
        }
        /// <summary>
        /// Tags a decoded id with the point where it was found.
        /// </summary>
        internal class PointIndexPairFunc : FSharpFunc<int, Tuple<Point2i, int>>
        {
            public Point2i Point;
            internal PointIndexPairFunc(Point2i pt) {
                this.Point = pt;
            }
            public override Tuple<Point2i, int> Invoke(int i) {
                return new Tuple<Point2i, int>(Point, i);
            }
        }
        /// <summary>
        /// Returns None when the colour does not decode, and Some (point, id) when it does.
        /// </summary>
        internal class TupleIndexDecoder : FSharpFunc<Tuple<Point2i, Color3b>, FSharpOption<Tuple<Point2i, int>>>
        {
            public IColorMapScene scene;
            internal TupleIndexDecoder(IColorMapScene scene) {
                this.scene = scene;
            }
            public override FSharpOption<Tuple<Point2i, int>> Invoke(Tuple<Point2i, Color3b> x) {
                return OptionModule.Map(new PointIndexPairFunc(x.Item1), scene.TryDecodeFromColor(x.Item2));
            }
        }
        internal class ColorIndexDecoder : FSharpFunc<Color4b, FSharpOption<int>>
        {
            public IColorMapScene scene;
            internal ColorIndexDecoder(IColorMapScene scene) {
                this.scene = scene;
            }
            public override FSharpOption<int> Invoke(Color4b col) {
                return scene.TryDecodeFromColor(col.ToColor3b());
            }
        }
        internal class PixelTupleIndexDecoder : FSharpFunc<Tuple<Point2i, Color3b>, FSharpOption<int>>
        {
            public IColorMapScene scene;
            internal PixelTupleIndexDecoder(IColorMapScene scene) {
                this.scene = scene;
            }
            public override FSharpOption<int> Invoke(Tuple<Point2i, Color3b> x) {
                return scene.TryDecodeFromColor(x.Item2);
            }
        }
        /// <summary>
        /// Does the same as IndexToPixelMapper; collectBy uses it to supply points to the filter.
        /// </summary>
        internal class IndexToPixelPairMapper : OptimizedClosures.FSharpFunc<int, Color4b, Tuple<Point2i, Color3b>>
        {
            public Box2i rect;
            internal IndexToPixelPairMapper(Box2i rect) {
                this.rect = rect;
            }
            public override Tuple<Point2i, Color3b> Invoke(int k, Color4b col) {
                return new Tuple<Point2i, Color3b>(ColorMapScene.idx2point(rect, k), col.ToColor3b());
            }
        }
        /// <summary>
        /// Lifts a point predicate so it works on (point, colour) pairs.
        /// </summary>
        internal class PixelPointFilter : FSharpFunc<Tuple<Point2i, Color3b>, bool>
        {
            public FSharpFunc<Point2i, bool> filter;
            internal PixelPointFilter(FSharpFunc<Point2i, bool> filter) {
                this.filter = filter;
            }
            public override bool Invoke(Tuple<Point2i, Color3b> x) {
                return filter.Invoke(x.Item1);
            }
        }

        /// <summary>
        /// With height 600, screen y=0 becomes 599 and y=599 becomes 0; x is unchanged. forBox2i
        /// flips both corners in the same way.
        /// </summary>
        internal static class ScreenToViewport
        {
            /// <summary>Conversion from screen y value to viewport y value; the top of the target window is y=0 and its bottom is y=(targetWindowHeight - 1).</summary>
            internal static Point2i forPoint2i(int height, Point2i pt)
            {
                return new Point2i(pt.X, height - 1 - pt.Y);
            }
            internal static Box2i forBox2i(int height, Box2i rect)
            {
                return new Box2i(new[]{
                                new Point2i(rect.Lower.X, height - 1 - rect.Lower.Y), new Point2i(rect.Upper.X, height - 1 - rect.Upper.Y) }
                );
            }
        }
    }
}
