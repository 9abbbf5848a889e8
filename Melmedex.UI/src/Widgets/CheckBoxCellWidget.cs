/*
 * Binds a grid check-box cell to a boolean spec. The spec's default and read-only flag set up the
 * cell, and values come in as bools or parseable text and go out as bools.
 */
using System;
using System.Linq;

using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class CheckBoxCellWidget : BooleanWidget<GridViewCheckBoxCell>
    {
        public CheckBoxCellWidget(BooleanSpec spec, GridViewCheckBoxCell uiObject)
            : base(spec, uiObject)
        {
            if (spec.HasDefault)
                uiObject.Checked = spec.Default;

            uiObject.ReadOnly = spec.IsReadOnly;
            uiObject.Tag = this;
        }

        internal override void SetValue(string displayText)
        {
            bool val;
            // Text parses case-insensitively as "true" or "false". Any other text leaves the cell
            // unchanged and is only logged to the console.
            if (Boolean.TryParse(displayText, out val))
            {
                _uiObject.Checked = val;

                BooleanSpec s = Spec as BooleanSpec;
                // The first option label describes the checked state and the second the unchecked
                // state, and it is shown as the tooltip.
                if (s.OptionLabels != null)
                    _uiObject.ToolTipText = s.OptionLabels[val ? 0 : 1];
            }
            else
            {
                Console.WriteLine("Error setting checkbox cell value from text = " + displayText);
            }
        }

        internal override void SetValue(Object value)
        {
            if (value is String)
            {
                SetValue(value as string);
                return;
            }

            _uiObject.Checked = (bool)value;
        }

        internal override Object GetValue(Object oldValue)
        {
            // Returns null when the state matches oldValue, so callers read null as no change.
            if (oldValue != null && (bool)oldValue == _uiObject.Checked)
                return null;

            return _uiObject.Checked;
        }
    }
}
