/*
 * Converts three string tokens into a Point3f through Point3f.Parse.
 */
namespace MoNo {

  internal class TypeConverterPoint3f : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      return Point3f.Parse(tokens[0], tokens[1], tokens[2]);
    }

  }

}
