/*
 * Checks the OpenGL helpers: pixel-format descriptors for a window or a bitmap, GLUT stroke widths
 * for bad input, and pixel data passed through a texture, the framebuffer and a System.Drawing
 * bitmap. The GL tests run through Part002GlHostTests.OnUiThread inside an 8 by 8 offscreen
 * context that the using block disposes; the last test needs no context.
 */
using System;
using System.Linq;
using MoNo.OpenGL;
using Xunit;

namespace MoNo.Tests
{
    public class Part008Tests
    {
        [Fact]
        public void PixelFormatsCarryTheirFlagsAndDepths()
        {
            var w = MGL.MakePixelFormatForWindow(32, 8, 0, 24, 8);
            // The window descriptor combines double buffering, OpenGL support, drawing to a window
            // and generic acceleration, while the bitmap one below has drawing to a bitmap and the
            // generic format instead.
            Assert.Equal(Win32.PFD_DOUBLEBUFFER | Win32.PFD_SUPPORT_OPENGL | Win32.PFD_DRAW_TO_WINDOW | Win32.PFD_GENERIC_ACCELERATED, w.dwFlags);
            Assert.Equal(0x28, w.nSize);
            Assert.Equal(1, w.nVersion);
            // The five arguments land in order as colour, alpha, accumulation, depth and stencil
            // bits.
            Assert.Equal(new byte[] { 32, 8, 0, 24, 8 }, new[] { w.cColorBits, w.cAlphaBits, w.cAccumBits, w.cDepthBits, w.cStencilBits });
            var b = MGL.MakePixelFormatForBitmap(24, 0, 0, 16, 0);
            Assert.Equal(Win32.PFD_SUPPORT_OPENGL | Win32.PFD_DRAW_TO_BITMAP | Win32.PFD_GENERIC_FORMAT, b.dwFlags);
            Assert.Equal(24, b.cColorBits);
        }

        [Fact]
        public void StrokeWidthIsZeroForUnknownFontsAndCharacters()
        {
            // Zero comes back for an unknown font number, a negative character, and code 128 in
            // the mono roman font.
            Assert.Equal(0, GLUT.glutStrokeWidth(99, 'A'));
            Assert.Equal(0, GLUT.glutStrokeWidth(GLUT.GLUT_STROKE_ROMAN, -1));
            Assert.Equal(0, GLUT.glutStrokeWidth(GLUT.GLUT_STROKE_MONO_ROMAN, 128));
        }

        [Fact]
        public unsafe void TextureFromPackedRgbRowsKeepsEveryPixel() => Part002GlHostTests.OnUiThread(() =>
        {
            IntPtr hbitmap;
            using (MGL.CreateOffscreenContext(8, 8, out hbitmap))
            {
                // 3 RGB pixels make 9-byte rows, not a multiple of 4.
                var image = new Color3b[6];
                // Pixel i gets red 10i, green 100+i and blue 200-i, so every pixel differs and a
                // shifted row fails the comparison.
                for (int i = 0; i < 6; i++) image[i] = Color3b.FromRGB(10 * i, 100 + i, 200 - i);
                var back = new Color3b[6];
                fixed (Color3b* p = image)
                using (var tex = MGL.GenTexture(GLTextureType.RGB8, new Size2i(3, 2), (IntPtr)p))
                using (tex.Bind())
                fixed (Color3b* q = back)
                {
                    // The storage setting is 1 only for the read-back and then 4 again, so later
                    // GL calls see it unchanged.
                    GL.glPixelStorei(0x0D05, 1);
                    MGL.GetTexImage(GLTextureTarget.Texture2D, 0, GLTextureType.RGB8, q);
                    GL.glPixelStorei(0x0D05, 4);
                }
                Assert.Equal(image, back);
            }
        });

        [Fact]
        public unsafe void BitmapOfARegionHoldsItsRowsTopDown() => Part002GlHostTests.OnUiThread(() =>
        {
            IntPtr hbitmap;
            using (MGL.CreateOffscreenContext(8, 8, out hbitmap))
            {
                // GL row y (from the bottom) gets red 10 * y.
                var pixels = new Color4b[64];
                // Pixel i lies in row i / 8, so all eight pixels of GL row 3 get red 30.
                for (int i = 0; i < 64; i++) pixels[i] = Color4b.FromRGB(10 * (i / 8), 0, 0);
                fixed (Color4b* p = pixels) GL.glDrawPixels(8, 8, (uint)GLPixelFormat.RGBA, (uint)GLDataType.UByte, p);
                // Window rows 2 to 5 from the top are GL rows 5 down to 2.
                using (var bmp = MGL.ReadColorPixelsToBitmap24bppRgb(new Box2i(new Point2i(0, 2), new Size2i(8, 4))))
                    Assert.Equal(new[] { 50, 40, 30, 20 }, new[] { 0, 1, 2, 3 }.Select(y => (int)bmp.GetPixel(3, y).R));
            }
        });

        [Fact]
        public void BitmapFromColorPixelsKeepsRowsAndColours()
        {
            // 3 pixels of 3 bytes make 9-byte rows, padded to a 12-byte stride in the bitmap.
            var image = new Color3b[6];
            for (int i = 0; i < 6; i++) image[i] = Color3b.FromRGB(10 * i, 100 + i, 200 - i);
            // Pixels are compared by x and y against image[y * 3 + x], so the padding at each
            // row's end must not shift later rows.
            using (var bmp = MGL.BitmapFromColorPixels3b(image, new Size2i(3, 2)))
            {
                for (int y = 0; y < 2; y++)
                    for (int x = 0; x < 3; x++)
                    {
                        var c = bmp.GetPixel(x, y); var e = image[y * 3 + x];
                        Assert.Equal(new[] { e.R, e.G, e.B }, new[] { c.R, c.G, c.B });
                    }
            }
        }
    }
}
