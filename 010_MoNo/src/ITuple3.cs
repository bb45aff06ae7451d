namespace MoNo {

  /// <summary>
  /// The components are read-only here; the Vector3 structs add setters of their own.
  /// </summary>
  public interface ITuple3<T> {
    T X { get; }
    T Y { get; }
    T Z { get; }
  }
}
