/*
 * Holds one shared set of fonts and colours and exposes them through static read-only properties.
 * Every property goes through Current, which builds the single instance on first access. The
 * constructor applies the blue scheme. Each scheme method runs InitCommon first, which sets the
 * fonts, the window and control colours and the data cell colours. The scheme method then sets
 * only the four data label and heading colours. Values are fixed once built; nothing here switches
 * schemes or resets the instance later.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The theme class provides a central location to access common
    /// GUI settings.Use this class to obtain a consistent theme across
    /// your applications.
    /// </summary>
    public sealed class Theme
    {
        /// <summary>
        /// The shared instance stays null until the first property read creates it through Current.
        /// </summary>
        private static Theme _currentTheme;
        private Font _menuFont;
        private Font _menuFontBold;
        private Font _toolBarFont;
        private Font _toolBarFontBold;
        private Font _controlFont;
        private Font _controlFontBold;

        /// <summary>
        /// Only the label and heading colours differ between schemes; the rest are set by
        /// InitCommon.
        /// </summary>
        private Color _dataCellEditableForeColor;
        private Color _dataCellEditableBackColor;
        private Color _dataCellReadOnlyForeColor;
        private Color _dataCellReadOnlyBackColor;
        private Color _dataLabelForeColor;
        private Color _dataLabelBackColor;
        private Color _dataHeadingForeColor;
        private Color _dataHeadingBackColor;
        private Color _windowColor;
        private Color _controlColor;  

        // Properties

        public static Font MenuFont
        {
            // Each static getter reads the field from Current, so the first read of any property
            // triggers construction.
            get { return Current._menuFont; }
        }

        public static Font MenuFontBold
        {
            get { return Current._menuFontBold; }
        }

        public static Font ToolBarFont
        {
            get { return Current._toolBarFont; }
        }

        public static Font ToolBarFontBold
        {
            get { return Current._toolBarFontBold; }
        }

        public static Font ControlFont
        {
            get { return Current._controlFont; }
        }

        public static Font ControlFontBold
        {
            get { return Current._controlFontBold; }
        }

        public static Color DataCellEditableForeColor
        {
            get { return Current._dataCellEditableForeColor; }
        }

        public static Color DataCellEditableBackColor
        {
            get { return Current._dataCellEditableBackColor; }
        }

        public static Color DataCellReadOnlyForeColor
        {
            get { return Current._dataCellReadOnlyForeColor; }
        }

        public static Color DataCellReadOnlyBackColor
        {
            get { return Current._dataCellReadOnlyBackColor; }
        }

        public static Color DataLabelForeColor
        {
            get { return Current._dataLabelForeColor; }
        }

        public static Color DataLabelBackColor
        {
            get { return Current._dataLabelBackColor; }
        }

        public static Color DataHeadingForeColor
        {
            get { return Current._dataHeadingForeColor; }
        }

        public static Color DataHeadingBackColor
        {
            get { return Current._dataHeadingBackColor; }
        }

        public static Color WindowColor
        {
            get { return Current._windowColor; }
        }

        public static Color ControlColor
        {
            get { return Current._controlColor; }
        }

        // Private constructors

        private static Theme Current
        {
            // Lazily creates the instance on first use; later calls return that same object, so
            // all callers share one set of Font objects.
            get
            {
                if (_currentTheme == null)
                {
                    _currentTheme = new Theme();
                }
                return _currentTheme;
            }
        }

        private Theme()
        {
            // Blue is the only scheme applied at construction.
            InitAsBlue();
        }

        // Private methods

        private void InitAsMaroon()
        {
            // InitCommon fills every field except the four label and heading colours, which the
            // scheme sets afterwards.
            InitCommon();

            _dataLabelForeColor = Melmedex.Utilities.Palette.Black;
            _dataLabelBackColor = Melmedex.Utilities.Palette.MistyRose;
            _dataHeadingForeColor = Melmedex.Utilities.Palette.Black;
            _dataHeadingBackColor = Melmedex.Utilities.Palette.Maroon;
        }

        private void InitAsBlue()
        {
            InitCommon();

            _dataLabelForeColor = Melmedex.Utilities.Palette.Black;
            // The label and heading backgrounds start from fixed RGB blues and are passed through
            // Color.lighter with a factor of 0.1.
            _dataLabelBackColor = Color.lighter(new Melmedex.Utilities.Color(185, 205, 229), 0.1f);
            _dataHeadingForeColor = Melmedex.Utilities.Palette.Black;
            _dataHeadingBackColor = Color.lighter(new Melmedex.Utilities.Color(149, 179, 215), 0.1f);
        }

        private void InitAsOlive()
        {
            InitCommon();

            _dataLabelForeColor = Melmedex.Utilities.Palette.Black;
            _dataLabelBackColor = Melmedex.Utilities.Palette.Olive;
            _dataHeadingForeColor = Melmedex.Utilities.Palette.Black;
            _dataHeadingBackColor = Melmedex.Utilities.Palette.OliveDrab;
        }

        private void InitCommon()
        {
            // All six fonts share one family and size; the bold variants differ only by
            // FontStyle.Bold.
            float fontSize = 8;
            string fontFamily = "Tahoma";

            _menuFont = new Font(fontFamily, fontSize);
            _menuFontBold = new Font(fontFamily, fontSize, FontStyle.Bold);

            _toolBarFont = new Font(fontFamily, fontSize);
            _toolBarFontBold = new Font(fontFamily, fontSize, FontStyle.Bold);

            _controlFont = new Font(fontFamily, fontSize);
            _controlFontBold = new Font(fontFamily, fontSize, FontStyle.Bold);

            _windowColor = Melmedex.Utilities.Palette.White;
            // Same RGB value as the light bevel colour in ClassicTheme.DrawButton.
            _controlColor = new Melmedex.Utilities.Color(212, 208, 200);

            _dataCellEditableForeColor = Melmedex.Utilities.Palette.Black;
            _dataCellEditableBackColor = Melmedex.Utilities.Palette.White;
            _dataCellReadOnlyForeColor = Melmedex.Utilities.Palette.Black;
            // Read-only cells differ from editable ones only in background: LightGray passed
            // through Color.lighter with 0.1 instead of white.
            _dataCellReadOnlyBackColor = Color.lighter(Melmedex.Utilities.Palette.LightGray, 0.1f);
        }
    }
}
