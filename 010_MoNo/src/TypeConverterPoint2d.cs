/*
 * Converts two string tokens into a Point2d through Point2d.Parse.
 */
namespace MoNo {

  internal class TypeConverterPoint2d : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      return Point2d.Parse(tokens[0], tokens[1]);
    }
  }
}
