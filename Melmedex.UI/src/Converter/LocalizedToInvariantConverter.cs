using System.Text.RegularExpressions;

namespace Melmedex.UI.Converter
{
    /// <summary>
    /// This class converts an input expression to a supported expression
    /// i.e., it replaces decimal separator when needed
    /// </summary>
    internal class LocalizedToInvariantConverter : ConverterBase
    {
        /// <summary>
        /// The decimal separator that we need to find
        /// </summary>
        private const string LocalizedDecimalSeparatorToLookFor = ",";

        /// <summary>
        /// The decimal separator that we need to replace with
        /// </summary>
        private const string InvariantDecimalSeparatorToReplaceWith = ".";

        /// <summary>
        /// The function arguments separator that we need to find
        /// </summary>
        private const string LocalizedFunctionArgumentSeparatorToLookFor = ";";

        /// <summary>
        /// The function arguments separator that we need to replace with
        /// </summary>
        private const string InvariantFunctionArgumentSeparatorToReplaceWith = ",";

        /// <summary>
        /// Regular expression to find all localized float numbers without prefixes e.g., ",5"
        /// </summary>
        private static readonly Regex RegexReplaceLocalizedNonPrefixedDecimals = new Regex(@"(?<![a-zA-Z_])[0-9]*,[0-9]+", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Regular expression to find all localized numbers with integer part only e.g., "5," (with no prefix)
        /// </summary>
        private static readonly Regex RegexReplaceLocalizedIntegerPartOnly = new Regex(@"(?<![a-zA-Z_])[0-9]+,(?![0-9])", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Regular expression to find all localized decimal separator occurrences
        /// </summary>
        private static readonly Regex RegexFindLocalizedDecimalSeparatorToReplace = new Regex(@",", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Regular expression to find things like ")." or "].", which happen in things like "V(vout).dot_me(...)"
        /// This is similar to the regular expression that's used in the pyexpr
        /// </summary>
        private static readonly Regex RegexAccessorFunction = new Regex(@"[a-zA-Z_\)\]][a-zA-Z_0-9\)\]]*\.", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Default ctor.
        /// </summary>
        /// <param name="localizedToInvariantErrantCommaReplacementCharacter">The comma replacement character.</param>
        /// <param name="localizedToInvariantErrantDotReplacementCharacter">The dot replacement character.</param>
        /// <param name="invariantToLocalizedErrantSemicolonReplacementCharacter">The semicolon replacement character.</param>
        public LocalizedToInvariantConverter(string localizedToInvariantErrantCommaReplacementCharacter, string localizedToInvariantErrantDotReplacementCharacter, string invariantToLocalizedErrantSemicolonReplacementCharacter)
            : base(localizedToInvariantErrantCommaReplacementCharacter, localizedToInvariantErrantDotReplacementCharacter, invariantToLocalizedErrantSemicolonReplacementCharacter)
        {
        }

        /// <summary>
        /// Change erroneous periods to dot replacement character, then change periods to commas, and then change back.
        /// Eg. change V(12).pwr to V(12)[replacement].pwr to V(12),pwr to V(12)[replacement],pwr to V(12)[replacement]pwr to V(12).pwr
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>
        /// Some expression
        /// </returns>
        private string ReplaceErroneousPeriods(string expression)
        {
            // Works on a copy so the caller's string is never changed; every later step rebuilds
            // tempExpression.
            string tempExpression = expression;

            // The matches are taken from the unmodified text, so each Index still points into the
            // original string.
            var matches = RegexAccessorFunction.Matches(tempExpression);
            // Removing every accessor prefix leaves only the dots that belong to numbers, which
            // the next line swaps for the errant dot replacement character.
            tempExpression = RegexAccessorFunction.Replace(tempExpression, string.Empty);
            tempExpression = tempExpression.Replace(InvariantDecimalSeparatorToReplaceWith, LocalizedToInvariantErrantDotReplacementCharacter);

            foreach (var match in matches)
            {
                // Matches come in ascending index order, and each insert restores exactly the text
                // removed before that index. Inserting in this order lands each prefix at its
                // original position. For "V(12).pwr", "V(12)." at 0 is removed and later
                // reinserted at 0.
                tempExpression = tempExpression.Insert(((Match)match).Index, ((Match)match).Value);
            }

            return tempExpression;
        }

        /// <summary>
        /// Gets the value of the decimal separator to look for.
        /// </summary>
        protected override string DecimalSeparatorToLookFor => LocalizedDecimalSeparatorToLookFor;

        /// <summary>
        /// Gets the value of the decimal separator to replace with.
        /// </summary>
        protected override string DecimalSeparatorToReplaceWith => InvariantDecimalSeparatorToReplaceWith;

        /// <summary>
        /// Gets the value of the function argument separator to look for.
        /// </summary>
        protected override string FunctionArgumentSeparatorToLookFor => LocalizedFunctionArgumentSeparatorToLookFor;

        /// <summary>
        /// Gets the value of the function argument separator to replace with.
        /// </summary>
        protected override string FunctionArgumentSeparatorReplaceWith => InvariantFunctionArgumentSeparatorToReplaceWith;

        /// <summary>
        /// Gets the regular expression to match non-prefixed decimals
        /// </summary>
        protected override Regex RegexToReplaceNonPrefixedDecimals => RegexReplaceLocalizedNonPrefixedDecimals;

        /// <summary>
        /// Gets the regular expression to match numbers with integer part only (without decimals)
        /// </summary>
        protected override Regex RegexToReplaceIntegerPartOnly => RegexReplaceLocalizedIntegerPartOnly;

        /// <summary>
        /// Gets the regular expression to match decimal separators
        /// </summary>
        protected override Regex RegexToFindDecimalSeparatorToReplace => RegexFindLocalizedDecimalSeparatorToReplace;

        /// <summary>
        /// Checks if the input decimal separator is localized (i.e., needs to be converted)
        /// </summary>
        /// <param name="decimalSeparator">The decimal separator to check</param>
        /// <returns>True if it needs to convert</returns>
        protected override bool NeedToConvert(string decimalSeparator)
        {
            // Any separator other than "." counts as localized, so a culture using "," (or any
            // other mark) triggers conversion.
            return decimalSeparator != InvariantDecimalSeparatorToReplaceWith;
        }

        /// <summary>
        /// Replaces everything that needs changing in an expression.
        /// Subclasses that override this function to handle other operators will probably also need to override ReplaceErroneousPeriods.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>
        /// some expression
        /// </returns>
        protected override string ReplaceOperators(string expression)
        {
            // Accessor dots must be protected first, because the decimal step below turns commas
            // into dots and would otherwise mix them up with the member-access dots.
            string tempExpression = ReplaceErroneousPeriods(expression);

            // After this, numeric commas such as "0,5" or ",5" have become dots, and only
            // non-numeric commas remain.
            tempExpression = ReplaceDecimalSeparator(tempExpression);
            // Leftover commas are not decimal separators, so they are parked as the errant comma
            // character. This keeps them apart from the argument commas produced on the next line.
            tempExpression = tempExpression.Replace(LocalizedDecimalSeparatorToLookFor, LocalizedToInvariantErrantCommaReplacementCharacter);
            // Semicolons become commas only after the original commas are parked, so the two kinds
            // stay distinguishable.
            tempExpression = ReplaceFunctionArgumentSeparator(tempExpression);
            // Characters parked as the errant semicolon replacement are turned back into literal
            // semicolons.
            tempExpression = tempExpression.Replace(InvariantToLocalizedErrantSemicolonReplacementCharacter, LocalizedFunctionArgumentSeparatorToLookFor);

            return tempExpression;
        }
    }
}
