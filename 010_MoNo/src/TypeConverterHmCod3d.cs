namespace MoNo {

  internal class TypeConverterHmCod3d : TypeConverterFromString {

    protected override object Parse(string[] tokens) {
      // Four tokens are read: x, y, z, then w.
      return new HmCod3d(double.Parse(tokens[0]), double.Parse(tokens[1]),
                         double.Parse(tokens[2]), double.Parse(tokens[3]));
    }
  }
}
