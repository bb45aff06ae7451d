namespace MoNo {

  /// <summary>
  /// Adds no members beyond ITuple2&lt;float&gt;; it only fixes the component type.
  /// </summary>
  public interface ITuple2f : ITuple2<float> {
  }
}
