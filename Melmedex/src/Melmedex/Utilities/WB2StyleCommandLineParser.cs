using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities
{
   //This class defines a workbench style of command line parser.
   //Arguments that do not start with "-", or are just "-", are passed on to
   //IWB2StyleCommandLineOptionHandler.ProcessNonOptionArgument().
   //
   //Arguments starting with "--" are long options. An inline "=value" is taken as the option's
   //argument; otherwise the next command line argument is taken as its argument when
   //IWB2StyleCommandLineOptionHandler.OptionRequiresArgument says the option needs one.
   //
   //Single-dash arguments longer than two characters are first checked with
   //IWB2StyleCommandLineOptionHandler.IsLongSingleDashOption and then handled like long options.
   //Otherwise the first two characters are the option and the remainder is its argument.
   //
   //An option given an argument it does not accept is reported via
   //IWB2StyleCommandLineOptionHandler.DisallowedArgumentError, and an option whose required
   //argument is missing at the end of the command line via IWB2StyleCommandLineOptionHandler.MissingArgumentError.
   public class WB2StyleCommandLineParser
   {
      //the handler of options and arguments
      private IWB2StyleCommandLineOptionHandler _optionHandler;

      /// <summary>
      /// optionHandler is not checked for null; the first argument processed would then throw.
      /// </summary>
      public WB2StyleCommandLineParser(IWB2StyleCommandLineOptionHandler optionHandler)
      {
         _optionHandler = optionHandler;
      }

      public void ProcessArgs(IEnumerable<string> commandLineArguments)
      {
         ProcessArgs(commandLineArguments.ToArray());
      }

      public void ProcessArgs(params string[] commandLineArguments)
      {
         for (var index = 0; index < commandLineArguments.Length; index++)
         {
            // Trimming only decides what kind of argument this is. Non-option arguments are passed
            // on untrimmed, and a value taken from the following argument is not trimmed either.
            var commandLineArgument = commandLineArguments[index].Trim();
            if ((!commandLineArgument.StartsWith("-")) || (commandLineArgument == "-"))
            {
               //no - or it's just a - which means stdin which we could care less about
               //considered a non currently option argument
               _optionHandler.ProcessNonOptionArgument(commandLineArguments[index]);
            }
            else if (commandLineArgument.StartsWith("--")) //long option
            {
               processLongOption(commandLineArgument, commandLineArguments, ref index);
            }
            else //definitely a short option or single-dash long option
            {
               // A single-dash argument longer than two characters is treated as a long option
               // only when the handler says so. Option names are lower-cased and values are not.
               if ((commandLineArgument.Length > 2)) //could be a long option?
               {
                  if (commandLineArgument.Contains("=")) //definitely a long option
                  {
                     // Split at the first '='. If the handler does not know the name, the argument
                     // falls through to the short-option split below, so "-Dname=x" becomes "-d"
                     // with "name=x".
                     var longOption = commandLineArgument.Substring(0, commandLineArgument.IndexOf('=')).ToLowerInvariant();
                     if (_optionHandler.IsLongSingleDashOption(longOption))
                     {
                        processOptionWhichMustAcceptArgument(longOption, commandLineArgument.Substring(commandLineArgument.IndexOf('=') + 1));
                        continue;
                     }
                  }
                  else
                  {
                     var longOption = commandLineArgument.ToLowerInvariant();
                     if (_optionHandler.IsLongSingleDashOption(longOption))
                     {
                        processOptionTakingArgumentFromListIfNeeded(longOption, commandLineArguments, ref index);
                        continue;
                     }
                  }
               }
               if (commandLineArgument.Length > 2)
                  //take the fist two letters as an option only, and the remainder as the argument.
               {
                  // An attached value must be accepted by the option, so flags cannot be bundled:
                  // unless the handler claims "-ab", it reports "-a" as given the disallowed
                  // argument "b". Quotes are stripped only here, so -o"a b" gives a b.
                  var shortOption = commandLineArgument.Substring(0, 2).ToLowerInvariant();
                  var value = trimQuotes(commandLineArgument.Substring(2));
                  processOptionWhichMustAcceptArgument(shortOption, value);
               }
               else
               {
                  processOptionTakingArgumentFromListIfNeeded(commandLineArgument.ToLowerInvariant(), commandLineArguments, ref index);
               }
            }
         }
      }

      private void processLongOption(string commandLineArgument, string[] commandLineArguments, ref int argumentIndex)
      {
         if (commandLineArgument.Contains("=")) //inline argument
         {
            // "--out=a=b" yields option "--out" with value "a=b", and the value keeps its case and
            // any quotes.
            var longOption = commandLineArgument.Substring(0, commandLineArgument.IndexOf('=')).ToLowerInvariant();
            var value = commandLineArgument.Substring(commandLineArgument.IndexOf('=') + 1);
            processOptionWhichMustAcceptArgument(longOption, value);
         }
         else
         {
            processOptionTakingArgumentFromListIfNeeded(commandLineArgument.ToLowerInvariant(), 
            commandLineArguments, ref argumentIndex);
         }

      }

      private void processOptionWhichMustAcceptArgument(string option, string argument)
      {
         if (_optionHandler.OptionRequiresArgument(option))
         {
            _optionHandler.ProcessOptionAndArgument(option, argument);
         } else
         {
            _optionHandler.DisallowedArgumentError(option, argument);
         }
      }
      private void processOptionTakingArgumentFromListIfNeeded(string option, string[] args, ref int argumentIndex)
      {
         if (_optionHandler.OptionRequiresArgument(option))
         {
            // The next argument is taken verbatim, even if it starts with '-'. Advancing
            // argumentIndex through ref makes the caller's loop skip it.
            if (argumentIndex == args.Length - 1)
            {
               //oops no argument present at the end of the comman line
               _optionHandler.MissingArgumentError(option);
            }
            else
            {
               argumentIndex = argumentIndex + 1;
               var argument = args[argumentIndex];
               _optionHandler.ProcessOptionAndArgument(option, argument);
            }
         }
         else
         {
            _optionHandler.ProcessOption(option);
         }
      }

      private static string trimQuotes(string trailingValue)
      {
         // There must be at least one character between the quotes, so a value of just two quotes
         // is returned unchanged.
         if ((trailingValue.Length > 2) && trailingValue.StartsWith("\"") && trailingValue.EndsWith("\""))
         {
            trailingValue = trailingValue.Substring(1, trailingValue.Length - 2);
         }

         return trailingValue;
      }
   }
}
