/*
 * Renders into an off-screen framebuffer through a caller-supplied draw callback and reads the
 * result back as camera-tagged images of color, depth or stencil pixels. Each of* method hands
 * drawFramebuffer a callback that draws first and then reads pixels over the full screen rectangle
 * of args. makeImage pairs those pixels with a camera rebuilt from args. DepthImageModule turns a
 * depth-image pixel back into a world point, and unfold2d walks an image's pixels row by row.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Generic;
using System.Drawing;
using MoNo;
using MoNo.OpenGL;

namespace MoNo.Graphics
{
    public static class DepthImageModule 
    {
        /// <summary>
        /// Returns None, as null, for any pixel that is off screen or lies exactly at either end of
        /// the depth range. For every other pixel it returns the world point.
        /// </summary>
        public static FSharpOption<Point3d> tryGetPosition(Point2i pt, FramebufferImage<float> depthmap)
        {
            // With a 640x480 screen, pt (640, 10) fails because X must be below 640.
            if (pt.X < 0 || depthmap.camera.ScreenSize.X <= pt.X || pt.Y < 0 || depthmap.camera.ScreenSize.Y <= pt.Y)
            {
                return null;
            }
            var depth = depthmap.At(pt.X, pt.Y);
            if (depth == 0.0 || depth == 1.0)
            {
                return null;
            }
            return FSharpOption<Point3d>.Some(depthmap.camera.ScreenToWorld(pt, depth));
        }
    }

    public static partial class FramebufferImage
    {
        /// <summary>
        /// Binds an off-screen framebuffer made from args, runs f with its scene context, then
        /// unbinds and deletes the framebuffer, also when f throws.
        /// </summary>
        public static T drawFramebuffer<T>(FbArgs args, FSharpFunc<ISceneContext, T> f)
        {
            // Bind runs outside the try, so if it throws there is nothing to clean up.
            FbContext fbc = args.Bind();
            try
            {
                // The context is disposed when f returns or throws, before the finally deletes the
                // framebuffer.
                using (fbc)
                {
                    return f.Invoke(fbc.SceneContext);
                }
            }
            finally
            {
                fbc.fb.Dispose();
            }
        }

        /// <summary>
        /// An image of pixels read over the whole screen of args, with a camera set as args'.
        /// </summary>
        public static FramebufferImage<T> makeImage<T>(FbArgs args, T[] pixels)
        {
            ICamera camera = CameraFactory.NewInstance((IBoundary3d)args.worldSphere, args.screenSize);
            // Applying args.camera after construction replaces whatever view the factory set from
            // the sphere and size.
            args.camera.ApplyTo(camera);
            return new FramebufferImage<T>(camera, new Immutarray<T>(pixels));
        }

        /// <summary>
        /// Reading has to happen inside the callback, while the framebuffer is still bound. Once
        /// drawFramebuffer returns, the framebuffer has been deleted.
        /// </summary>
        public static FramebufferImage<Color3b> ofColor(FbArgs args, FSharpFunc<ISceneContext, Unit> draw)
        {
            return drawFramebuffer<FramebufferImage<Color3b>>(
              args,
              FSharpFunc<ISceneContext, FramebufferImage<Color3b>>.FromConverter(sc => { draw.Invoke(sc); return makeImage(args, MGL.ReadColorPixels3b(new Box2i(args.screenSize))); }));
        }

        public static FramebufferImage<float> ofDepth(FbArgs args, FSharpFunc<ISceneContext, Unit> draw)
        {
            return drawFramebuffer<FramebufferImage<float>>(
              args,
              FSharpFunc<ISceneContext, FramebufferImage<float>>.FromConverter(sc => { draw.Invoke(sc); return makeImage(args, MGL.ReadDepthPixelsF(new Box2i(args.screenSize))); }));
        }

        public static FramebufferImage<byte> ofStencil(FbArgs args, FSharpFunc<ISceneContext, Unit> draw)
        {
            return drawFramebuffer<FramebufferImage<byte>>(
              args,
              FSharpFunc<ISceneContext, FramebufferImage<byte>>.FromConverter(sc => { draw.Invoke(sc); return makeImage(args, MGL.ReadStencilPixels(new Box2i(args.screenSize))); }));
        }

        /// <summary>
        /// Both reads come from the same drawn frame, color first and then depth. Each gets its own
        /// camera instance from makeImage.
        /// </summary>
        public static Tuple<FramebufferImage<Color3b>, FramebufferImage<float>>
          ofColorDepth(FbArgs args, FSharpFunc<ISceneContext, Unit> draw)
        {
            return drawFramebuffer<Tuple<FramebufferImage<Color3b>, FramebufferImage<float>>>(
              args,
              FSharpFunc<ISceneContext, Tuple<FramebufferImage<Color3b>, FramebufferImage<float>>>.FromConverter(sc => { draw.Invoke(sc); return Tuple.Create(makeImage(args, MGL.ReadColorPixels3b(new Box2i(args.screenSize))), makeImage(args, MGL.ReadDepthPixelsF(new Box2i(args.screenSize)))); }));
        }

        public static Tuple<FramebufferImage<Color3b>, FramebufferImage<byte>>
          ofColorStencil(FbArgs args, FSharpFunc<ISceneContext, Unit> draw)
        {
            return drawFramebuffer<Tuple<FramebufferImage<Color3b>, FramebufferImage<byte>>>(
              args,
              FSharpFunc<ISceneContext, Tuple<FramebufferImage<Color3b>, FramebufferImage<byte>>>.FromConverter(sc => { draw.Invoke(sc); return Tuple.Create(makeImage(args, MGL.ReadColorPixels3b(new Box2i(args.screenSize))), makeImage(args, MGL.ReadStencilPixels(new Box2i(args.screenSize)))); }));
        }

        public static Tuple<FramebufferImage<float>, FramebufferImage<byte>>
          ofDepthStencil(FbArgs args, FSharpFunc<ISceneContext, Unit> draw)
        {
            return drawFramebuffer<Tuple<FramebufferImage<float>, FramebufferImage<byte>>>(
              args,
              FSharpFunc<ISceneContext, Tuple<FramebufferImage<float>, FramebufferImage<byte>>>.FromConverter(sc => { draw.Invoke(sc); return Tuple.Create(makeImage(args, MGL.ReadDepthPixelsF(new Box2i(args.screenSize))), makeImage(args, MGL.ReadStencilPixels(new Box2i(args.screenSize)))); }));
        }

        public static Tuple<FramebufferImage<Color3b>, FramebufferImage<float>, FramebufferImage<byte>>
          ofColorDepthStencil(FbArgs args, FSharpFunc<ISceneContext, Unit> draw)
        {
            return drawFramebuffer<Tuple<FramebufferImage<Color3b>, FramebufferImage<float>, FramebufferImage<byte>>>(
              args,
              FSharpFunc<ISceneContext, Tuple<FramebufferImage<Color3b>, FramebufferImage<float>, FramebufferImage<byte>>>.FromConverter(sc => { draw.Invoke(sc); return Tuple.Create(makeImage(args, MGL.ReadColorPixels3b(new Box2i(args.screenSize))), makeImage(args, MGL.ReadDepthPixelsF(new Box2i(args.screenSize))), makeImage(args, MGL.ReadStencilPixels(new Box2i(args.screenSize)))); }));
        }

        /// <summary>
        /// Lazily yields each pixel with its screen point. Stored rows are read in reverse, so y =
        /// 0 maps to the last stored row.
        /// </summary>
        internal static IEnumerable<Tuple<Point2i, T>> unfold2d<T>(FramebufferImage<T> _this)
        {
            var size = _this.camera.ScreenSize;
            for (int y = 0; y < size.Y; y++)
            {
                // For a 4x3 image, y = 0 starts at index 4 * (3 - 1 - 0) = 8 and yields
                // image[8..11]. y = 2 starts at index 0.
                for (int x = 0, index = size.X * (size.Y - 1 - y); x < size.X; x++)
                {
                    yield return Tuple.Create(new Point2i(x, y), _this.image[x + index]);
                }
            }
        }

    }
}
