using System;
using System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents a container button for inside a status bar item.
    /// </summary>
    internal class StatusBarButton : StatusBarItem, IStatusBarButton
    {
        private InternalStatusBarButton _button;
        private IImage _image;

        /// <summary>
        /// creates an instance of this class
        /// </summary>
        public StatusBarButton()
        {
            _button = new InternalStatusBarButton();
            _button.ButtonControl.Click += new EventHandler(_button_Click);

            // The native item's Tag points back to this wrapper so code holding only the
            // ToolStripItem can recover it.
            _button.Tag = this;
        }


        /// <summary>
        /// Re-raises the click with this wrapper as the sender, so handlers never see the native
        /// host item.
        /// </summary>
        private void _button_Click(object sender, System.EventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }

        /// <summary>
        /// The click event handler.
        /// </summary>
        public event EventHandler Click;

        internal override ToolStripItem InternalToolStripItem
        {
            get { return _button; }
        }

        /// <summary>
        /// Gets or sets the background color of the item.
        /// </summary>
        public Melmedex.Utilities.Color BackColor
        {
            get
            {
                System.Drawing.Color color = _button.BackColor;
                // The channels are passed as R, G, B, A to the Color constructor, while the setter
                // builds from Alpha, Red, Green, Blue. The two must stay consistent with the
                // constructor's parameter order.
                return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
            }
            set
            {
                _button.BackColor = System.Drawing.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control can receive focus.
        /// </summary>
        public bool CanSelect
        {
            get { return _button.CanSelect; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is in a checked state.
        /// </summary>
        public bool Checked
        {
            get
            {
                return _button.Checked;
            }
            set
            {
                _button.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is in a checked, uncheck, or indeterminate state.
        /// </summary>
        public CheckState CheckState
        {
            get { return SWF.UtilityFunctions.MiscFunctions.ConvertSWFCheckState(_button.CheckState); }
            set { _button.CheckState = SWF.UtilityFunctions.MiscFunctions.ConvertMelvirenCheckState(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether control's element is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _button.Enabled;
            }
            set
            {
                _button.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the font of the item's text.
        /// </summary>
        public IFont Font
        {
            get
            {
                return new SD.Font(_button.Font);
            }
            set
            {
                // Only this toolkit's SD.Font is accepted, because its native font is used
                // directly; any other IFont, or null, throws.
                SD.Font fontObj = value as SD.Font;
                if (null == fontObj)
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");

                _button.Font = fontObj.InternalObject;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the item.
        /// </summary>
        public Utilities.Color ForeColor
        {
            get
            {
                System.Drawing.Color color = _button.ForeColor;
                return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
            }
            set
            {
                _button.ForeColor = System.Drawing.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        /// <summary>
        /// Gets or sets the image that is displayed on the item.
        /// </summary>
        public IImage Image
        {
            get
            {
                // The native image is a System.Drawing.Image, so the toolkit image last assigned
                // is kept and returned.
                return _image;
            }
            set
            {
                // The alignment is set before the type check, so even a value that is then
                // rejected changes the button's image alignment.
                _button.ImageAlign = System.Drawing.ContentAlignment.TopLeft;

                // Null clears the image.
                SD.Image imageObj = value as SD.Image;
                if (null == imageObj && value != null)
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");

                _button.Image = imageObj == null ? null : imageObj.InternalObject;
                _image = value;

                // The transparent color is applied only when one is given; otherwise the previous
                // ImageTransparentColor stays in effect.
                if (imageObj != null && imageObj.TransparentColor != null)
                {
                    _button.ImageTransparentColor = System.Drawing.Color.FromArgb(
                        imageObj.TransparentColor.Alpha,
                        imageObj.TransparentColor.Red,
                        imageObj.TransparentColor.Green,
                        imageObj.TransparentColor.Blue
                        );
                }
            }
        }

        /// <summary>
        /// Gets or sets the text associated with the item.
        /// </summary>
        public string Text
        {
            get { return _button.Text; }
            set { _button.Text = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is displayed.
        /// </summary>
        public bool Visible
        {
            get { return _button.Visible; }
            set { _button.Visible = value; }
        }

        /// <summary>
        /// Gets or sets the width of the item.
        /// </summary>
        public int Width
        {
            get { return _button.Width; }
            set { _button.Width = value; }
        }

        /// <summary>
        /// Gets or sets the height of the item.
        /// </summary>
        public int Height
        {
            get { return _button.Height; }
            set { _button.Height = value; }
        }

        /// <summary>
        /// Gets or sets the height and width of the item.
        /// </summary>
        public Melmedex.UI.Toolkit.Drawing.Size Size
        {
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDSize(_button.Size);
            }
            set
            {
                _button.Size = SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenSize(value);
            }
        }
    }
}
