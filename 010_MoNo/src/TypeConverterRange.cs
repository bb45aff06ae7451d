namespace MoNo {

  internal class TypeConverterRange : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      // Two tokens are read: lower then upper.
      return new Range(double.Parse(tokens[0]), double.Parse(tokens[1]));
    }
  }
}
