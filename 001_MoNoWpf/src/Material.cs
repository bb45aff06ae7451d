/*
 * Holds surface lighting colours and shininess as dependency properties and converts them into an
 * OpenGL material value on demand. Node.Draw calls that conversion on every draw, so a change
 * takes effect on the next draw.
 */
namespace MoNo.Wpf
{
	using System.Windows;
	using System.Windows.Media;
	using GL = MoNo.OpenGL.MGL;

	public class Material : FreezableEx
	{
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			return new Material();
		}

		/// <summary>
		/// Ambient, diffuse and specular default to gray, emission to black and shininess to 10, so
		/// an unset material still reflects light but adds no light of its own.
		/// </summary>
		public static readonly DependencyProperty AmbientProperty =
			PropertyHelper<Material>.Register(o => o.Ambient, Colors.Gray);

		public Color Ambient {
			get { return (Color)GetValue(AmbientProperty); }
			set { SetValue(AmbientProperty, value); }
		}

		public static readonly DependencyProperty DiffuseProperty =
			PropertyHelper<Material>.Register(o => o.Diffuse, Colors.Gray);

		public Color Diffuse {
			get { return (Color)GetValue(DiffuseProperty); }
			set { SetValue(DiffuseProperty, value); }
		}

		public static readonly DependencyProperty SpecularProperty =
			PropertyHelper<Material>.Register(o => o.Specular, Colors.Gray);

		public Color Specular {
			get { return (Color)GetValue(SpecularProperty); }
			set { SetValue(SpecularProperty, value); }
		}

		public static readonly DependencyProperty EmissionProperty =
			PropertyHelper<Material>.Register(o => o.Emission, Colors.Black);

		public Color Emission {
			get { return (Color)GetValue(EmissionProperty); }
			set { SetValue(EmissionProperty, value); }
		}

		public static readonly DependencyProperty ShininessProperty =
			PropertyHelper<Material>.Register(o => o.Shininess, 10.0f);

		public float Shininess {
			get { return (float)GetValue(ShininessProperty); }
			set { SetValue(ShininessProperty, value); }
		}

		/// <summary>
		/// Builds a new value on each call from the current property values, converting each colour
		/// with ToColor4f; nothing is cached, so edits made between draws are picked up.
		/// </summary>
		public GL.Material ToGLMaterial()
		{
			return new GL.Material {
				Ambient = Ambient.ToColor4f(),
				Diffuse = Diffuse.ToColor4f(),
				Specular = Specular.ToColor4f(),
				Emission = Emission.ToColor4f(),
				Shininess = Shininess,
			};
		}
	}
}
