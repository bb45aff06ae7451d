/*
 * Reads and writes fixed-function material parameters: a color per face and parameter, shininess
 * per face, and the color-material tracking target. A Material struct bundles all five values for
 * one face. Every property goes straight to GL without caching; the Material getters issue five
 * queries and the setters five calls.
 */
namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Material --

        #region GetMaterialColor / SetMaterialColor

        /// <summary>
        /// Color4f is passed as a pointer to four floats in R, G, B, A order. For reading, GL
        /// accepts only Front or Back, not both faces together.
        /// </summary>
        public static unsafe Color4f GetMaterialColor(GLFace face, GLMaterialColor pname) { var v = new Color4f(); GL.glGetMaterialfv((uint)face, (uint)pname, (float*)&v); return v; }
        public static unsafe void SetMaterialColor(GLFace face, GLMaterialColor pname, Color4f color) { GL.glMaterialfv((uint)face, (uint)pname, (float*)&color); }

        #endregion // GetMaterialColor / SetMaterialColor

        #region GetShininess / SetShininess

        /// <summary>
        /// Shininess is a single float, and GL accepts values from 0 to 128.
        /// </summary>
        public static float GetShininess(GLFace face) { float v; GL.glGetMaterialfv((uint)face, (uint)GLMaterialParameter.Shininess, out v); return v; }
        public static void SetShininess(GLFace face, float value) { GL.glMaterialf((uint)face, (uint)GLMaterialParameter.Shininess, value); }

        #endregion // GetShininess / SetShininess

        #region (front/back) (ambient/diffuse/specular/emission)

        /// <summary>
        /// Each property addresses one face and one parameter, so setting FrontAmbient leaves the
        /// back face and the other front parameters unchanged.
        /// </summary>
        public static Color4f FrontAmbient { get { return GetMaterialColor(GLFace.Front, GLMaterialColor.Ambient); } set { SetMaterialColor(GLFace.Front, GLMaterialColor.Ambient, value); } }
        public static Color4f FrontDiffuse { get { return GetMaterialColor(GLFace.Front, GLMaterialColor.Diffuse); } set { SetMaterialColor(GLFace.Front, GLMaterialColor.Diffuse, value); } }
        public static Color4f FrontSpecular { get { return GetMaterialColor(GLFace.Front, GLMaterialColor.Specular); } set { SetMaterialColor(GLFace.Front, GLMaterialColor.Specular, value); } }
        public static Color4f FrontEmission { get { return GetMaterialColor(GLFace.Front, GLMaterialColor.Emission); } set { SetMaterialColor(GLFace.Front, GLMaterialColor.Emission, value); } }
        public static float FrontShininess { get { return GetShininess(GLFace.Front); } set { SetShininess(GLFace.Front, value); } }

        public static Color4f BackAmbient { get { return GetMaterialColor(GLFace.Back, GLMaterialColor.Ambient); } set { SetMaterialColor(GLFace.Back, GLMaterialColor.Ambient, value); } }
        public static Color4f BackDiffuse { get { return GetMaterialColor(GLFace.Back, GLMaterialColor.Diffuse); } set { SetMaterialColor(GLFace.Back, GLMaterialColor.Diffuse, value); } }
        public static Color4f BackSpecular { get { return GetMaterialColor(GLFace.Back, GLMaterialColor.Specular); } set { SetMaterialColor(GLFace.Back, GLMaterialColor.Specular, value); } }
        public static Color4f BackEmission { get { return GetMaterialColor(GLFace.Back, GLMaterialColor.Emission); } set { SetMaterialColor(GLFace.Back, GLMaterialColor.Emission, value); } }
        public static float BackShininess { get { return GetShininess(GLFace.Back); } set { SetShininess(GLFace.Back, value); } }

        #endregion // (front/back) (ambient/diffuse/specular/emission)

        #region GetColorMaterial / SetColorMaterial

        /// <summary>
        /// Both values come from separate integer queries cast to the enums, so they report what
        /// glColorMaterial last set; GL starts at front-and-back with ambient-and-diffuse.
        /// </summary>
        public static void GetColorMaterial(out GLFace face, out GLMaterialColor pname) { face = (GLFace)GetInteger((uint)GLStateVariable.ColorMaterialFace); pname = (GLMaterialColor)GetInteger((uint)GLStateVariable.ColorMaterialParameter); }

        /// <summary>
        /// This only chooses which face and parameter follow the current color;
        /// ColorMaterialEnabled turns the tracking on or off.
        /// </summary>
        public static void SetColorMaterial(GLFace face, GLMaterialColor pname) { GL.glColorMaterial((uint)face, (uint)pname); }

        #endregion // GetColorMaterial / SetColorMaterial

        #region Material

        /// <summary>
        /// A value snapshot of one face: changing its fields has no effect in GL until it is passed
        /// to SetMaterial or assigned to FrontMaterial or BackMaterial.
        /// </summary>
        public struct Material
        {
            public Color4f Ambient;

            public Color4f Diffuse;

            public Color4f Specular;

            public Color4f Emission;

            public float Shininess;
        }

        public static Material GetMaterial(GLFace face)
        {
            return new Material { Ambient = GetMaterialColor(face, GLMaterialColor.Ambient), Diffuse = GetMaterialColor(face, GLMaterialColor.Diffuse), Specular = GetMaterialColor(face, GLMaterialColor.Specular), Emission = GetMaterialColor(face, GLMaterialColor.Emission), Shininess = GetShininess(face) };
        }

        /// <summary>
        /// Every field is written, so a Material read from one face with GetMaterial and set on the
        /// other face copies the whole material across.
        /// </summary>
        public static void SetMaterial(GLFace face, Material mat)
        {
            SetMaterialColor(face, GLMaterialColor.Ambient, mat.Ambient);
            SetMaterialColor(face, GLMaterialColor.Diffuse, mat.Diffuse);
            SetMaterialColor(face, GLMaterialColor.Specular, mat.Specular);
            SetMaterialColor(face, GLMaterialColor.Emission, mat.Emission);
            SetShininess(face, mat.Shininess);
        }

        /// <summary>
        /// Reading FrontMaterial, changing one field and assigning it back costs five queries and
        /// five GL calls.
        /// </summary>
        public static Material FrontMaterial
        {
            get { return GetMaterial(GLFace.Front); }
            set { SetMaterial(GLFace.Front, value); }
        }

        public static Material BackMaterial
        {
            get { return GetMaterial(GLFace.Back); }
            set { SetMaterial(GLFace.Back, value); }
        }

        #endregion // Material

        #endregion // -- Material --
   }
}
