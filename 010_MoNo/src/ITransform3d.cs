namespace MoNo {

  /// <summary>
  /// The Apply overloads each map one kind of value. ToMatrix gives the same transform as an
  /// HmMatrix3d.
  /// </summary>
  public interface ITransform3d {
    HmMatrix3d ToMatrix();
    HmCod3d Apply(HmCod3d c);
    Point3d Apply(Point3d p);
    Vector3d Apply(Vector3d v);
  }
}
