/*
 * Converts three string tokens into a Point3i through Point3i.Parse.
 */
namespace MoNo {

  internal class TypeConverterPoint3i : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      return Point3i.Parse(tokens[0], tokens[1], tokens[2]);
    }

  }

}
