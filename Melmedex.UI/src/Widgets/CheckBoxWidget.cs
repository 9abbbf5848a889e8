/*
 * Binds a standalone check box to a boolean spec. Its text comes from the explicit label if one is
 * given, otherwise from the spec's label; it is disabled for read-only specs, and its checked
 * state is exposed as a bool.
 */
using System;

using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class CheckBoxWidget : BooleanWidget<CheckBox>
    {
        public CheckBoxWidget(BooleanSpec spec, CheckBox uiObject, String widLabel)
            : base(spec, uiObject)
        {
            if (spec.HasDefault)
                uiObject.IsChecked = spec.Default;

            if (widLabel != null)
                uiObject.Text = widLabel;
            else
                uiObject.Text = spec.Label;

            uiObject.Tag = this;
            uiObject.Enabled = !spec.IsReadOnly;
        }

        internal override void AddEventDelegate(EventDelegate checkStateChanged)
        {
            _uiObject.CheckStateChanged += checkStateChanged;
        }

        internal override void SetValue(string displayText)
        {
            // Boolean.Parse throws FormatException on text other than "true" or "false", so
            // callers must pass valid text here.
            _uiObject.IsChecked = Boolean.Parse(displayText);
        }

        internal override void SetValue(Object value)
        {
            if (value is String)
            {
                SetValue(value as string);
                return;
            }

            _uiObject.IsChecked = (bool)value;
        }

        internal override Object GetValue(Object oldValue)
        {
            // Null means unchanged: it is returned when oldValue holds the same checked state.
            if (oldValue != null && (bool)oldValue == _uiObject.IsChecked)
                return null;

            return _uiObject.IsChecked;
        }

    }
}
