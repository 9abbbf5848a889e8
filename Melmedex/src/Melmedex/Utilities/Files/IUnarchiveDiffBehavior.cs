namespace Melmedex.Utilities.Files {
  /// <summary>
  /// Class defining behavior when unarchiving differences.
  /// </summary>
  public interface IUnarchiveDiffBehavior {
    /// <summary>
    /// This method defines the behavior when we try to delete a file
    /// in the destination folder but do not have permissions or otherwise
    /// fail.
    /// </summary>
    /// <param name="e">The type of error we failed to delete a directory for</param>
    /// <param name="directory">The directory that failed deletion</param>
    /// <param name="changeLog">Path to the changes log</param>
    void OnFail(System.Exception e, string directory, string changeLog);

    /// <summary>
    /// Called for each file removed from the destination while unarchiving differences; receives
    /// the full path of that file.
    /// </summary>
    void OnFileDelete(string fullPathToFile);
  }
}
