/*
 * Converts three string tokens into a Size3f through Size3f.Parse.
 */
namespace MoNo {

  internal class TypeConverterSize3f : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      return Size3f.Parse(tokens[0], tokens[1], tokens[2]);
    }

  }

}
