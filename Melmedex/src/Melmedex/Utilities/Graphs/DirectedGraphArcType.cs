namespace Melmedex.Utilities.Graphs
{
  /// <summary>
  /// This is intended to be used as an example but could be a suitable
  /// description of dependency types.
  /// </summary>
  public enum DirectedGraphArcType
  {
    /// <summary>
    /// tree hierarchy making up a forest
    /// </summary>
    Hierarchy,

    /// <summary>
    /// "data" dependency, e.g., related instances of different classes
    /// </summary>
    PropertyLink,

    /// <summary>
    /// directive of ordering dependency, e.g. "initialize that before this"
    /// </summary>
    ExplicitDependency
  }
}
