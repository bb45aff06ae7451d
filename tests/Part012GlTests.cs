/*
 * Tests offscreen GL images, run through the UI-thread helper of Part002GlHostTests. One test
 * draws a red quad over the left half of the view. It checks the colour and depth framebuffer
 * images at one pixel on each side, then unprojects a depth pixel back to a 3D point. The other
 * test draws two quads in selection colours 1 and 2 into a GLViewControl on a shown form. It
 * checks which ids ColorMapScene picks for a screen rectangle, decoding each pixel through
 * TryDecodeFromColor.
 */
using System;
using Microsoft.FSharp.Core;
using MoNo.Graphics;
using MoNo.OpenGL;
using Xunit;

namespace MoNo.Tests
{
    /// <summary>
    /// Off-screen images through the GL host stand-in (run under xvfb-run).
    /// </summary>
    public class Part012GlTests
    {
        /// <summary>
        /// A red square over the left half of the view, in the plane z = 0.
        /// </summary>
        static readonly FSharpFunc<ISceneContext, Unit> LeftHalf = FSharpFunc<ISceneContext, Unit>.FromConverter(sc =>
        {
            // With lighting off, glColor sets the pixel colour directly, so exact byte values can
            // be asserted.
            GL.glDisable(0x0B50); // lighting
            GL.glColor3ub(255, 0, 0);
            GL.glBegin((uint)GLPrimType.Quads);
            // The quad spans x from −5 to 0 and y from −5 to 5, so its right edge sits on the
            // view's centre line.
            GL.glVertex3d(-5, -5, 0);
            GL.glVertex3d(0, -5, 0);
            GL.glVertex3d(0, 5, 0);
            GL.glVertex3d(-5, 5, 0);
            GL.glEnd();
            // F# unit is seen from C# as null.
            return null;
        });

        [Fact]
        public void FramebufferImagesGiveColourAndDepthAtAKnownPixel() => Part002GlHostTests.OnUiThread(() =>
        {
            IntPtr hbitmap;
            using (MGL.CreateOffscreenContext(8, 8, out hbitmap))
            {
                // The image is 16×8 although the context is 8×8; the next assert checks that the
                // camera takes the requested size. The camera frames a sphere of radius 1.
                var args = FbArgs.New(new Size2i(16, 8), new Sphere3d(1.0));
                var color = FramebufferImage.ofColor(args, LeftHalf);
                var depth = FramebufferImage.ofDepth(args, LeftHalf);
                Assert.Equal(new Size2i(16, 8), color.Camera.ScreenSize);
                // Pixel (2,4) lies in the left half and is red; (13,4) lies in the right half and
                // is cleared to black.
                Assert.Equal(new[] { 255, 0, 0 }, new int[] { color.At(2, 4).R, color.At(2, 4).G, color.At(2, 4).B });
                Assert.Equal(new[] { 0, 0, 0 }, new int[] { color.At(13, 4).R, color.At(13, 4).G, color.At(13, 4).B });
                // A covered pixel has a depth strictly between the near and far planes, while an
                // empty pixel keeps the cleared depth of 1.0.
                Assert.InRange(depth.At(2, 4), 0.01f, 0.99f);
                Assert.Equal(1.0f, depth.At(13, 4));
                // Unprojecting the covered pixel lands in the plane z = 0, left of centre; a
                // background pixel gives None, which is null in C#.
                var hit = DepthImageModule.tryGetPosition(new Point2i(2, 4), depth);
                Assert.NotNull(hit);
                Assert.Equal(0.0, hit.Value.Z, 3);
                Assert.True(hit.Value.X < 0);
                Assert.Null(DepthImageModule.tryGetPosition(new Point2i(13, 4), depth));
                // Items yields one colour per pixel, 16 × 8 = 128 in all.
                Assert.Equal(16 * 8, System.Linq.Enumerable.Count(color.Items));
            }
        });

        /// <summary>
        /// Two halves in their own selection colours: red 1 on the left, red 2 on the right.
        /// </summary>
        class Halves : IColorMapScene
        {
            /// <summary>
            /// The id is written into the red channel: id 1 covers x from −50 to 0, and id 2 covers
            /// x from 0 to 50.
            /// </summary>
            public void Draw(ISceneContext sc)
            {
                GL.glDisable(0x0B50);
                for (int id = 1; id <= 2; id++)
                {
                    double x0 = id == 1 ? -50 : 0;
                    GL.glColor3ub((byte)id, 0, 0);
                    GL.glBegin((uint)GLPrimType.Quads);
                    GL.glVertex3d(x0, -50, 0);
                    GL.glVertex3d(x0 + 50, -50, 0);
                    GL.glVertex3d(x0 + 50, 50, 0);
                    GL.glVertex3d(x0, 50, 0);
                    GL.glEnd();
                }
            }

            public FSharpOption<int> TryDecodeFromColor(Color3b c)
            {
                // Red 0 is background and decodes to nothing; any other red value is the id.
                return c.R == 0 ? null : FSharpOption<int>.Some(c.R);
            }
        }

        [Fact]
        public void ColorMapScenePicksTheIdsInARect() => Part002GlHostTests.OnUiThread(() =>
        {
            using (var form = new System.Windows.Forms.Form())
            using (var view = new GLViewControl { Dock = System.Windows.Forms.DockStyle.Fill })
            {
                form.Controls.Add(view);
                // Showing the form and pumping events creates and sizes the control before its
                // Width and Height are read.
                form.Show();
                System.Windows.Forms.Application.DoEvents();
                int w = view.Width, h = view.Height;
                var scene = new Halves();
                // The full view covers both halves, so both ids come back, in the order asserted.
                Assert.Equal(new[] { 1, 2 }, ColorMapScene.collectByRect(view, new Box2i(new Point2i(0, 0), new Size2i(w, h)), scene));
                // A 5×5 rectangle near the right edge at mid-height falls only in the right half.
                Assert.Equal(new[] { 2 }, ColorMapScene.collectByRect(view, new Box2i(new Point2i(w - 10, h / 2), new Size2i(5, 5)), scene));
                // Of the two halves the one nearer the rect's centre is picked.
                Assert.Equal(1, ColorMapScene.tryGetByRect(view, new Box2i(new Point2i(2, h / 2), new Size2i(w / 2 + 8, 4)), scene).Value);
                // A scene that draws nothing and decodes nothing yields no pick.
                Assert.Null(ColorMapScene.tryGetByRect(view, new Box2i(new Point2i(0, 0), new Size2i(w, h)), new Empty()));
            }
        });

        class Empty : IColorMapScene
        {
            public void Draw(ISceneContext sc) { }
            public FSharpOption<int> TryDecodeFromColor(Color3b c) { return null; }
        }
    }
}
