namespace Melmedex.Utilities.CommandLine {
  /// <summary>
  /// Callback invoked on the parsing thread.
  /// </summary>
  /// <param name="argNoHyphens">switch suffix such that as -size=56 => "size=56", and -size 56 => "size" - no equal sign</param>
  /// <param name="args">arguments passed in</param>
  /// <param name="argNum">argumnet number requested by caller</param>
  /// <returns>how the option was used</returns>
  public delegate bool CustomArgumentHandler(string argNoHyphens, string[] args, ref int argNum);
}
