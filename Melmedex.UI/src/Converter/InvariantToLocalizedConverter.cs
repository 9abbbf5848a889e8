/*
 * Converts expressions that use '.' decimals and ',' argument separators into ',' decimals and ';'
 * argument separators. It does this by supplying those separators and two number regexes to
 * ConverterBase and ordering the swaps in ReplaceOperators.
 */
namespace Melmedex.UI.Converter
{
    using System.Text.RegularExpressions;

    internal class InvariantToLocalizedConverter : ConverterBase
    {
        private const string InvariantDecimalSeparatorToLookFor = InvariantDecimalSeparator;
        private const string LocalizedDecimalSeparatorToReplaceWith = LocalizedDecimalSeparator;
        private const string InvariantFunctionArgumentSeparatorToLookFor = ",";
        private const string LocalizedFunctionArgumentSeparatorToReplaceWith = ";";

        /// <summary>
        /// Matches optional integer digits, a period and at least one fractional digit, as in '1.5'
        /// or '.5'. The lookbehind rejects a start right after a letter or underscore, so 'Obj.5'
        /// is left alone.
        /// </summary>
        private static readonly Regex RegexReplaceInvariantNonPrefixedDecimals
            = new Regex(@"(?<![a-zA-Z_])[0-9]*\.[0-9]+", RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// Matches digits followed by a period with no digit after it, such as '2.' in '2.+1',
        /// which the pattern above cannot match.
        /// </summary>
        private static readonly Regex RegexReplaceInvariantIntegerPartOnly
            = new Regex(@"(?<![a-zA-Z_])[0-9]+\.(?![0-9])", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex RegexFindInvariantDecimalSeparatorToReplace
            = new Regex(Regex.Escape(InvariantDecimalSeparator), RegexOptions.Compiled | RegexOptions.Singleline);

        public InvariantToLocalizedConverter(
            string localizedToInvariantErrantCommaReplacementCharacter,
            string localizedToInvariantErrantDotReplacementCharacter,
            string invariantToLocalizedErrantSemicolonReplacementCharacter)
            : base(
            localizedToInvariantErrantCommaReplacementCharacter,
            localizedToInvariantErrantDotReplacementCharacter,
            invariantToLocalizedErrantSemicolonReplacementCharacter)
        {
        }

        protected override string DecimalSeparatorToLookFor
        {
            get { return InvariantDecimalSeparatorToLookFor; }
        }

        protected override string DecimalSeparatorToReplaceWith
        {
            get { return LocalizedDecimalSeparatorToReplaceWith; }
        }

        protected override string FunctionArgumentSeparatorToLookFor
        {
            get { return InvariantFunctionArgumentSeparatorToLookFor; }
        }

        protected override string FunctionArgumentSeparatorReplaceWith
        {
            get { return LocalizedFunctionArgumentSeparatorToReplaceWith; }
        }

        protected override Regex RegexToReplaceNonPrefixedDecimals
        {
            get { return RegexReplaceInvariantNonPrefixedDecimals; }
        }

        protected override Regex RegexToReplaceIntegerPartOnly
        {
            get { return RegexReplaceInvariantIntegerPartOnly; }
        }

        protected override Regex RegexToFindDecimalSeparatorToReplace
        {
            get { return RegexFindInvariantDecimalSeparatorToReplace; }
        }

        /// <summary>
        /// True for any separator other than '.', so with '.' ConverterBase returns the input
        /// unchanged.
        /// </summary>
        protected override bool NeedToConvert(string decimalSeparator)
        {
            return decimalSeparator != InvariantDecimalSeparator;
        }

        /// <summary>
        /// The order of steps matters. Example: 'f(1.5,2)' becomes 'f(1.5;2)' and then 'f(1,5;2)'.
        /// Converting decimals first would give 'f(1,5,2)' and then 'f(1;5;2)'.
        /// </summary>
        protected override string ReplaceOperators(string expression)
        {
            // Existing semicolons are parked as the placeholder first, so they are not confused
            // with the ';' argument separators produced next.
            string expressionReplacedWithSystemGeneratedReplacementCharacter = expression.Replace(LocalizedFunctionArgumentSeparatorToReplaceWith, this.InvariantToLocalizedErrantSemicolonReplacementCharacter);

            ////// Replace the Function Argument Separators
            string convertedExpression = this.ReplaceFunctionArgumentSeparator(expressionReplacedWithSystemGeneratedReplacementCharacter);
            // Runs after the comma-to-';' swap, so commas restored from the placeholder stay
            // commas.
            convertedExpression = convertedExpression.Replace(this.LocalizedToInvariantErrantCommaReplacementCharacter, InvariantFunctionArgumentSeparatorToLookFor);

            //// Replace the decimal separators
            convertedExpression = this.ReplaceDecimalSeparator(convertedExpression);
            // Runs after the decimal swap, so periods restored from the placeholder are not turned
            // into commas.
            convertedExpression = convertedExpression.Replace(this.LocalizedToInvariantErrantDotReplacementCharacter, InvariantDecimalSeparatorToLookFor);

            return convertedExpression;
        }
    }
}
