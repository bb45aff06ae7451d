namespace MoNo {

  /// <summary>
  /// Adds no members beyond ITuple3&lt;float&gt;; it only fixes the component type.
  /// </summary>
  public interface ITuple3f : ITuple3<float> {
  }
}
