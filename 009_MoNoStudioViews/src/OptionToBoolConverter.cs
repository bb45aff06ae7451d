using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using MoNo.Wpf.Converters;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// True while the option holds a value. Checking gives Some of the default, read at that moment;
    /// unchecking gives None.
    /// </summary>
    [Serializable]
    public class OptionToBoolConverter<T> : ValueConverter<FSharpOption<T>, bool>
    {
        internal Func<T> getDefault;

        public OptionToBoolConverter(Func<T> getDefault)
        {
            this.getDefault = getDefault;
        }

        public override bool Convert(FSharpOption<T> src, object parameter, CultureInfo culture)
        {
            return src != null;
        }

        public override FSharpOption<T> ConvertBack(bool dst, object parameter, CultureInfo culture)
        {
            return dst ? FSharpOption<T>.Some(getDefault()) : null;
        }
    }
}
