namespace MoNo {

  /// <summary>
  /// Adds no members beyond ITuple3&lt;double&gt;; it only fixes the component type.
  /// </summary>
  public interface ITuple3d : ITuple3<double> {
  }
}
