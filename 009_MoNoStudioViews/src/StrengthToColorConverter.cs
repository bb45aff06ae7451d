using System;
using System.Globalization;
using System.Windows.Media;
using MoNo.Wpf.Converters;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// Turns LightingViewport's strengths into the grey colours its light and material take
    /// (LightingViewport.StrengthToColor). One-way.
    /// </summary>
    [Serializable]
    public class StrengthToColorConverter : ValueConverter<double, Color>
    {
        public override Color Convert(double src, object parameter, CultureInfo culture)
        {
            return LightingViewport.StrengthToColor(src);
        }

        public override double ConvertBack(Color dst, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
