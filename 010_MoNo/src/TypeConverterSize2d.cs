/*
 * Converts two string tokens into a Size2d through Size2d.Parse.
 */
namespace MoNo {

  internal class TypeConverterSize2d : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      return Size2d.Parse(tokens[0], tokens[1]);
    }
  }
}
