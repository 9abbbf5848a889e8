using Melmedex.Utilities.CommandLine;

namespace Melmedex.Utilities.CommandLine {
  /// <summary>
  /// Common interface for all command line option handlers.
  /// </summary>
  /// <typeparam name="TOptionContainer">custom command line option container acting as the model</typeparam>
  interface IOptionHandler<TOptionContainer> {
    /// <summary>
    /// Set the value inside the destination parameter based on the arguments.
    /// </summary>
    /// <param name="args">command line arament list</param>
    /// <param name="argNum">number of consumed arguments from the command line</param>
    /// <param name="dest">options grouped into a single object</param>
    /// <remarks>Key method of any custom handler derived from OptionHandlerBase</remarks>
    void Process(string[] args, ref int argNum, TOptionContainer dest);

    /// <summary>
    /// Name of the option.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Help message for this option.
    /// </summary>
    string HelpText { get; }
  }
}
