/*
 * Reads pixels back from the current read buffer into caller memory, new arrays or GDI+ bitmaps,
 * and builds a bitmap from a color array. GL's window coordinates put the origin at the
 * bottom-left. The array forms return rows bottom-up, while the bitmap reader flips rows so the
 * bitmap is top-down. Overloads without a rectangle read the current viewport.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Pixels --

        #region ReadPixels

        /// <summary>
        /// The caller's buffer must hold r.Size.X × r.Size.Y pixels of the given format and type,
        /// with each row padded to the current pack alignment (4 by default).
        /// </summary>
        public static unsafe void ReadPixels(Box2i r, uint format, GLDataType type, void* pixels) { GL.glReadPixels(r.Lower.X, r.Lower.Y, r.Size.X, r.Size.Y, format, (uint)type, pixels); }

        public static unsafe void ReadPixels(Box2i r, uint format, uint* pixels) { ReadPixels(r, format, GLDataType.UInt, pixels); }
        public static unsafe void ReadPixels(Box2i r, uint format, byte* pixels) { ReadPixels(r, format, GLDataType.UByte, pixels); }
        public static unsafe void ReadPixels(Box2i r, uint format, float* pixels) { ReadPixels(r, format, GLDataType.Float, pixels); }

        /// <summary>
        /// Color4b is filled with RGBA bytes and Color3b with RGB bytes.
        /// </summary>
        public static unsafe void ReadColorPixels(Box2i r, Color4b* pixels) { ReadPixels(r, (uint)GLPixelFormat.RGBA, (byte*)pixels); }
        public static unsafe void ReadColorPixels(Box2i r, Color3b* pixels) { ReadPixels(r, (uint)GLPixelFormat.RGB, (byte*)pixels); }

        /// <summary>
        /// As uint, depth spans 0 to 4294967295; as float, it spans 0 to 1.
        /// </summary>
        public static unsafe void ReadDepthPixels(Box2i r, uint* pixels) { ReadPixels(r, (uint)GLPixelFormat.DepthComponent, pixels); }
        public static unsafe void ReadDepthPixels(Box2i r, float* pixels) { ReadPixels(r, (uint)GLPixelFormat.DepthComponent, pixels); }

        public static unsafe void ReadStencilPixels(Box2i r, byte* pixels) { ReadPixels(r, (uint)GLPixelFormat.StencilIndex, pixels); }

        /// <summary>
        /// Reads r into a new array of r.Size.X × r.Size.Y entries, rows bottom-up. Rows are read
        /// packed (pack alignment 1), since the array has no room for row padding.
        /// </summary>
        private static unsafe T[] ReadPixels<T>(Box2i r, uint format, GLDataType type) where T : unmanaged
        {
            T[] buf = new T[r.Size.X * r.Size.Y];
            GL.glPixelStorei(GL_PACK_ALIGNMENT, 1);
            fixed (T* p = buf) { ReadPixels(r, format, type, p); }
            GL.glPixelStorei(GL_PACK_ALIGNMENT, 4);
            return buf;
        }
        private const uint GL_PACK_ALIGNMENT = 0x0D05;

        public static Color4b[] ReadColorPixels4b(Box2i r) { return ReadPixels<Color4b>(r, (uint)GLPixelFormat.RGBA, GLDataType.UByte); }
        public static Color3b[] ReadColorPixels3b(Box2i r) { return ReadPixels<Color3b>(r, (uint)GLPixelFormat.RGB, GLDataType.UByte); }
        public static Color3b[] ReadColorPixels(Box2i r) { return ReadColorPixels3b(r); }
        public static uint[] ReadDepthPixels(Box2i r) { return ReadPixels<uint>(r, (uint)GLPixelFormat.DepthComponent, GLDataType.UInt); }
        public static float[] ReadDepthPixelsF(Box2i r) { return ReadPixels<float>(r, (uint)GLPixelFormat.DepthComponent, GLDataType.Float); }
        public static byte[] ReadStencilPixels(Box2i r) { return ReadPixels<byte>(r, (uint)GLPixelFormat.StencilIndex, GLDataType.UByte); }

        public static Color4b[] ReadColorPixels4b() { return ReadColorPixels4b(Viewport); }
        public static Color3b[] ReadColorPixels3b() { return ReadColorPixels3b(Viewport); }
        public static uint[] ReadDepthPixels() { return ReadDepthPixels(Viewport); }
        public static float[] ReadDepthPixelsF() { return ReadDepthPixelsF(Viewport); }
        public static byte[] ReadStencilPixels() { return ReadStencilPixels(Viewport); }

        /// <summary>
        /// Each reads a 1 × 1 box at pt into a stack value; a single pixel has no row padding, so
        /// the pack alignment does not matter.
        /// </summary>
        public static unsafe Color4b ReadColorPixel(Point2i pt) { Color4b buf = new Color4b(); ReadColorPixels((Box2i)new Square2i(pt, 1), &buf); return buf; }
        public static unsafe uint ReadDepthPixel(Point2i pt) { uint buf = 0; ReadDepthPixels((Box2i)new Square2i(pt, 1), &buf); return buf; }
        public static unsafe float ReadDepthPixelF(Point2i pt) { float buf = 0; ReadDepthPixels((Box2i)new Square2i(pt, 1), &buf); return buf; }
        public static unsafe byte ReadStencilPixel(Point2i pt) { byte buf = 0; ReadStencilPixels((Box2i)new Square2i(pt, 1), &buf); return buf; }

        #endregion // ReadPixels

        #region ReadColorPixelsToBitmap24BppRgb

        public static Bitmap ReadColorPixelsToBitmap24bppRgb() { return ReadColorPixelsToBitmap24bppRgb(Viewport); }

        public static unsafe Bitmap ReadColorPixelsToBitmap24bppRgb(Box2i r)
        {
            // Rows are flipped against the full viewport height rather than r's, so r's vertical
            // range is taken as top-down bitmap rows within the viewport.
            int s_y = Viewport.Size.Y;

            var xr = r.X;
            var yr = r.Y;

            // The bitmap is r's width by r's height. Format24bppRgb stores each pixel as B, G, R
            // bytes, which is why rows are read with the BGR format.
            Bitmap model = new Bitmap(xr.Width, yr.Width, PixelFormat.Format24bppRgb);
            BitmapData data = model.LockBits(new Rectangle(0, 0, xr.Width, yr.Width), ImageLockMode.WriteOnly, model.PixelFormat);

            // The staging buffer uses the bitmap's own stride, so each row is read straight into
            // the start of its padded bitmap row.
            byte[] buf = new byte[data.Stride * data.Height];
            fixed (byte* numptr = buf)
            {
                for (int j = yr.Lower; j < yr.Upper; j++)
                {
                    // Example: with viewport height 480, j = 0 reads GL row 479 into bitmap row 0.
                    // The destination row counts from r's first row.
                    ReadPixels(new Box2i(xr, new Rangei(new[] { (s_y - j - 1), (s_y - j) })), (uint)GLPixelFormat.BGR, numptr + (j - yr.Lower) * data.Stride);
                }
            }

            // Copies the staged rows into the locked bits in one operation; UnlockBits then
            // commits them to the bitmap.
            Marshal.Copy(buf, 0, data.Scan0, buf.Length);
            model.UnlockBits(data);
            return model;
        }

        #endregion // ReadColorPixelsToBitmap24BppRgb

        #region BitmapFromColorPixels3b

        /// <summary>
        /// image is read as size.Y rows of size.X colors with no padding, and row 0 goes to the
        /// bitmap's top row without a flip. Each pixel's R and B swap places to match the B, G, R
        /// byte order of Format24bppRgb.
        /// </summary>
        public static unsafe Bitmap BitmapFromColorPixels3b(Color3b[] image, Size2i size)
        {
            Bitmap b = new Bitmap(size.X, size.Y, PixelFormat.Format24bppRgb);
            BitmapData d = b.LockBits(new Rectangle(0, 0, size.X, size.Y), ImageLockMode.WriteOnly, b.PixelFormat);

            byte[] s = new byte[d.Stride * d.Height];
            fixed (Color3b* imageptr = image)
            {
                fixed (byte* sptr = s)
                {
                    for (int y = 0; y < size.Y; y++)
                    {
                        // Destination rows start at multiples of the stride, which is padded; a
                        // width of 5 gives 15 bytes of pixels in a 16-byte row.
                        byte* ptr = sptr + y * d.Stride;
                        for (int x = 0; x < size.X; x++)
                        {
                            ptr[3 * x] = imageptr[y * size.X + x].B;
                            ptr[3 * x + 1] = imageptr[y * size.X + x].G;
                            ptr[3 * x + 2] = imageptr[y * size.X + x].R;
                        }
                    }
                }
            }

            Marshal.Copy(s, 0, d.Scan0, s.Length);
            b.UnlockBits(d);

            return b;
        }

        #endregion // BitmapFromColorPixels3b

        #endregion // -- Pixels --
   }
}
