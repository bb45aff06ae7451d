/*
 * Converts two string tokens into a Vector2d through Vector2d.Parse.
 */
namespace MoNo {

  internal class TypeConverterVector2d : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      return Vector2d.Parse(tokens[0], tokens[1]);
    }
  }
}
