/*
 * Converts three string tokens into a Vector3i through Vector3i.Parse.
 */
namespace MoNo {

  internal class TypeConverterVector3i : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      return Vector3i.Parse(tokens[0], tokens[1], tokens[2]);
    }

  }

}
