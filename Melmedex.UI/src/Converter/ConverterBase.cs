/*
 * Rewrites a script expression from one decimal-separator convention to another, leaving quoted
 * strings and everything from the first '#' untouched. When no separator is given, Convert reads
 * it from the options. It then validates the separator, asks the subclass whether conversion is
 * needed, and removes quoted strings. The code part goes to the subclass's ReplaceOperators, after
 * which the comment tail is appended and the quoted strings are reinserted. Subclasses supply the
 * separators and regexes, and call ReplaceFunctionArgumentSeparator and ReplaceDecimalSeparator
 * from ReplaceOperators.
 */
namespace Melmedex.UI.Converter
{
    using System.Text;
    using System.Text.RegularExpressions;
    using Melmedex.Core;
    using Melmedex.Core.Commands;
    using Melmedex.Core.DataSpecs;

    internal abstract class ConverterBase
    {
        internal const string InvariantDecimalSeparator = ".";
        internal const string LocalizedDecimalSeparator = ",";
        /// <summary>
        /// Placeholder strings set once in the constructor; subclass ReplaceOperators code swaps
        /// them with real separator characters around its own replacements.
        /// </summary>
        protected readonly string LocalizedToInvariantErrantCommaReplacementCharacter;
        protected readonly string LocalizedToInvariantErrantDotReplacementCharacter;
        protected readonly string InvariantToLocalizedErrantSemicolonReplacementCharacter;

        protected abstract string DecimalSeparatorToLookFor { get; }
        protected abstract string DecimalSeparatorToReplaceWith { get; }
        protected abstract string FunctionArgumentSeparatorToLookFor { get; }
        protected abstract string FunctionArgumentSeparatorReplaceWith { get; }
        protected abstract Regex RegexToReplaceNonPrefixedDecimals { get; }
        protected abstract Regex RegexToReplaceIntegerPartOnly { get; }
        protected abstract Regex RegexToFindDecimalSeparatorToReplace { get; }
        /// <summary>
        /// Returning false makes Convert hand back the input unchanged, before the separator is
        /// checked any further.
        /// </summary>
        protected abstract bool NeedToConvert(string decimalSeparator);
        protected abstract string ReplaceOperators(string expression);


        internal ConverterBase(
            string localizedToInvariantErrantCommaReplacementCharacter, 
            string localizedToInvariantErrantDotReplacementCharacter, 
            string invariantToLocalizedErrantSemicolonReplacementCharacter)
        {
            this.LocalizedToInvariantErrantCommaReplacementCharacter = localizedToInvariantErrantCommaReplacementCharacter;
            this.LocalizedToInvariantErrantDotReplacementCharacter = localizedToInvariantErrantDotReplacementCharacter;
            this.InvariantToLocalizedErrantSemicolonReplacementCharacter = invariantToLocalizedErrantSemicolonReplacementCharacter;
        }

        internal string Convert(string expression)
        {
            string decimalSeparator = OptionsHelper.GetDecimalSeparator();
            return Convert(expression, decimalSeparator);               
        }

        internal string Convert(string expression, string decimalSeparator)
        {
            // Exactly one character is required, so an empty separator throws here too.
            if (decimalSeparator.Length != 1)
            {
                throw new UserReadableFailureException(Melmedex.Core.Locale.Message.Format("Decimal separator cannot be more than 1 charactor long. DecimalSeparator is {0} and the length is {1}. ", decimalSeparator, decimalSeparator.Length));                
            }

            // If no conversion is needed, the input comes back as is. Otherwise only ',' goes on,
            // and any other separator throws below.
            if (!this.NeedToConvert(decimalSeparator))
            {
                return expression;
            }            

            //// For now, we only consider the comma as the decimal separator which is used to replace the period of localized input
            if (decimalSeparator != ",")
            {
                throw new UserReadableFailureException(Melmedex.Core.Locale.Message.Format("The current decimal seperator {0} is not supported.", decimalSeparator));
            }

            // pull out quoted strings, which cannot contain mathematical expressions.
            string result = expression;
            // Matches are taken before removal, so their indexes refer to the original string and
            // are used again for reinsertion at the end.
            MatchCollection quotedStrings = ScriptSyntaxHelper.QuotedStringPattern.Matches(result);
            result = ScriptSyntaxHelper.QuotedStringPattern.Replace(result, System.String.Empty);

            string trailingUnitsAndComments = string.Empty;
            string trimmedExpression;
            // Searched after quotes are removed, so a '#' inside a quoted string does not start
            // the tail; only the first '#' counts, and the rest is appended unchanged.
            int commentStartIndex = result.IndexOf('#');

            if (commentStartIndex != -1)
            {
                trimmedExpression = result.Substring(0, commentStartIndex);
                trailingUnitsAndComments = result.Substring(commentStartIndex, result.Length - commentStartIndex);
            }
            else
            {
                trimmedExpression = result;
            }

            // do swapping and ordering.

            int length = trimmedExpression.Length;
            // Only the code part goes through the subclass swaps, so comment text keeps its commas
            // and periods.
            trimmedExpression = this.ReplaceOperators(trimmedExpression);
            // The length is only an initial capacity; the builder grows if the text gets longer.
            StringBuilder resultBuilder = new StringBuilder(trimmedExpression, length);
            resultBuilder.Append(trailingUnitsAndComments);

            // reinsert the quoted strings.
            foreach (Match q in quotedStrings)
            {
                // Inserting in ascending match order puts each string back at its original offset,
                // since every earlier insertion restores the text before it. This requires
                // ReplaceOperators to keep the code part's length.
                resultBuilder.Insert(q.Index, q.Value);
            }

            return resultBuilder.ToString();
        }

        protected string ReplaceFunctionArgumentSeparator(string expression)
        {
            // Plain substring replace, so every occurrence in the text is swapped, not only those
            // inside function calls.
            return expression.Replace(FunctionArgumentSeparatorToLookFor, FunctionArgumentSeparatorReplaceWith);
        }

        protected string ReplaceDecimalSeparator(string expression)
        {
            // Both match sets come from the same unchanged text, and their indexes stay valid
            // across the two passes because each swap keeps the length, as one-character
            // separators do. Example with the invariant-to-localized subclass: in '1.5+2.' the
            // first set holds '1.5' at 0 and the second '2.' at 4, giving '1,5+2,'.
            MatchCollection matches1 = this.RegexToReplaceNonPrefixedDecimals.Matches(expression);
            MatchCollection matches2 = this.RegexToReplaceIntegerPartOnly.Matches(expression);

            expression = ReplaceDecimals(expression, DecimalSeparatorToLookFor, DecimalSeparatorToReplaceWith, matches1, this.RegexToFindDecimalSeparatorToReplace);
            expression = ReplaceDecimals(expression, DecimalSeparatorToLookFor, DecimalSeparatorToReplaceWith, matches2, this.RegexToFindDecimalSeparatorToReplace);

            return expression;
        }

        protected static string ReplaceDecimals(string expression, string decimalSeparatorToLookFor, string decimalSeparatorToReplaceWith, MatchCollection m, Regex decimalFinder)
        {
            StringBuilder sb = new StringBuilder(expression, expression.Length);
            foreach (Match item in m)
            {
                // Within one match, every separator found by decimalFinder is replaced, and the
                // rewritten text is spliced back at the match's original index.
                string matchedString = decimalFinder.Replace(item.Value, decimalSeparatorToReplaceWith);
                sb.Remove(item.Index, item.Length);
                sb.Insert(item.Index, matchedString);
            }

            return sb.ToString();
        }
    }
}
