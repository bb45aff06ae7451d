/*
 * WPF value converter that inverts a bool in both directions, so a binding shows the opposite of a
 * flag.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MoNo.Wpf.Converters
{
    /// <summary>
    /// Negates a flag both ways.
    /// </summary>
    [Serializable]
    [ValueConversion(typeof(bool), typeof(bool))]
    public class BooleanNotConverter : ValueConverter<bool, bool>
    {
        public override bool Convert(bool src, object parameter, CultureInfo culture)
        {
            // ConvertBack inverts again, so a two-way binding round-trips: true shows as false and
            // writes back true.
            return !src;
        }

        public override bool ConvertBack(bool dst, object parameter, CultureInfo culture)
        {
            return !dst;
        }
    }
}
