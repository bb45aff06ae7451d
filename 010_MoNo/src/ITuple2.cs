namespace MoNo {

  /// <summary>
  /// The components are read-only here; Vector2i adds setters of its own.
  /// </summary>
  public interface ITuple2<T> {
    T X { get; }
    T Y { get; }
  }
}
