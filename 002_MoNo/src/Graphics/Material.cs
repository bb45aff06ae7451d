/*
 * Describes a surface's lighting colours, shininess and opacity as a serializable value type, and
 * converts it to and from the OpenGL-side gl.Material. The constructors chain from fewest to most
 * arguments, so every path ends in the five-argument one. That constructor clamps shininess,
 * passes opacity through Clamp and sets emission to black. Opacity is kept apart from the colours:
 * the Color property and the three-argument constructor move a colour's alpha into _opacity and
 * keep the colours themselves opaque. ToGLMaterial then copies that single opacity into the alpha
 * of all four output colours.
 */
using System;
using System.Drawing;
using gl = MoNo.OpenGL.MGL;

namespace MoNo.Graphics {
    [Serializable]
    public struct Material {
        private Color _ambientColor;
        private Color _diffuseColor;
        private Color _specularColor;
        private Color _emissionColor;
        private double _shininess;
        private double _opacity;

        /// <summary>
        /// Upper bound for shininess; both ClampShininess and ToGLMaterial cap values at it.
        /// </summary>
        public const double MaxShininess = 128;
        
        /// <summary>
        /// Limits shininess to 0..MaxShininess, so 200 becomes 128 and -5 becomes 0.
        /// </summary>
        private static double ClampShininess(double shininess) {
            return Math.Max(0, Math.Min(MaxShininess, shininess));
        }

        public Material(Color ambient, Color diffuse,
                        Color specular, double shininess, double opacity)
            : this() {
            _ambientColor = ambient;
            _diffuseColor = diffuse;
            _specularColor = specular;
            _emissionColor = Color.Black;
            _shininess = ClampShininess(shininess);
            _opacity = (double)opacity.Clamp();
        }

        public Material(Color color, Color specular, double shininess, double opacity)
            : this(color, color, specular, shininess, opacity) {}

        /// <summary>
        /// Splits the colour's alpha off into opacity: a colour with alpha 51 gives opacity 0.2,
        /// and the ambient and diffuse colours become opaque.
        /// </summary>
        public Material(Color color, Color specular, double shininess)
            : this(Color.FromArgb(255, color), specular,
                   shininess, color.A / 255.0) {}

        /// <summary>
        /// Defaults shininess to MaxShininess.
        /// </summary>
        public Material(Color color, Color specular)
            : this(color, specular, MaxShininess) {}

        /// <summary>
        /// Uses black as the specular colour.
        /// </summary>
        public Material(Color color) : this(color, Color.Black) {}
        
        public Color Color {
            get {
                // Rebuilds alpha from opacity and truncates it, so opacity 0.5 gives alpha 127.
                return Color.FromArgb((int)(255 * _opacity), _diffuseColor);
            }
            set {
                // Sets ambient and diffuse together, both opaque; an alpha of 128 is stored as
                // opacity 128/255.
                _ambientColor = _diffuseColor = Color.FromArgb(255, value);
                _opacity = value.A / 255.0;
            }
        }

        public Color AmbientColor {
            get { return _ambientColor; }
            set { _ambientColor = value; }
        }

        public Color DiffuseColor {
            get { return _diffuseColor; }
            set { _diffuseColor = value; }
        }

        public Color SpecularColor {
            get { return _specularColor; }
            set { _specularColor = value; }
        }

        public Color EmissionColor {
            get { return _emissionColor; }
            set { _emissionColor = value; }
        }

        public double Shininess {
            get { return _shininess; }
            set { _shininess = ClampShininess(value); }
        }
       
        public double Opacity {
            get { return _opacity; }
            set { _opacity = value; }
        }

        public override bool Equals(object obj) {
            return (obj is Material) && ((Material)obj == this);
        }

        /// <summary>
        /// Built from the diffuse colour and the opacity, which == also compares, so materials that
        /// compare equal hash alike.
        /// </summary>
        public override int GetHashCode() {
            return Color.GetHashCode();
        }

        /// <summary>
        /// Compares all six fields exactly; the two doubles are compared without any tolerance.
        /// </summary>
        public static bool operator ==(Material m1, Material m2) {
            return m1._ambientColor.Equals(m2._ambientColor) &&
                   m1._diffuseColor.Equals(m2._diffuseColor) &&
                   m1._specularColor.Equals(m2._specularColor) &&
                   m1._emissionColor.Equals(m2._emissionColor) &&
                   m1._shininess == m2._shininess &&
                   m1._opacity == m2._opacity;
        }

        public static bool operator !=(Material m1, Material m2) {
            return !(m1 == m2);
        }

        #region Predefined colors

        public static Material Default {
            // Returns a new value on each call: light grey for ambient and diffuse, grey specular,
            // maximum shininess and opacity 1.
            get { return new Material(Color.LightGray, Color.Gray);}
        }
        #endregion

        public static Material FromGLMaterial(gl.Material src) {
            // Starts from an all-zero Material and sets each property in turn. Shininess is
            // clamped by its setter, and opacity is taken from the source's diffuse alpha.
            return new Material {
                AmbientColor = src.Ambient.ToDrawingColor(),
                DiffuseColor = src.Diffuse.ToDrawingColor(),
                SpecularColor = src.Specular.ToDrawingColor(),
                EmissionColor = src.Emission.ToDrawingColor(),
                Shininess = src.Shininess,
                Opacity = src.Diffuse.A
            };
        }

        public gl.Material ToGLMaterial() {
            // The single opacity becomes the alpha of every output colour, including specular and
            // emission.
            var alpha = (float)Opacity;

            return new gl.Material {
                Ambient = new Color4f(AmbientColor.ToColor3f(), alpha),
                Diffuse = new Color4f(DiffuseColor.ToColor3f(), alpha),
                Specular = new Color4f(SpecularColor.ToColor3f(), alpha),
                Emission = new Color4f(EmissionColor.ToColor3f(), alpha),
                Shininess = (float)Math.Min(MaxShininess, Shininess)
            };
        }
    }
}
