using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using MoNo.Graphics;
using MoNo.OpenGL;
using Xunit;

namespace MoNo.Tests
{
    /// <summary>
    /// Rendering through the project's own GL code; here the Windows GL host is the stand-in in
    /// stubs/gl (run under xvfb-run).
    /// </summary>
    public class Part002GlHostTests
    {
        /// <summary>
        /// Runs the body on a foreground thread, as a WinForms UI thread is: GL objects disposed
        /// on a background thread are posted to their context instead of freed at once.
        /// </summary>
        internal static void OnUiThread(Action body)
        {
            Exception error = null;
            var t = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            if (error != null) throw new Exception(error.Message, error);
        }

        static readonly object Ball = "ball";

        /// <summary>
        /// Shows a GLViewControl in a Form with a red ball at the origin (pickable by name and by
        /// colour), fitted in view, and runs check with the view on the UI thread.
        /// </summary>
        static void WithBallView(Action<GLViewControl> check) => OnUiThread(() =>
        {
            using (var form = new Form { ClientSize = new Size(320, 240) })
            {
                var view = new GLViewControl { Dock = DockStyle.Fill, BackColor = Color.Blue };
                form.Controls.Add(view);
                view.SceneGraph.WorldScenes.Add(sc =>
                {
                    using (sc.PushPickName(Ball))
                    using (sc.PushPickColor(Ball))
                    using (var scope = sc.Push())
                    {
                        scope.Lighting = false;
                        scope.Color = Color.Red;
                        new Sphere3d(GeomUT.P(0, 0, 0), 0.5).Draw(sc);
                    }
                });
                form.Show();
                Application.DoEvents();
                view.Fit();
                check(view);
            }
        });

        /// <summary>
        /// Paints the view and reads back-buffer pixels (window coordinates) before the swap.
        /// </summary>
        static Color[] PaintAndRead(GLViewControl view, params Point2i[] points)
        {
            var colors = new Color[points.Length];
            PaintEventHandler read = (s, e) =>
            {
                for (int i = 0; i < points.Length; i++) colors[i] = view.SceneContext.GetPixel(points[i]);
            };
            view.Paint += read;
            view.Refresh();
            view.Paint -= read;
            return colors;
        }

        static bool Rgb(Color c, int r, int g, int b) => c.R == r && c.G == g && c.B == b;

        [Fact]
        public void ViewDrawsItsSceneOverTheBackColor() => WithBallView(view =>
        {
            var px = PaintAndRead(view, GeomUT.P(160, 120), GeomUT.P(4, 4));
            Assert.True(Rgb(px[0], 255, 0, 0), px[0].ToString());
            Assert.True(Rgb(px[1], 0, 0, 255), px[1].ToString());
        });

        [Fact]
        public void UnlicensedViewDrawsTheLogoWatermark() => WithBallView(view =>
        {
            Assert.False(Licensing.IsLicensedAssembly());
            // The 96x96 logo sits 8 pixels in from the lower right corner. Its placeholder image
            // is blank and blends away, so the selection buffer shows it: a hit with no name.
            var hit = view.Pick(264, 184, 3, 3);
            Assert.Equal(new[] { 0 }, Array.ConvertAll(hit.Items, i => i.Length));
            Assert.Empty(view.Pick(40, 184, 3, 3).Items);
        });

        [Fact]
        public void PickBySelectionBufferFindsTheBallAndNothingBeside() => WithBallView(view =>
        {
            var hit = view.Pick(160, 120, 3, 3);
            Assert.NotEmpty(hit.Items);
            Assert.Same(Ball, hit.GetObject(hit.Top.TopName));
            Assert.Empty(view.Pick(4, 4, 3, 3).Items);
        });

        [Fact]
        public void PickByColorMapFindsTheBallAndNothingBeside() => WithBallView(view =>
        {
            var map = view.DrawSelectionColorMapToBackBuffer();
            Assert.Same(Ball, map.PickAt(GeomUT.P(160, 120), 3).Value);
            Assert.Null(map.PickAt(GeomUT.P(4, 4), 3));
        });

        [Fact]
        public void FramebufferRenderReadsBackItsPixels() => OnUiThread(() =>
        {
            IntPtr hbitmap;
            using (var con = MGL.CreateOffscreenContext(8, 8, out hbitmap))
            {
                Assert.NotNull(con);
                Assert.True(MGL.FBOIsAvailable);
                using (var fb = MGL.GenFramebuffer(new Size2i(4, 4)))
                {
                    fb.AssignTexture(GLAttachment.Color00, GLTextureType.RGBA8);
                    MGL.ClearBuffers(new Color4f(0f, 0f, 1f, 1f), 1, 0);
                    Color4b[] pixels;
                    using (fb.Bind())
                    {
                        MGL.ClearBuffers(new Color4f(1f, 0.5f, 0f, 1f), 1, 0);
                        pixels = MGL.ReadColorPixels4b(new Box2i(new Size2i(4, 4)));
                    }
                    Assert.Equal(16, pixels.Length);
                    Assert.All(pixels, p => Assert.Equal(new[] { 255, 128, 0 }, new int[] { p.R, p.G, p.B }));
                    // The off-screen buffer outside the framebuffer keeps its own clear colour.
                    Assert.Equal(255, MGL.ReadColorPixels4b(new Box2i(new Size2i(1, 1)))[0].B);
                }
            }
        });

        [Fact]
        public void DisposingAContextFreesItsObjectsInItAndKeepsTheCurrentOne() => OnUiThread(() =>
        {
            IntPtr hbitmap;
            using (var first = MGL.CreateOffscreenContext(8, 8, out hbitmap))
            using (var second = MGL.CreateOffscreenContext(8, 8, out hbitmap))
            {
                MGL.IContext freedIn = null;
                first.PostDisposer(() => freedIn = MGL.CurrentContext);
                first.Dispose();
                Assert.Same(first, freedIn);
                Assert.Same(second, MGL.CurrentContext);
            }
        });
    }
}
