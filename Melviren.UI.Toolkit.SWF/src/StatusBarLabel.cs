/*
 * Exposes a ToolStripStatusLabel as a toolkit status bar label. The constructor points the label's
 * Tag back to this wrapper, which lets StatusBarItemCollection return the wrapper for a strip
 * item. Each property forwards to the label, converting fonts, colours, sizes and images between
 * toolkit types and System.Drawing.
 */
namespace Melmedex.UI.Toolkit.SWF
{
    using A = Melmedex.UI.Toolkit.Interfaces;
    using B = Melmedex.UI.Toolkit.Drawing;
    using S = System.Windows.Forms;
    using SD = System.Drawing;
    using T = Melmedex.UI.Toolkit;
    using U = Melmedex.Utilities;

    public class StatusBarLabel : StatusBarItem, A.IStatusBarLabel
    {
        /// <summary>
        /// Created once per wrapper and never replaced, so InternalObject and InternalToolStripItem
        /// always return the same label.
        /// </summary>
        private S.ToolStripStatusLabel _statusLabel;
        /// <summary>
        /// Holds the toolkit image last assigned, so the getter returns that same object; it stays
        /// null until Image is set.
        /// </summary>
        private T.SD.Image _image;

        public StatusBarLabel()
        {
            this._statusLabel = new S.ToolStripStatusLabel();
            this._statusLabel.Tag = this;
        }

        #region IStatusBarLabel Members

        public string Text
        {
            get { return this._statusLabel.Text; }
            set { this._statusLabel.Text = value; }
        }

        public A.Drawing.IFont Font
        {
            get
            {
                // Each read builds a new toolkit Font around the label's current font.
                return new T.SD.Font(this._statusLabel.Font);
            }
            set
            {
                // Only the System.Drawing-backed toolkit Font is accepted, because its
                // InternalObject is what gets assigned; null also fails this cast and throws
                // ArgumentException.
                T.SD.Font sdFont = value as T.SD.Font;
                if (sdFont == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Font type.");
                }
                this._statusLabel.Font = sdFont.InternalObject;
            }
        }

        public U.Color BackColor
        {
            get
            {
                SD.Color color = this._statusLabel.BackColor;
                // Channels are passed as red, green, blue, alpha, while the setter below gives
                // FromArgb alpha first.
                return new U.Color(color.R, color.G, color.B, color.A);
            }
                
            set
            {
                this._statusLabel.BackColor = SD.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public U.Color ForeColor
        {
            get
            {
                SD.Color color = this._statusLabel.ForeColor;
                return new U.Color(color.R, color.G, color.B, color.A);
            }

            set
            {
                this._statusLabel.ForeColor = SD.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public int Width
        {
            get { return this._statusLabel.Width; }
            set { this._statusLabel.Width = value; }
        }

        public int Height
        {
            get { return this._statusLabel.Height; }
            set { this._statusLabel.Height = value; }
        }

        public B.Size Size
        {
            get
            {
                return T.SD.UtilityFunctions.DrawingFunctions.ConvertSDSize(this._statusLabel.Size);
            }
            set
            {
                this._statusLabel.Size = T.SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenSize(value);
            }
        }

        public S.ToolStripStatusLabel InternalObject
        {
            get { return this._statusLabel; }
        }

        internal override S.ToolStripItem InternalToolStripItem
        {
            get { return this._statusLabel; }
        }

        #endregion

        #region Image

        public A.Drawing.IImage Image
        {
            get
            {
                return this._image;
            }

            set
            {
                // Alignment is set before the type check, so even a rejected value leaves the
                // image aligned MiddleLeft.
                this._statusLabel.ImageAlign = SD.ContentAlignment.MiddleLeft;
                T.SD.Image melvirenSTImage = value as T.SD.Image;
                if (melvirenSTImage == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Image type.");
                }
                this._statusLabel.Image = melvirenSTImage.InternalObject;
                this._image = melvirenSTImage;

                // With no TransparentColor, the label keeps whatever ImageTransparentColor it
                // already had.
                if (melvirenSTImage.TransparentColor != null)
                {
                    this._statusLabel.ImageTransparentColor = SD.Color.FromArgb(this._image.TransparentColor.Alpha, this._image.TransparentColor.Red, this._image.TransparentColor.Green, this._image.TransparentColor.Blue);
                }
            }
        }

        #endregion
    }
}
