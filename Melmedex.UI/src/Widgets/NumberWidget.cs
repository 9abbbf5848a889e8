/*
 * Base for numeric text-box widgets. SetValue writes display text to the box, and GetValue parses
 * it back through GetValueFromDisplay and converts the result to the spec's data type. Subclasses
 * supply the formatting and parsing.
 */
using System;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class NumberWidget<T> : Widget<TextBox>
        where T : struct, IComparable
    {
        protected NumberSpec<T> _spec;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <NumberSpec>Number spec object</NumberSpec>
        /// <param name="uiObject"></param> <TextBox>TextBox UI object</TextBox>
        public NumberWidget(NumberSpec<T> spec, TextBox uiObject)
            : base(spec, uiObject)
        {
            _spec = spec;
            uiObject.Text = spec.Label;
            uiObject.Enabled = !spec.IsReadOnly;
            uiObject.Tag = this;
        }

        internal override bool CanAccept(string value)
        {
            return CanAccept(_spec, value);
        }

        internal override void SetValue(string displayText)
        {
            if (_uiObject.Text != displayText)
                _uiObject.Text = displayText;
        }

        internal override void SetValue(object value)
        {
            object displayText = DataSpec.ChangeType(value, typeof(string));
            SetValue(displayText as string);
        }

        internal override object GetValue(object oldValue)
        {
            string value = String.Empty;

            // If normalizing the box text throws, the raw text is converted directly and the
            // old-value comparison is skipped.
            try
            {
                value = GetValueFromDisplay(_uiObject.Text);
            }
            catch 
            {
                return DataSpec.ChangeType(_uiObject.Text, _spec.DataType);
            }

            // The comparison uses the normalized string rather than the raw box text; a match
            // returns null to mean no change.
            if (oldValue != null && ((DataSpec.ChangeType(oldValue, typeof(string))) as string == value))
            {
                return null;
            }

            return DataSpec.ChangeType(value, _spec.DataType);
        }

        internal override bool CanAccept(DataSpec spec, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Normalization failures are swallowed, so the base check sees the raw text.
                try
                {
                    value = GetValueFromDisplay(value);
                }
                catch (Exception)
                {

                }
            }
            return base.CanAccept(spec, value);
        }
    }
}
