namespace Melmedex.Utilities.CommandLine {
  /// <summary>
  /// Callback invoked on the parsing thread.
  /// </summary>
  /// <param name="arg">current argument</param>
  /// <returns>how the option was used</returns>
  public delegate bool CustomNonOptionArgumentHandler(string arg);
}
