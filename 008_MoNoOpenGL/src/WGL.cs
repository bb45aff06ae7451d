/*
 * Exposes P/Invoke bindings to the Windows opengl32 library's WGL functions. They create, bind,
 * query and delete OpenGL rendering contexts on a device context, present the back buffer, build
 * display lists from the DC's selected font, and resolve extension entry points.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace MoNo.OpenGL 
{
	public static class WGL 
	{
		/// <summary>
		/// SuppressUnmanagedCodeSecurity skips the runtime's security stack walk on each call,
		/// which lowers the cost of frequently called functions.
		/// </summary>
		[DllImport("opengl32", EntryPoint="wglCreateContext")]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr wglCreateContext(IntPtr hdc);

        /// <summary>
        /// The native BOOL is a 4-byte integer, so it is marshaled explicitly into a managed bool.
        /// </summary>
        [DllImport("opengl32", EntryPoint="wglMakeCurrent")]
        [return: MarshalAs(UnmanagedType.Bool)] 
        [SuppressUnmanagedCodeSecurity]
        public static extern bool wglMakeCurrent(IntPtr hdc, IntPtr hglrc);

        [DllImport("opengl32", EntryPoint="wglDeleteContext")]
        [return: MarshalAs(UnmanagedType.Bool)]
        [SuppressUnmanagedCodeSecurity]
        public static extern bool wglDeleteContext(IntPtr hglrc);

        [DllImport("opengl32", EntryPoint="wglSwapBuffers")]
        [SuppressUnmanagedCodeSecurity]
        public static extern void wglSwapBuffers(IntPtr hdc);
        
        [DllImport("opengl32", EntryPoint="wglGetCurrentContext")]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr wglGetCurrentContext();

        [DllImport("opengl32", EntryPoint="wglGetCurrentDC")]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr wglGetCurrentDC();

        /// <summary>
        /// Because ExactSpelling is false, CharSet.Unicode makes the runtime look for a
        /// "W"-suffixed export before the plain name.
        /// </summary>
        [DllImport("opengl32", EntryPoint="wglUseFontBitmaps", CharSet=CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        [SuppressUnmanagedCodeSecurity]
		public static extern bool wglUseFontBitmaps(IntPtr hdc, int start, int count, uint listbase);

		/// <summary>
		/// When passed, glyphMetrics should hold count entries, one per glyph.
		/// </summary>
		[DllImport("opengl32", EntryPoint="wglUseFontOutlines", CharSet=CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool wglUseFontOutlines(IntPtr hdc, int first, int count, uint listBase, float deviation, float extrusion, int format, GlyphmetricicsFloat[] glyphMetrics);
		
		/// <summary>
		/// Struct fields are laid out sequentially by default, in the order of the native
		/// GLYPHMETRICSFLOAT structure.
		/// </summary>
		public struct GlyphmetricicsFloat
		{
			public float gmfBlackBoxX;
			public float gmfBlackBoxY;
			public PointFloat gmfptGlyphOrigin;
			public float gmfCellIncX;
			public float gmfCellIncY;
		}
		
		public struct PointFloat
		{
			public float x;
			public float y;
		}

		/// <summary>
		/// Extension addresses are resolved against the current context, so one must be made
		/// current first; zero means the name was not found.
		/// </summary>
		[DllImport("opengl32", EntryPoint="wglGetProcAddress")]
		[SuppressUnmanagedCodeSecurity]
		public static extern IntPtr wglGetProcAddress(string func);
		
	}

}
