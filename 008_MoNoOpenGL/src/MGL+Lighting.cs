/*
 * Exposes GL fixed-function lights by index. Static Get and Set helpers address light i as Light0
 * + i and read or write one GL parameter per call; Light objects forward each property to those
 * helpers with their stored index. The shared Lights collection holds 64 Light wrappers made once
 * without touching GL, and it limits enumeration to the count GL reports. No values are cached, so
 * every property access is a GL call on the current context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Lighting --

        public class LightCollection : IEnumerable<Light>
        {
            /// <summary>
            /// GL's MaxLights is queried on every access and capped at 64, the size of the wrapper
            /// array; a driver reporting 8 gives 8.
            /// </summary>
            public int Count { get { return Math.Min(LightCount, 64); } }

            /// <summary>
            /// The indexer does not check Count: any index from 0 to 63 returns a wrapper, even
            /// above the GL limit, and 64 or more throws IndexOutOfRangeException.
            /// </summary>
            public Light this[int i] { get { return _lights[i]; } }

            private readonly Light[] _lights = new Light[64];

            /// <summary>
            /// Wrappers store only their index, so building all 64 needs no GL context; that is
            /// what lets the static Lights field be created during type initialization.
            /// </summary>
            public LightCollection()
            {
                for (int i = 0; i < _lights.Length; ++i)
                {
                    _lights[i] = new Light(i);
                }
            }

            /// <summary>
            /// Take(Count) queries GL once, when enumeration starts, and yields only the lights the
            /// driver supports.
            /// </summary>
            public IEnumerator<Light> GetEnumerator() { return _lights.AsEnumerable().Take(Count).GetEnumerator(); }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }
        public static readonly LightCollection Lights = new LightCollection();

        /// <summary>
        /// GL numbers lights consecutively from Light0, so index i maps to Light0 + i.
        /// </summary>
        private static uint LightName(int i) { return (uint)GLLightName.Light0 + (uint)i; }

        /// <summary>
        /// The casts pass the struct's address as a float array, so Color4f must hold exactly four
        /// floats in R, G, B, A order, the layout that glGetLightfv and glLightfv use.
        /// </summary>
        private static unsafe Color4f GetLightColor(int i, uint pname) { Color4f c = new Color4f(); GL.glGetLightfv(LightName(i), pname, (float*)&c); return c; }

        private static unsafe void SetLightColor(int i, uint pname, Color4f color) { GL.glLightfv(LightName(i), pname, (float*)&color); }

        /// <summary>
        /// For single-valued parameters such as the spot exponent, the cutoff and the attenuations,
        /// GL writes exactly one float.
        /// </summary>
        private static unsafe float GetLightValue(int i, uint pname) { float v = 0f; GL.glGetLightfv(LightName(i), pname, &v); return v; }

        private static void SetLightValue(int i, uint pname, float value) { GL.glLightf(LightName(i), pname, value); }

        #region LightCount

        public static int LightCount { get { return GetInteger((uint)GLStateVariable.MaxLights); } }

        #endregion // LightCount

        #region EnableLight / IsLightEnabled

        public static void EnableLight(int i, bool value) { Enable(LightName(i), value); }
        public static bool IsLightEnabled(int i) { return IsEnabled(LightName(i)); }

        #endregion // EnableLight / IsLightEnabled

        #region GetLight* / SetLight*
        public static Color4f GetLightAmbient(int i) { return GetLightColor(i, (uint)GLLightParameter.Ambient); }
        public static Color4f GetLightDiffuse(int i) { return GetLightColor(i, (uint)GLLightParameter.Diffuse); }
        public static Color4f GetLightSpecular(int i) { return GetLightColor(i, (uint)GLLightParameter.Specular); }
        public static void SetLightAmbient(int i, Color4f color) { SetLightColor(i, (uint)GLLightParameter.Ambient, color); }
        public static void SetLightDiffuse(int i, Color4f color) { SetLightColor(i, (uint)GLLightParameter.Diffuse, color); }
        public static void SetLightSpecular(int i, Color4f color) { SetLightColor(i, (uint)GLLightParameter.Specular, color); }

        /// <summary>
        /// The position is the four-float homogeneous HmCod3f. GL transforms it by the modelview
        /// matrix current at the time it is set, and a w of 0 makes the light directional.
        /// </summary>
        public static unsafe HmCod3f GetLightPosition(int i) { HmCod3f v = new HmCod3f(); GL.glGetLightfv(LightName(i), (uint)GLLightParameter.Position, (float*)&v); return v; }
        public static unsafe void SetLightPosition(int i, HmCod3f pos) { GL.glLightfv(LightName(i), (uint)GLLightParameter.Position, (float*)&pos); }
        /// <summary>
        /// The spot direction is three floats, read into a Vector3f that starts at zero.
        /// </summary>
        public static unsafe Vector3f GetLightSpotDirection(int i) { Vector3f dir = Vector3f.Zero; GL.glGetLightfv(LightName(i), (uint)GLLightParameter.SpotDirection, (float*)&dir); return dir; }
        public static unsafe void SetLightSpotDirection(int i, Vector3f dir) { GL.glLightfv(LightName(i), (uint)GLLightParameter.SpotDirection, (float*)&dir); }
        public static float GetLightSpotExponent(int i) { return GetLightValue(i, (uint)GLLightParameter.SpotExponent); }
        public static void SetLightSpotExponent(int i, float exp) { SetLightValue(i, (uint)GLLightParameter.SpotExponent, exp); }
        /// <summary>
        /// GL keeps the cutoff in degrees, so it is converted through Angle; GL accepts 0 to 90, or
        /// 180 for a light with no spot cone.
        /// </summary>
        public static Angle GetLightSpotCutoff(int i) { return Angle.FromDegree(GetLightValue(i, (uint)GLLightParameter.SpotCutoff)); }
        public static void SetLightSpotCutoff(int i, Angle angle) { SetLightValue(i, (uint)GLLightParameter.SpotCutoff, (float)angle.Degree); }
        public static float GetLightConstantAttenuation(int i) { return GetLightValue(i, (uint)GLLightParameter.ConstantAttenuation); }
        public static void SetLightConstantAttenuation(int i, float value) { SetLightValue(i, (uint)GLLightParameter.ConstantAttenuation, value); }
        public static float GetLightLinearAttenuation(int i) { return GetLightValue(i, (uint)GLLightParameter.LinearAttenuation); }
        public static void SetLightLinearAttenuation(int i, float value) { SetLightValue(i, (uint)GLLightParameter.LinearAttenuation, value); }
        public static float GetLightQuadraticAttenuation(int i) { return GetLightValue(i, (uint)GLLightParameter.QuadraticAttenuation); }
        public static void SetLightQuadraticAttenuation(int i, float value) { SetLightValue(i, (uint)GLLightParameter.QuadraticAttenuation, value); }

        /// <summary>
        /// A handle that keeps only the light number, so two Light objects for the same number read
        /// and change the same GL state.
        /// </summary>
        public class Light
        {
            private readonly int _no;

            internal Light(int i)
            {
                _no = i;
            }

            public bool IsEnabled
            {
                get { return IsLightEnabled(_no); }
                set { EnableLight(_no, value); }
            }

            public Color4f Ambient
            {
                get { return GetLightAmbient(_no); }
                set { SetLightAmbient(_no, value); }
            }

            public Color4f Diffuse
            {
                get { return GetLightDiffuse(_no); }
                set { SetLightDiffuse(_no, value); }
            }

            public Color4f Specular
            {
                get { return GetLightSpecular(_no); }
                set { SetLightSpecular(_no, value); }
            }

            public HmCod3f Position
            {
                get { return GetLightPosition(_no); }
                set { SetLightPosition(_no, value); }
            }

            public Vector3f SpotDirection
            {
                get { return GetLightSpotDirection(_no); }
                set { SetLightSpotDirection(_no, value); }
            }

            public float SpotExponent
            {
                get { return GetLightSpotExponent(_no); }
                set { SetLightSpotExponent(_no, value); }
            }

            public Angle SpotCutoff
            {
                get { return GetLightSpotCutoff(_no); }
                set { SetLightSpotCutoff(_no, value); }
            }

            public float ConstantAttenuation
            {
                get { return GetLightConstantAttenuation(_no); }
                set { SetLightConstantAttenuation(_no, value); }
            }

            public float LinearAttenuation
            {
                get { return GetLightLinearAttenuation(_no); }
                set { SetLightLinearAttenuation(_no, value); }
            }

            public float QuadraticAttenuation
            {
                get { return GetLightQuadraticAttenuation(_no); }
                set { SetLightQuadraticAttenuation(_no, value); }
            }
        }

        #endregion // GetLight* / SetLight*

        #endregion // -- Lighting --
    }
}
