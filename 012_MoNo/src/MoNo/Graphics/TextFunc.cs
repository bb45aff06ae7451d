/*
 * Native imports used to build OpenGL display lists from fonts. The two opengl32 functions turn
 * glyphs of the device context's selected font into outline or bitmap lists starting at listBase.
 * The gdi32 SelectObject selects a font into that context, and DeleteObject frees a GDI object.
 */
using System;
using System.Runtime.InteropServices; // DllImport

namespace MoNo.Graphics
{
    internal static class TextFunc
    {
        [DllImport("opengl32", CharSet = CharSet.Unicode, EntryPoint = "wglUseFontOutlines")]
        internal static extern bool wglUseFontOutlines(IntPtr hdc, int first, int count, uint listBase, float deviation, float extrusion, OutlineFontFormat format, ref GlyphMetrics glyphMetrics);
        [DllImport("opengl32", CharSet = CharSet.Unicode, EntryPoint = "wglUseFontBitmaps")]
        internal static extern bool wglUseFontBitmaps(IntPtr hdc, int first, int count, uint listBase);
        [DllImport("gdi32", EntryPoint = "SelectObject")]
        internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hobj);
        [DllImport("gdi32", EntryPoint = "DeleteObject")]
        internal static extern bool DeleteObject(IntPtr hobj);
    }
}
