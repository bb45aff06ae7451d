namespace MoNo {

  /// <summary>
  /// Adds no members beyond ITuple2&lt;int&gt;; it only fixes the component type.
  /// </summary>
  public interface ITuple2i : ITuple2<int> {
  }
}
