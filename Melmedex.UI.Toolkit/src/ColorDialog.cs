using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.WindowManager;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a common dialog box that displays available colors along with controls that enable 
    /// the user to define custom colors.
    /// 
    /// \snippet DialogExamples.cs %ColorDialog Example
    /// </summary>
    public class ColorDialog
    {
        private IColorDialog _colorDialog;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ColorDialog()
        {
            _colorDialog = UIFactory.newColorDialog();
            // The back-reference lets code holding the platform dialog reach this wrapper.
            _colorDialog.Tag = this;
        }

        /// <summary>
        /// Creates a modal dialog box and returns one of the values of DialogResult with the
        /// operating system's currently defined owner window.
        /// </summary>
        /// <returns>why the ColorDialog closed.</returns>
        public DialogResult ShowDialog()
        {
            // A null parent is passed to AdjustedParent, which decides the owner window.
            return _colorDialog.ShowDialog(WindowManager.WindowManager.AdjustedParent((Window)null));
        }

        /// <summary>
        /// Creates a modal dialog box and returns one of the values of DialogResult.
        /// </summary>
        /// <param name="parent">Any object that implements <see cref="Window"/> that 
        /// represents the top-level window that will own this modal dialog box.</param>
        /// <returns>why the ColorDialog closed.</returns>
        public DialogResult ShowDialog(Window parent)
        {
            return _colorDialog.ShowDialog(WindowManager.WindowManager.AdjustedParent(parent));
        }

        /// <summary>
        /// Gets or sets the selected color. The default for color dialogs is 
        /// white (Color.White).
        /// </summary>
        /// <value>The currently selected color.</value>
        public Color SelectedColor
        {
            get
            {
                return _colorDialog.SelectedColor;
            }

            set
            {
                // Null maps to white, matching the documented default.
                if (value == null)
                {
                    _colorDialog.SelectedColor = Utilities.Palette.White;
                    return;
                }

                _colorDialog.SelectedColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the array of custom colors shown in the dialog box.
        /// </summary>
        /// <value>An array of custom <see cref="Color"/> values. The values only occupy the first 16 array positions.</value>
        public Color[] CustomColors
        {
            set
            {
                // Only the first 16 colours are kept. Shorter arrays are passed through as they
                // are, and null input fails at Length.
                if (value.Length > 16)
                {
                    Color[] colorArray = new Color[16];
                    for (int i = 0; i < 16; i++)
                    {
                        colorArray[i] = value[i];
                    }

                    _colorDialog.CustomColors = colorArray;
                    return;
                }

                _colorDialog.CustomColors = value;
            }

            get
            {
                return _colorDialog.CustomColors;
            }
        }
    }
}
