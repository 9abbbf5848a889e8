/*
 * Integer grid-cell widget that parses incoming text with invariant culture, shows a formatted
 * display string in the cell and keeps a separate edit string. GetValueFromDisplay maps empty
 * input to the spec default before converting. Parsing and formatting happen only for int specs;
 * other integer types pass their text to NumberCellWidget unchanged.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Integer cell widget
    /// </summary>
    internal class IntegerCellWidget<T> : NumberCellWidget<T>
        where T: struct, IComparable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <IntegerSpecNumber>Number Spec</IntegerSpecNumber>
        /// <param name="uiObject"></param> <GridViewTextCell>Grid view text cell</GridViewTextCell>
        public IntegerCellWidget(IntegerSpec<T> spec, GridViewTextCell uiObject)
            : base(spec, uiObject)
        {
        }

        internal override void SetValue(string displayText)
        {
            // Empty or null text skips parsing, so clearing the cell never reaches Int32.Parse.
            if (String.IsNullOrEmpty(displayText))
            {
                base.SetValue(displayText);
                return;
            }

            // Only int specs are reformatted; for any other T the text reaches the base as given,
            // and the edit text equals it.
            if (_spec is IntegerSpec<int>)
            {
                int result = Int32.Parse(displayText, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
                // base.SetValue also sets EditText to the display string, so the assignment below
                // must come after it to replace that string with plain invariant digits.
                base.SetValue(OptionsHelper.GetDisplayString(result));
                // The edit string is built from the int itself, so large values keep
                // full precision.
                EditText = result.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                base.SetValue(displayText);
            }
        }

        internal override string GetValueFromDisplay(string displayText)
        {
            // An empty cell with a default converts the default's text instead; without a default,
            // the empty string goes to the converter.
            if (String.IsNullOrEmpty(displayText) && _spec.HasDefault)
            {
                displayText = _spec.Default.ToString();
            }

            return OptionsHelper.ConvertInputIntegerValueString(displayText);
        }
    }
}
