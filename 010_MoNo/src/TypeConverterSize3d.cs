/*
 * Converts three string tokens into a Size3d through Size3d.Parse.
 */
namespace MoNo {

  internal class TypeConverterSize3d : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      return Size3d.Parse(tokens[0], tokens[1], tokens[2]);
    }

  }

}
