namespace MoNo {

  /// <summary>
  /// The interface exposes one position and no setter.
  /// </summary>
  public interface IPoint3d {
    Point3d Position { get; }
  }
}
