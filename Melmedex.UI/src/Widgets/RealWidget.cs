/*
 * Floating-point text-box widget. SetValue parses non-empty text with invariant culture as double
 * or float and shows a formatted display string, leaving other spec types as given.
 * GetValueFromDisplay converts input back to a double value string and substitutes the default's
 * text when the box is empty.
 */
using System;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class RealWidget<T> : NumberWidget<T>
        where T : struct, IComparable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <RealSpec>Number spec object</RealSpec>
        /// <param name="uiObject"></param> <TextBox>TextBox UI object</TextBox>
        public RealWidget(RealSpec<T> spec, TextBox uiObject)
            : base(spec, uiObject)
        {
        }

        internal override void SetValue(string displayText)
        {
            // Empty text goes straight to the base, so clearing the box never reaches a parse
            // call.
            if (String.IsNullOrEmpty(displayText))
            {
                base.SetValue(displayText);
                return;
            }

            if (_spec is RealSpec<double>)
            {
                // Invariant culture with Float and AllowTrailingSign makes "1.5e3" parse to 1500
                // and "5-" to -5, whatever the user's locale.
                double result = Double.Parse(displayText, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
                base.SetValue(OptionsHelper.GetDisplayString(result));

            }
            else if (_spec is RealSpec<float>)
            {
                float result = Single.Parse(displayText, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
                base.SetValue(OptionsHelper.GetDisplayString(result));
            }
            else
            {
                base.SetValue(displayText);
            }
        }

        internal override string GetValueFromDisplay(string displayText)
        {
            if (String.IsNullOrEmpty(displayText) && _spec.HasDefault)
            {
                displayText = _spec.Default.ToString();
            }

            return OptionsHelper.ConvertInputDoubleValueString(displayText);
        }
    }
}
