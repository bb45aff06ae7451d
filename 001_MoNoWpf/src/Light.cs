/*
 * Freezable light description whose colours, position, spot settings and attenuation are
 * dependency properties. These properties take part in FreezableEx undo and change notification.
 * CopyTo transfers the settings onto a graphics-layer light.
 */
using System;
using System.Windows;
using WinCd = System.Drawing;
using WPFMedia = System.Windows.Media;
using MoNo.Graphics;

namespace MoNo.Wpf {
	public class Light : FreezableEx {
		public static readonly DependencyProperty IsEnabledProperty =
			PropertyHelper<Light>.Register<bool>(o => o.IsEnabled, true);
		
		public bool IsEnabled { 
			get { return (bool)GetValue(IsEnabledProperty); } 
			set { SetValue(IsEnabledProperty,value); }
		}
		
		public static readonly DependencyProperty IsWorldCoordinateProperty =
			PropertyHelper<Light>.Register<bool>(o => o.IsWorldCoordinate, false);
		
		public bool IsWorldCoordinate { 
			get { return (bool)GetValue(IsWorldCoordinateProperty); } 
			set { SetValue(IsWorldCoordinateProperty,value); }
		}
		
		public static readonly DependencyProperty PositionProperty =
			PropertyHelper<Light>.Register<HmCod3d>(o => o.Position, new HmCod3d(0,0,1,0));
		
		public HmCod3d Position { 
			get { return (HmCod3d)GetValue(PositionProperty); } 
			set { SetValue(PositionProperty,value); }
		}
		
		public static readonly DependencyProperty AmbientProperty =
			PropertyHelper<Light>.Register<WPFMedia.Color>(o => o.Ambient, System.Windows.Media.Colors.White);
		
		public WPFMedia.Color Ambient { 
			get { return (WPFMedia.Color)GetValue(AmbientProperty); } 
			set { SetValue(AmbientProperty,value); }
		}
		
		public static readonly DependencyProperty DiffuseProperty =
			PropertyHelper<Light>.Register<WPFMedia.Color>(o => o.Diffuse, System.Windows.Media.Colors.White);
		
		public WPFMedia.Color Diffuse { 
			get { return (WPFMedia.Color)GetValue(DiffuseProperty); } 
			set { SetValue(DiffuseProperty,value); }
		}
		
		public static readonly DependencyProperty SpecularProperty =
			PropertyHelper<Light>.Register<WPFMedia.Color>(o => o.Specular, System.Windows.Media.Colors.White);
		
		public WPFMedia.Color Specular { 
			get { return (WPFMedia.Color)GetValue(SpecularProperty); } 
			set { SetValue(SpecularProperty,value); }
		}
		
		public static readonly DependencyProperty AttenuationProperty =
			PropertyHelper<Light>.Register<float[]>(o => o.Attenuation, new float[] { 1f, 0f , 0f});
		
		public float[] Attenuation { 
			get { return (float[])GetValue(AttenuationProperty); } 
			set { SetValue(AttenuationProperty,value); }
		}
		
		public static readonly DependencyProperty SpotDirectionProperty =
			PropertyHelper<Light>.Register<Direction3d>(o => o.SpotDirection, default(Direction3d));
		
		public Direction3d SpotDirection { 
			get { return (Direction3d)GetValue(SpotDirectionProperty); } 
			set { SetValue(SpotDirectionProperty,value); }
		}
		
		public static readonly DependencyProperty SpotExponentProperty =
			PropertyHelper<Light>.Register<float>(o => o.SpotExponent, 0f);
		
		public float SpotExponent { 
			get { return (float)GetValue(SpotExponentProperty); } 
			set { SetValue(SpotExponentProperty,value); }
		}
		
		public static readonly DependencyProperty SpotCutoffProperty =
			PropertyHelper<Light>.Register<float>(o => o.SpotCutoff, 180f);
		
		public float SpotCutoff {
			get { return (float)GetValue(SpotCutoffProperty); }
			set { SetValue(SpotCutoffProperty,value); }
		}
		
		/// <summary>
		/// Freezable cloning needs a fresh instance of this exact type.
		/// </summary>
		protected override Freezable CreateInstanceCore ()
		{
			return new Light();
		}
		
		/// <summary>
		/// Each colour is converted channel by channel, alpha included. For example, an opaque
		/// white WPF colour becomes the System.Drawing colour (255,255,255,255).
		/// </summary>
		internal void CopyTo (MoNo.Graphics.Light dst) {
			dst.AmbientColor = ToDrawingColor(Ambient);
			dst.DiffuseColor = ToDrawingColor(Diffuse);
			dst.SpecularColor = ToDrawingColor(Specular);
			dst.Position = Position;
			dst.Enabled = IsEnabled;
			dst.IsWorldCoordinate = IsWorldCoordinate;
			dst.SpotDirection = SpotDirection;
			dst.SpotCutoff = SpotCutoff;
			dst.SpotExponent = SpotExponent;
			
			// Copies the elements into the destination's existing array, so that array must hold
			// at least as many elements as Attenuation or Array.Copy throws.
			Array.Copy(Attenuation, dst.Attenuation, Attenuation.Length);
		}
		
		/// <summary>
		/// Reverse of ToDrawingColor, with the same channel-for-channel mapping.
		/// </summary>
		static WPFMedia.Color FromDrawingColor(WinCd.Color src) {
			return WPFMedia.Color.FromArgb(src.A, src.R, src.G, src.B);
		}
		
		static WinCd.Color ToDrawingColor(WPFMedia.Color src) {
			return WinCd.Color.FromArgb(src.A, src.R, src.G, src.B);
		}
	}
}
