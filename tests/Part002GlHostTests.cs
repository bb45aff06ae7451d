using System;
using System.Threading;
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
        static void OnUiThread(Action body)
        {
            Exception error = null;
            var t = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            if (error != null) throw new Exception(error.Message, error);
        }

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
    }
}
