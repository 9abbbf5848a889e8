/*
 * Holds the selected colour and sixteen custom colours in managed fields between dialog runs.
 * ShowDialog creates a native dialog and pushes the selected colour and custom colours to it. It
 * then shows the dialog modally, deletes it, and stores the outcome. A cancel resets the colour to
 * black and sets _cancelled. After that, CustomColors returns the managed array instead of reading
 * the native values. ConvertToQtColorIndex maps managed slot numbers to native index positions.
 */
using System;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;
using ARC_COLOR = Melmedex.Utilities.Color;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// QT's implementation of IColorDialog
    /// </summary>
    public class ColorDialog : IColorDialog
    {
        /// <summary>
        /// Always sixteen slots, each white after construction.
        /// </summary>
        private ARC_COLOR[] _customColors = null;
        private ARC_COLOR _color = Palette.Black;
        private object _tag = null;
        /// <summary>
        /// Set by ShowDialog; while false, including before any dialog is shown, CustomColors reads
        /// the colours back from native code.
        /// </summary>
        private bool _cancelled = false;

        /// <summary>
        /// Gets or sets data associated with this <see cref="ColorDialog"/> that is not otherwise exposed.
        /// </summary>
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

        public ColorDialog()
        {
            _customColors = new ARC_COLOR[16];
            for (int i = 0; i < 16; ++i)
            {
                _customColors[i] = Palette.White;
            }
        }

        public DialogResult ShowDialog(IWindow parent)
        {
            bool accepted;
            int alpha, red, green, blue;

            // The native dialog lives only for this call; no handle is kept in a field.
            IntPtr ptr = Melmedex.UI.Toolkit.QTC.ColorDialog.new_melviren_qt_ColorDialog();

            Melmedex.UI.Toolkit.QTC.ColorDialog.melviren_qt_ColorDialog_setSelectedColor(ptr,
                _color.Alpha,
                _color.Red,
                _color.Green,
                _color.Blue);

            // The custom-colour calls take only an index and no dialog pointer.
            SetCustomColors();

            if (parent != null)
            {
                // The cast throws InvalidCastException for an IWindow that is not this toolkit's
                // Window.
                Melmedex.UI.Toolkit.QTC.ColorDialog.melviren_qt_ColorDialog_showDialogWithParent(ptr, ((Window)parent).InternalQtControl, 
                    out accepted, out alpha, out red, out green,out blue);
            }
            else
            {
                Melmedex.UI.Toolkit.QTC.ColorDialog.melviren_qt_ColorDialog_showDialog(ptr, out accepted, 
                    out alpha, out red, out green, out blue);
            }

            // The out values are already filled, so the dialog can be deleted before they are
            // read.
            Melmedex.UI.Toolkit.QTC.ColorDialog.delete_melviren_qt_ColorDialog(ptr);

            if (accepted)
            {
                _cancelled = false;
                _color = new ARC_COLOR((byte)red, (byte)green, (byte)blue, (byte)alpha);

                return DialogResult.Ok;
            }
            else
            {
                _cancelled = true;
                // A cancel overwrites any colour set through SelectedColor before the dialog was
                // shown.
                _color = Palette.Black;

                return DialogResult.Cancel;
            }
        }

        public ARC_COLOR SelectedColor
        {
            get { return _color; }
            set { _color = value; }
        }

        public ARC_COLOR[] CustomColors
        {
            get
            {
                return GetCustomColors();
            }
            set
            {
                // Copies element by element: an array longer than sixteen throws
                // IndexOutOfRangeException, and a shorter one leaves the remaining slots
                // unchanged.
                for (int i = 0; i < value.Length; ++i)
                    _customColors[i] = value[i];
            }
        }

        #region Private/Protected functions
        protected ARC_COLOR[] GetCustomColors()
        {
            if (_cancelled)
            {
                return _customColors;
            }

            // Queries all sixteen slots from native code, each through ConvertToQtColorIndex.
            ARC_COLOR[] colors = new ARC_COLOR[16];
            for (int i = 0; i <= 15; i++)
            {
                int a, r, g, b;
                Melmedex.UI.Toolkit.QTC.ColorDialog.melviren_qt_ColorDialog_getCustomColor(
                    ConvertToQtColorIndex(i), out a, out r, out g, out b);
                colors[i] = new ARC_COLOR((byte)r, (byte)g, (byte)b, (byte)a);
            }

            return colors;
        }

        protected void SetCustomColors()
        {
            for (int i = 0; i < _customColors.Length; i++)
            {
                ARC_COLOR color = _customColors[i];
                // Missing entries are sent to native code as white.
                if (color == null)
                    color = Palette.White;
                Melmedex.UI.Toolkit.QTC.ColorDialog.melviren_qt_ColorDialog_setCustomColor(ConvertToQtColorIndex(i),
                    color.Alpha, color.Red, color.Green, color.Blue);
            }
        }

        /// <summary>
        /// Managed slots 0 to 7 map to even native indices and slots 8 to 15 map to odd ones. For
        /// example, 3 becomes 6 and 10 becomes 5. Indices above 15 fall to 0, and negative ones are
        /// simply doubled.
        /// </summary>
        protected int ConvertToQtColorIndex(int index)
        {
            if (index < 8)
            {
                return index * 2;
            }
            switch (index)
            {
                case 8: return 1;
                case 9: return 3;
                case 10: return 5;
                case 11: return 7;
                case 12: return 9;
                case 13: return 11;
                case 14: return 13;
                case 15: return 15;
                default: return 0;
            }
        }
        #endregion
    }
}
