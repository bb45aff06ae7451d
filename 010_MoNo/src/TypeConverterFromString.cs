using System;
using System.ComponentModel;
using System.Globalization;

namespace MoNo {

  /// <summary>
  /// Reads back the text that ToString gives, e.g. "(x, y, z)" or "[lower, upper)": brackets,
  /// commas and semicolons separate the tokens that Parse receives.
  /// </summary>
  internal abstract class TypeConverterFromString : TypeConverter {

    private static readonly char[] separators = { '(', ')', '[', ']', ',', ';' };

    protected abstract object Parse(string[] tokens);

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      var text = value as string;
      if (text == null) {
        return base.ConvertFrom(context, culture, value);
      }
      var tokens = text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
      for (int i = 0; i < tokens.Length; i++) {
        tokens[i] = tokens[i].Trim();
      }
      return Parse(Array.FindAll(tokens, t => t.Length > 0));
    }
  }
}
