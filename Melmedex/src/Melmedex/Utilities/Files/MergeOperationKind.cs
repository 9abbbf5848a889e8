namespace Melmedex.Utilities.Files
{
  /// <summary>
  /// Enumeration describing the possible operations that can be performed on two directory structures when merging.
  /// </summary>
  public enum MergeOperationKind
  {
    /// <summary>
    /// The file is added to the merged result.
    /// </summary>
    Add,

    /// <summary>
    /// The file is removed from the merged result.
    /// </summary>
    Delete
  }
}
