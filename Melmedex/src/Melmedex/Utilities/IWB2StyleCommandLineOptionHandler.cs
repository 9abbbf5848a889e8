namespace Melmedex.Utilities
{
   /// <summary>
   /// Receives the options and arguments that <see cref="WB2StyleCommandLineParser"/> finds.
   /// Option names come lower-cased, with their dashes.
   /// </summary>
   public interface IWB2StyleCommandLineOptionHandler
   {
      void ProcessNonOptionArgument(string argument);
      bool IsLongSingleDashOption(string option);
      bool OptionRequiresArgument(string option);
      void ProcessOption(string option);
      void ProcessOptionAndArgument(string option, string argument);
      void DisallowedArgumentError(string option, string argument);
      void MissingArgumentError(string option);
   }
}
