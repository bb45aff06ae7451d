using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using MoNo.Wpf.Converters;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// Shows an option's value; None shows the default, read at each conversion. Any value written
    /// back becomes Some.
    /// </summary>
    [Serializable]
    public class OptionToValueConverter<T> : ValueConverter<FSharpOption<T>, T>
    {
        internal Func<T> getDefault;

        public OptionToValueConverter(Func<T> getDefault)
        {
            this.getDefault = getDefault;
        }

        public override T Convert(FSharpOption<T> src, object parameter, CultureInfo culture)
        {
            return src != null ? src.Value : getDefault();
        }

        public override FSharpOption<T> ConvertBack(T dst, object parameter, CultureInfo culture)
        {
            return FSharpOption<T>.Some(dst);
        }
    }
}
