using System.Windows.Forms;
using Melviren = Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Prompts the user to select a color from a palette or to define a custom color.
    /// </summary>
    /// <remarks>
    /// <para>
    /// You use this class to automatically display the system-defined color dialog.
    /// </para>
    /// <para>
    /// To display a system-defined color dialog, call the System.Windows.Forms.CommonDialog.ShowDialog method. When you create an instance of this class, a predefined set of custom colors appears in the dialog instance. The user can specify additional custom colors, as long as the dialog remains open.
    /// </para>
    /// <para>
    /// To define your own custom colors and have them displayed in the dialog, set the System.Windows.Forms.ColorDialog.CustomColors property to an array of integers before you display the dialog.
    /// </para>
    /// </remarks>
    /// <seealso cref="Melmedex.UI.Toolkit.Interfaces.IColorDialog"/>
    public class ColorDialog : Interfaces.IColorDialog
    {
        #region Constructors
        /// <summary>
        /// Instantiates a ColorDialog object
        /// </summary>
        public ColorDialog()
        {
            _colorDialog = new System.Windows.Forms.ColorDialog();
            _colorDialog.Tag = this;
            // Opens with the custom color section expanded.
            _colorDialog.FullOpen = true;
        }
        #endregion

        #region IColorDialog Members

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Gets or sets the user's selected color.
        /// </summary>
        /// <remarks>
        /// <para>
        /// You have to set this property if you want to set a default selected color.
        /// </para>
        /// </remarks>
        public Melmedex.Utilities.Color SelectedColor
        {
            // Alpha is carried through on both get and set, although the dialog itself picks
            // colors by RGB.
            get
            {
                System.Drawing.Color swfColor = _colorDialog.Color;
                return new Melmedex.Utilities.Color(swfColor.R, swfColor.G, swfColor.B, swfColor.A);
            }
            set
            {
                _colorDialog.Color = System.Drawing.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        /// <summary>
        /// Gets or sets the set of custom colors that are shown in the dialog box.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The set of custom colors can be up to 16 colors. If you try to set more than 16 colors, only the first 16 will be accepted. If you specify fewer values than 16, the end of the list will be filled up to 16 with the value White.
        /// </para>
        /// </remarks>
        public Melmedex.Utilities.Color[] CustomColors
        {
            get
            {
                return IntToColors(_colorDialog.CustomColors);
            }
            set
            {
                _colorDialog.CustomColors = ColorsToInt(value);
            }
        }

        /// <summary>
        /// A null entry is stored as white. The array length is passed through unchanged, and a
        /// null array throws.
        /// </summary>
        private int[] ColorsToInt(Melmedex.Utilities.Color[] colors)
        {
            int[] intColors = new int[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                intColors[i] = ColorToWinColor(colors[i]);
            }
            return intColors;
        }

        /// <summary>
        /// Win32 color values carry no alpha, so alpha is lost on the round trip through
        /// CustomColors.
        /// </summary>
        private int ColorToWinColor(Melmedex.Utilities.Color clr)
        {
            if (clr == null)
            {
                clr = Melmedex.Utilities.Palette.White;
            }
            return System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.FromArgb(clr.Alpha, clr.Red, clr.Green, clr.Blue));
        }

        private Melmedex.Utilities.Color[] IntToColors(int[] intColors)
        {
            Melmedex.Utilities.Color[] colors = new Melmedex.Utilities.Color[intColors.Length];
            for (int i = 0; i < intColors.Length; i++)
            {
                colors[i] = WinColorToColor(intColors[i]);
            }
            return colors;
        }

        private Melmedex.Utilities.Color WinColorToColor(int winColor)
        {
            System.Drawing.Color swfColor = System.Drawing.ColorTranslator.FromWin32(winColor);
            return new Melmedex.Utilities.Color(swfColor.R, swfColor.G, swfColor.B, swfColor.A);
        }

        /// <summary>
        /// Runs a standard dialog box with the specified owner.
        /// </summary>
        /// <param name="parent">Any object that implements IWindow that represents the top-level window that will own the modal dialog box.</param>
        /// <returns>Melmedex.UI.Toolkit.DialogResult.Ok is returned when the OK button is clicked; otherwise, returns Melmedex.UI.Toolkit.DialogResult.Cancel</returns>
        public Melmedex.UI.Toolkit.DialogResult ShowDialog(IWindow parent)
        {
            // A non-null parent must be an SWF.Window, or the cast throws. Every result other than
            // OK maps to Cancel.
            System.Windows.Forms.DialogResult result;
            if (parent != null)
            {
                result = _colorDialog.ShowDialog(((SWF.Window)parent).InternalWindow);
            }
            else
            {
                result = _colorDialog.ShowDialog();
            }
            return ((result == System.Windows.Forms.DialogResult.OK) ? Melmedex.UI.Toolkit.DialogResult.Ok : Melmedex.UI.Toolkit.DialogResult.Cancel);
        }

        #endregion

        #region Fields
        private System.Windows.Forms.ColorDialog _colorDialog;
        private object _tag;
        #endregion
    }
}
