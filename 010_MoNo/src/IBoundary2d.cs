namespace MoNo {

  /// <summary>
  /// Callers can only read the rectangle; the interface gives no way to set it.
  /// </summary>
  public interface IBoundary2d {
    Box2d BoundingRect { get; }
  }
}
