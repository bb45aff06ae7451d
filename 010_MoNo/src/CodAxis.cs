namespace MoNo {

  /// <summary>
  /// Explicit values 0, 1 and 2 keep the order X, Y, Z when an axis is cast to int.
  /// </summary>
  public enum CodAxis {
    X = 0,
    Y = 1,
    Z = 2
  }
}
