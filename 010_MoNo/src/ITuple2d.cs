namespace MoNo {

  /// <summary>
  /// Adds no members beyond ITuple2&lt;double&gt;; it only fixes the component type.
  /// </summary>
  public interface ITuple2d : ITuple2<double> {
  }
}
