namespace MoNo {

  /// <summary>
  /// Adds no members beyond ITuple3&lt;int&gt;; it only fixes the component type.
  /// </summary>
  public interface ITuple3i : ITuple3<int> {
  }
}
