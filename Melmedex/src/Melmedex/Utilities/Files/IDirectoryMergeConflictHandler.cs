namespace Melmedex.Utilities.Files {
  /// <summary>
  /// Interface for controlling behavior when two directories that need to be merged have conflicting files.
  /// </summary>
  public interface IDirectoryMergeConflictHandler {
    /// <summary>
    /// Method that is called after two files in the underlying directory structure conflict.
    /// </summary>
    /// <param name="commonSourcePath"> common part of the conflict source path</param>
    /// <param name="operations">array of conflicting operations</param>
    /// <returns>the end result merge operation based on received arguments, which is either a file add or a file delete.</returns>
    MergeOperation HandleConflict(string commonSourcePath, MergeOperation[] operations);
  }
}
