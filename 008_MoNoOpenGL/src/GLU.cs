using System;
using System.Runtime.InteropServices;
using System.Security;

namespace MoNo.OpenGL
{
    /// <summary>
    /// The glu32 calls used for quadrics and picking.
    /// </summary>
    public static class GLU
    {
        /// <summary>
        /// These are glu tokens passed as uint to gluQuadricDrawStyle and gluQuadricNormals.
        /// </summary>
        public const uint GLU_SMOOTH = 100000;
        public const uint GLU_LINE = 100011;
        public const uint GLU_FILL = 100012;

        /// <summary>
        /// gluNewQuadric returns an unmanaged handle that every quadric call below takes as its
        /// first argument. SuppressUnmanagedCodeSecurity skips the unmanaged code permission stack
        /// walk on each call.
        /// </summary>
        [DllImport("glu32"), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr gluNewQuadric();

        [DllImport("glu32"), SuppressUnmanagedCodeSecurity]
        public static extern void gluQuadricDrawStyle(IntPtr quad, uint draw);

        [DllImport("glu32"), SuppressUnmanagedCodeSecurity]
        public static extern void gluQuadricNormals(IntPtr quad, uint normal);

        [DllImport("glu32"), SuppressUnmanagedCodeSecurity]
        public static extern void gluSphere(IntPtr quad, double radius, int slices, int stacks);

        [DllImport("glu32"), SuppressUnmanagedCodeSecurity]
        public static extern void gluCylinder(IntPtr quad, double @base, double top, double height, int slices, int stacks);

        /// <summary>
        /// viewport holds x, y, width and height, as glGetIntegerv(GL_VIEWPORT) returns it.
        /// </summary>
        [DllImport("glu32"), SuppressUnmanagedCodeSecurity]
        public static extern void gluPickMatrix(double x, double y, double delX, double delY, int[] viewport);
    }
}
