/*
 * Text-box widget for string specs that writes spec-formatted text into the box and reads the box
 * text back as the value. It forwards the box's TextFinalized event to the widget's own event
 * delegates.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    internal class TextBoxWidget : TextWidget<TextBox>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <StringSpec>String spec object</StringSpec>
        /// <param name="uiObject"></param> <TextBox>TextBox UI Object</TextBox>
        public TextBoxWidget(StringSpec spec, TextBox uiObject)
            :base(spec, uiObject)
        {
            uiObject.Text = spec.Label;

            uiObject.Tag = this;
            uiObject.Enabled = !spec.IsReadOnly;

            // Forwarding lets listeners on the widget hear when the box's text is finalized.
            uiObject.TextFinalized += InvokeBaseEventDelegates;
        }

        internal override void SetValue(string displayText)
        {
            if (!string.IsNullOrEmpty(displayText))
            {
                _uiObject.Text = OptionsHelper.GetDisplayString(displayText, _spec);
                return;
            }

            // Null or empty text clears the box to String.Empty rather than null.
            _uiObject.Text = String.Empty;
        }

        internal override void SetValue(object value)
        {
            // Any non-string value becomes null through the cast and clears the box.
            SetValue(value as string);
        }

        internal override object GetValue(object oldValue)
        {
            // Null means unchanged; otherwise the box text is returned as is, with no type
            // conversion.
            if (oldValue != null && (oldValue as string == _uiObject.Text))
            {
                return null;
            }
            else
            {
                return _uiObject.Text;
            }
        }

        private void InvokeBaseEventDelegates(object sender, TextBoxTextFinalizedEventArgs args)
        {
            InvokeEventDelegates(sender, args);
        }
    }
}
