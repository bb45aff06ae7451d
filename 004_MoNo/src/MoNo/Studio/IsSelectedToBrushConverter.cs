using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace MoNo.Studio
{
    /// <summary>
    /// A selected item is drawn with the system highlight brush, any other on a transparent one.
    /// </summary>
    [Serializable]
    [ValueConversion(typeof(bool), typeof(Brush))]
    public class IsSelectedToBrushConverter : MoNo.Wpf.Converters.ValueConverter<bool, Brush>
    {
        public override Brush Convert(bool src, object parameter, CultureInfo culture)
        {
            return src ? SystemColors.HighlightBrush : Brushes.Transparent;
        }

        public override bool ConvertBack(Brush dst, object parameter, CultureInfo culture)
        {
            return dst == SystemColors.HighlightBrush;
        }
    }
}
