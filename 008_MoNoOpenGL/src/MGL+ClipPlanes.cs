/*
 * Maps a clip-plane index to its GL plane name and forwards the enable state, the plane count and
 * the plane equations to GL.
 */
namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region ClipPlanes

        private static uint ClipPlaneName(int i) { return (uint)GLClipPlaneName.ClipPlane0 + (uint)i; }

        public static int MaxClipPlanes { get { return GetInteger((uint)GLStateVariable.MaxClipPlanes); } }

        public static void EnableClipPlane(int i, bool value) { Enable(ClipPlaneName(i), value); }
        public static bool IsClipPlaneEnabled(int i) { return IsEnabled(ClipPlaneName(i)); }

        /// <summary>
        /// The address of A is passed, so the plane's four doubles must lie one after another from
        /// A on, as glClipPlane reads them.
        /// </summary>
        public static unsafe void SetClipPlane(int i, Plane3d plane) { GL.glClipPlane(ClipPlaneName(i), &plane.A); }
        public static unsafe Plane3d GetClipPlane(int i) { Plane3d p = Plane3d.Null; GL.glGetClipPlane(ClipPlaneName(i), &p.A); return p; }

        #endregion // ClipPlanes
    }
}
