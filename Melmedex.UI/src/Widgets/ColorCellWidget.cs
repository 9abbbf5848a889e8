/*
 * Holds an RGB color for a grid drop-down cell. SetValue stores the color and paints the cell
 * background with it, and GetValue reports it back unless it equals the previous value.
 */
using System;
using System.Drawing;

using Melmedex.UI.Toolkit;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    internal class ColorCellWidget : Widget<GridViewDropDownCell>
    {
        private RgbColorSpec _spec;
        private Melmedex.Utilities.Color _color;

        public ColorCellWidget(RgbColorSpec spec, GridViewDropDownCell colorCell)
            : base(spec, colorCell)
        {
            _spec = spec;
        }

        internal override void SetValue(String displayText)
        {
            _uiObject.Text = displayText;
        }

        internal override void SetValue(Object value)
        {
            // The value must be a Melmedex.Utilities.Color; strings are not parsed here, while
            // SetValue(String) only sets the cell text.
            Melmedex.Utilities.Color color = (Melmedex.Utilities.Color)value;

            _color = color;

            // The background color is rebuilt from red, green and blue only, while _color keeps
            // the value exactly as given.
            Melmedex.Utilities.Color displayColor = new Melmedex.Utilities.Color(color.Red, color.Green, color.Blue);
            _uiObject.BackColor = displayColor;
        }

        internal override Object GetValue(Object oldValue)
        {
            // Null signals that the stored color equals oldValue.
            if (oldValue != null && ((Melmedex.Utilities.Color)oldValue).Equals(_color))
                return null;

            return _color;
        }

        private void Color_Click(object sender, EventArgs args)
        {
            ColorDialog dialog = new ColorDialog();
            
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Melmedex.Utilities.Color c = dialog.SelectedColor;
                _color = new Melmedex.Utilities.Color(c.Red, c.Green, c.Blue);

                _uiObject.BackColor = c;
            }
        }
    }
}
