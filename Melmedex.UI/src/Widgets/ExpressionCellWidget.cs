using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Widget for the cell holding the parameterrespression spec.
    /// </summary>
    internal class ExpressionCellWidget : TextCellWidget
    {

        /// <summary>
        /// Constructor for expression cell widget. 
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="uiObject"></param>
        public ExpressionCellWidget(ParameterExpressionSpec spec, GridViewTextCell uiObject)
            : base (spec, uiObject)
        {
        }

        /// <summary>
        /// Sets the displaytext
        /// </summary>
        /// <param name="value"></param>
        internal override void SetValue(object value)
        {
            base.SetValue(value);
        }

        /// <summary>
        /// Verifies if the spec can handle the value recieved in the expression widget.
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        internal override bool CanAccept(DataSpec spec, string value)
        {
            // Empty input skips conversion; the base validates null, so the spec decides whether a
            // missing expression is allowed.
            if (value == string.Empty)
            {
                value = null;
                return base.CanAccept(spec, null);
            }

            // Text is first tried as a number; if that conversion throws, it is normalised as an
            // expression instead, so no exception escapes here.
            try
            {
                value = OptionsHelper.ConvertInputDoubleValueString(value);
            }
            catch
            {
                value = OptionsHelper.ConvertInputExpressionValueString(value);
            }

            // Calls the single-argument overload, which the text widget base defines and which
            // drops the spec argument.
            return base.CanAccept(value);
        }

        /// <summary>
        /// Handles the displaytext , checks for wether the value is a double or none and converts it to the expression based on the method invoked.
        /// </summary>
        /// <param name="displayText"></param>
        /// <returns></returns>
        internal override string GetValueFromDisplay(string displayText)
        {
            //default validation 
            if (string.IsNullOrEmpty(displayText) && _spec.HasDefault)
                displayText = _spec.Default as string;

            displayText = OptionsHelper.ConvertInputExpressionValueString(displayText);

            return base.GetValueFromDisplay(displayText);
        }

        /// <summary>
        /// Handles thedisplaytext no matter if it recognizes or understands as a normal non expression value or not
        /// </summary>
        /// <param name="displayText"></param>
        internal override void SetValue(string displayText)
        {
            if (!string.IsNullOrEmpty(displayText))
            {
                base.SetValue(OptionsHelper.GetDisplayString(displayText, _spec));
                
                // Edit text mirrors the formatted display text, so editing starts from what is
                // shown.
                _uiObject.EditText = _uiObject.Text;
            }
            else
            {
                base.SetValue(string.Empty);
                _uiObject.EditText = _uiObject.Text;
            }
        }
    }
}
