/*
 * Holds a color as hue angle, saturation and brightness, converts it to and from Color3f with the
 * six-sector hue model, and maps a scalar to a fully saturated blue-to-red scale.
 */
using System;


namespace MoNo
{
	/// <summary>
	/// Hue/Saturation/Brightness カラーモデル
	/// </summary>
	[Serializable]
	public struct HSBColor
	{
		/// <summary>
		/// BlueHue also sets the top of the FromValue scale.
		/// </summary>
		public static readonly Angle RedHue = Angle.FromDegree(0);
		public static readonly Angle GreenHue = Angle.FromDegree(120);
		public static readonly Angle BlueHue = Angle.FromDegree(240);

		/// <summary>
		/// Zero brightness makes ToColor3f return (0,0,0) for any hue.
		/// </summary>
		readonly public static HSBColor Black = new HSBColor(RedHue, 0, 0);

		private Angle _hue;
		private Clamp _saturation;
		private Clamp _brightness;

		public HSBColor(Angle hue, double saturation, double brightness)
		{
			_hue = hue;
			_saturation = new Clamp(saturation);
			_brightness = new Clamp(brightness);
		}

		public HSBColor(Angle hue) : this(hue, 1, 1) { }
		public HSBColor(double hue, double saturation, double brightness) : this(Angle.FromDegree(hue), saturation, brightness) { }

		public Angle Hue { get { return _hue; } set { _hue = value; } }

		/// <summary>
		/// 彩度 [0,1]
		/// </summary>
		public double Saturation { get { return _saturation; } set { _saturation.Value = value; } }

		/// <summary>
		/// 明度 [0,1]
		/// </summary>
		public double Brightness { get { return _brightness; } set { _brightness.Value = value; } }

		public Color3f ToColor3f()
		{
			// Sector a and fraction b: hue 90 gives a = 1 and b = 0.5, and with saturation and
			// brightness 1, case 1 yields (0.5, 1, 0).
			var a = (int)(_hue.UnsignedDegree / 60) % 6;
			var b = (float)(_hue.UnsignedDegree / 60 - a);

			// p is the sector's lowest channel; q falls and t rises across the sector as b grows.
			var p = (float)(1 - _saturation);
			var q = (float)(1 - b * _saturation);
			var t = (float)(1 - (1 - b) * _saturation);

			var r = 0.0f;
			var g = 0.0f;
			var bb = 0.0f;
			switch(a)
			{
				case 0:
					r = 1;
					g = t;
					bb = p;
					break;

				case 1:
					r = q;
					g = 1;
					bb = p;
					break;

				case 2:
					r = p;
					g = 1;
					bb = t;
					break;

				case 3:
					r = p;
					g = q;
					bb = 1;
					break;

				case 4:
					r = t;
					g = p;
					bb = 1;
					break;

				case 5:
					r = 1;
					g = p;
					bb = q;
					break;
			}

			// Brightness scales all channels last, so it equals the largest result channel.
			var br = (float)_brightness;
			return new Color3f(br * r, br * g, br * bb);
		}

		public static HSBColor FromColor3f(Color3f src)
		{
			var max = Math.Max(src.R, Math.Max(src.G, src.B));
			var min = Math.Min(src.R, Math.Min(src.G, src.B));

			// Black (max 0) gets saturation 0 instead of a division by zero.
			var s = max > 0 ? (max - min) / max : 0;

			var h = RedHue;
			// Grays keep RedHue; a tie for the maximum picks R first, then G.
			if(max != min)
			{
				if(src.R == max)
				{
					h = Angle.FromDegree(60 * (src.G - src.B) / (max - min));
				}

				else if(src.G == max)
				{
					h = Angle.FromDegree(60 * (src.B - src.R) / (max - min) + 120);
				}

				else
				{
					h = Angle.FromDegree(60 * (src.R - src.G) / (max - min) + 240);
				}
			}

			return new HSBColor(h, s, max);
		}

		/// <summary>
		/// 値を色に変換します。
		/// </summary>
		/// <remarks>
		/// [赤, 緑, 青]の順で値が徐々に変わるカラースケールをつくります。
		/// </remarks>
		/// <param name="value"></param>
		/// <returns></returns>
		public static HSBColor FromValue(Clamp value)
		{
			// Value 0 gives 240 degrees (blue), 0.5 gives 120 (green), and 1 gives 0 (red).
			return new HSBColor(Angle.FromDegree(BlueHue.UnsignedDegree * (1 - value)));
		}

		/// <summary>
		/// 値を色に変換します。
		/// </summary>
		/// <remarks>
		/// [赤, 緑, 青]の順で値が徐々に変わるカラースケールをつくります。
		/// </remarks>
		/// <param name="value"></param>
		/// <param name="range"></param>
		/// <returns></returns>
		public static HSBColor FromValue(double value, Range range)
		{
			// The range converts the raw value to a parameter, which is cast to Clamp before the
			// hue is picked.
			return FromValue((Clamp)range.ValueToParam(value));
		}
	}
}
