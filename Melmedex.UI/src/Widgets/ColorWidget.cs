/*
 * Lets a button pick an RGB color. The button background shows the current color, and a click
 * opens a color dialog seeded with that color and sixteen custom colors. The first default custom
 * color is the spec's default and the rest are white. SetValue restores those defaults, while an
 * accepted dialog keeps the user's custom colors until the next SetValue.
 */
using System;
using System.Drawing;

using Melmedex.UI.Toolkit;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    internal class ColorWidget : Widget<Melmedex.UI.Toolkit.Button>
    {
        private RgbColorSpec _spec;
        private Melmedex.Utilities.Color _color;
        // color customization
        private Melmedex.Utilities.Color[] _customColors;
        private Melmedex.Utilities.Color[] _defaultCustomColors;

        public ColorWidget(RgbColorSpec spec, Melmedex.UI.Toolkit.Button colorButton)
            : base(spec, colorButton)
        {
            _spec = spec;
            _customColors = new Melmedex.Utilities.Color[16];
            _defaultCustomColors = new Melmedex.Utilities.Color[16];
            // This must run after both arrays are allocated and _spec is set, because it reads the
            // spec's default.
            InitializeCustomColorDefaults();
            colorButton.Click += new EventDelegate(Color_Click);
        }

        internal override void SetValue(String displayText)
        {
            _uiObject.Text = displayText;
        }

        internal override void SetValue(Object value)
        {
            Melmedex.Utilities.Color color = (Melmedex.Utilities.Color)value;

            _color = color;

            // The background color is rebuilt from red, green and blue only, while _color keeps
            // the value as given.
            Melmedex.Utilities.Color displayColor = new Melmedex.Utilities.Color(color.Red, color.Green, color.Blue);
            _uiObject.BackColor = displayColor;
            // reset custom colors to defaults
            ResetCustomColors();
        }

        internal override Object GetValue(Object oldValue)
        {
            if (oldValue != null && ((Melmedex.Utilities.Color)oldValue).Equals(_color))
                return null;

            return _color;
        }

        //this method access colorspec info and returns default color
        public Melmedex.Utilities.Color GetDefaultColor()
        {
            // Falls back to white when there is no spec, no default, or a default that is not a
            // Color.
            if (_spec == null || !_spec.HasDefault)
                return Utilities.Palette.White;

            return _spec.Default as Melmedex.Utilities.Color ?? Utilities.Palette.White;
        }

        private void InitializeCustomColorDefaults()
        {
            _defaultCustomColors[0] = GetDefaultColor();
            for (int i = 1; i < 16; i++)
                _defaultCustomColors[i] = Utilities.Palette.White;
        }

        private void ResetCustomColors()
        {
            for (int i = 0; i < 16; i++)
            {
                _customColors[i] = _defaultCustomColors[i];
            }
        }

        private void Color_Click(object sender, EventArgs args)
        {
            ColorDialog dialog = new ColorDialog();
            dialog.SelectedColor = _uiObject.BackColor;
            dialog.CustomColors = _customColors;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Melmedex.Utilities.Color c = dialog.SelectedColor;
                _color = new Melmedex.Utilities.Color(c.Red, c.Green, c.Blue);
                _uiObject.BackColor = c;
                // Keeps the dialog's custom colors, which the user may have edited, for the next
                // click.
                _customColors = dialog.CustomColors;
            }
        }
    }
}
