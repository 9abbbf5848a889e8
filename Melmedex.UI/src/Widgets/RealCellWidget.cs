/*
 * Floating-point grid-cell widget that parses non-empty text with invariant culture as double or
 * float. The cell shows a formatted display string and keeps a separate edit string from
 * GetEditString. Specs of other types pass the text through, and empty input maps to the spec
 * default before conversion to a double value string.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Real cell widget
    /// </summary>
    internal class RealCellWidget<T> : NumberCellWidget<T>
        where T: struct, IComparable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <RealSpec>Real spec</RealSpec>
        /// <param name="uiObject"></param> <GridViewTextCell>Grid view text object</GridViewTextCell>
        public RealCellWidget(RealSpec<T> spec, GridViewTextCell uiObject)
            : base(spec, uiObject)
        {
        }

        internal override void SetValue(string displayText)
        {
            if (String.IsNullOrEmpty(displayText))
            {
                base.SetValue(displayText);
                return;
            }

            // Double and float specs are parsed separately; for any other T the text is kept as
            // given and the edit text equals it.
            if (_spec is RealSpec<double>)
            {
                double result = Double.Parse(displayText, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
                base.SetValue(OptionsHelper.GetDisplayString(result));

                // Set after base.SetValue, which had put the display string into the edit text, so
                // this replaces it.
                EditText = OptionsHelper.GetEditString(result);

            }
            else if (_spec is RealSpec<float>)
            {
                float result = Single.Parse(displayText, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
                base.SetValue(OptionsHelper.GetDisplayString(result));
                EditText = OptionsHelper.GetEditString(result);
            }
            else
            {
                base.SetValue(displayText);
            }

        }

        internal override string GetValueFromDisplay(string displayText)
        {
            // Without a default, the empty string goes to the converter as is.
            if (String.IsNullOrEmpty(displayText) && _spec.HasDefault)
            {
                displayText = _spec.Default.ToString();
            }

            return OptionsHelper.ConvertInputDoubleValueString(displayText);
        }


    }
}
