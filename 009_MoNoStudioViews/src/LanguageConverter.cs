/*
 * Turns string keys into text from ResourceManagers.GetString, both through a binding converter
 * and through a XAML markup extension. The converter passes non-string values through unchanged
 * and works one way only, since ConvertBack throws. The extension looks its key up once, when XAML
 * asks for the value.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MoNo.Studio.Views
{
    public class LanguageConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance, so XAML can refer to one converter statically instead of creating its
        /// own.
        /// </summary>
        public static LanguageConverter LC = new LanguageConverter();
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is string ? ResourceManagers.GetString(value as string) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [MarkupExtensionReturnType(typeof(string))]
    public class LKeyExtension : MarkupExtension
    {
        private string key;
        public LKeyExtension(string key)
        {
            this.key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider is null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            return ResourceManagers.GetString(this.key);
        }
    }
}
