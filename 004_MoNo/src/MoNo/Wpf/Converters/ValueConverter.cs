using System;
using System.Globalization;
using System.Windows.Data;

namespace MoNo.Wpf.Converters
{
    /// <summary>
    /// A value converter with typed sides: WPF's object values are cast to TSrc and TDst and handed
    /// to Convert and ConvertBack.
    /// </summary>
    [Serializable]
    public abstract class ValueConverter<TSrc, TDst> : IValueConverter
    {
        public abstract TDst Convert(TSrc src, object parameter, CultureInfo culture);

        public abstract TSrc ConvertBack(TDst dst, object parameter, CultureInfo culture);

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert((TSrc)value, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack((TDst)value, parameter, culture);
        }
    }
}
