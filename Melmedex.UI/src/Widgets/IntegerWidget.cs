/*
 * Integer text-box widget. SetValue parses the text with invariant culture and shows a formatted
 * display string. GetValueFromDisplay turns user input back into an integer value string and uses
 * the spec default when the box is empty.
 */
using System;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class IntegerWidget<T> : NumberWidget<T>
        where T : struct, IComparable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <IntegerSpec>Number spec object</IntegerSpec>
        /// <param name="uiObject"></param> <TextBox>TextBox UI object</TextBox>
        public IntegerWidget(IntegerSpec<T> spec, TextBox uiObject)
            : base(spec, uiObject)
        {
        }

        internal override void SetValue(string displayText)
        {
            // Empty or null text goes to the base as is, so clearing the box never reaches
            // Int32.Parse.
            if (String.IsNullOrEmpty(displayText))
            {
                base.SetValue(displayText);
                return;
            }

            int result = Int32.Parse(displayText, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
            base.SetValue(OptionsHelper.GetDisplayString(result));
        }

        internal override string GetValueFromDisplay(string displayText)
        {
            // An empty box with a default converts the default's text; without a default, the
            // empty string goes to the converter.
            if (String.IsNullOrEmpty(displayText) && _spec.HasDefault)
            {
                displayText = _spec.Default.ToString();
            }

            return OptionsHelper.ConvertInputIntegerValueString(displayText);
        }
    }
}
