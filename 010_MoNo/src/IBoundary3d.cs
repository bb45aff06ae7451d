namespace MoNo {

  /// <summary>
  /// Implementers must supply both a box and a sphere. Neither can be set through this interface.
  /// </summary>
  public interface IBoundary3d {
    Box3d BoundingBox { get; }
    Sphere3d BoundingSphere { get; }
  }
}
