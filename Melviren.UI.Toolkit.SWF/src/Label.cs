using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

using Melviren = Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit.SWF
{
    using SWF = System.Windows.Forms;
    using SD = System.Drawing;

    /// <summary>
    /// Represents a label control.
    /// </summary>
    public class Label : Control, ILabel
    {
        #region InternalLabel
        /// <summary>
        /// Represents an internal Label object.
        /// </summary>
        private class InternalLabel : SWF.Label
        {
            #region Fields (1) 

            // Private Fields (1) 

            private System.Drawing.Icon _icon;
		
            #endregion Fields 

            #region Properties (1)

            // Public Properties (1) 

            /// <summary>
            /// The icon.
            /// </summary>
            public System.Drawing.Icon Icon
            {
                get { return _icon; }
                set { _icon = value; }
            }

            #endregion Properties

            #region Methods (2) 

            // Protected Methods (1) 

            protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
            {
                if (_icon != null)
                {
                    System.Drawing.Size iconSize = _icon.Size;
                    // Centres the icon. For a 100x40 label and a 32x32 icon, x = 34 and y = 4.
                    float x = (this.Width / 2f) - (iconSize.Width / 2f);
                    float y = (this.Height / 2f) - (iconSize.Height / 2f);
                    e.Graphics.DrawIcon(_icon, (int)x, (int)y);
                }

                // The icon is drawn first, so the text and any image are painted over it.
                base.OnPaint(e);
            }

            private const int _wrapAtWidth = 150;
            private const int _maxPreferredLineWidth = 400;

            /// <summary>
            /// Forces the wrap strategy for long width labels.
            /// </summary>
            public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
            {
                System.Drawing.Size preferredSize = base.GetPreferredSize(proposedSize);
                // Only an unconstrained request wider than 150 px gets the wrapping search; a
                // caller's explicit size is respected.
                if (proposedSize.IsEmpty && preferredSize.Width > _wrapAtWidth)
                {
                    const float hitBoundLow = 5;
                    const float hitBoundHigh = 7;
                    float fontHeight = this.Font.Height;
                    float lineWidth = _wrapAtWidth - 10;
                    // Starting the ratio out of range makes the loop body run at least once.
                    float ratio = Int32.MaxValue;
                    while ((lineWidth < _maxPreferredLineWidth) &&
                        (ratio < hitBoundLow || ratio > hitBoundHigh))
                    {
                        // Tries widths from 150 up to 400 in 10 px steps, stopping at the first
                        // width whose width-to-height ratio lies between 5 and 7. For text 600 px
                        // wide with a 15 px font, 150 gives 4 lines and a ratio of 2.5, while 230
                        // gives 3 lines and a ratio of about 5.1, so it stops there.
                        lineWidth += 10.0f;
                        float lineCount = (float)Math.Ceiling(
                            (float)preferredSize.Width / lineWidth);

                        float newHeight = lineCount * fontHeight;
                        ratio = lineWidth / newHeight;
                    }

                    // The loop stops on reaching 400 at most, so this clamp does not change the
                    // result.
                    if (lineWidth > _maxPreferredLineWidth)
                    {
                        lineWidth = _maxPreferredLineWidth;
                    }

                    // A height of 0 lets the base class work out the wrapped height at the chosen
                    // width.
                    return base.GetPreferredSize(new SD.Size((int)lineWidth, 0));
                }

                return preferredSize;
            }

            #endregion Methods
        }
        #endregion
        #region Fields (4) 

        // Private Fields (4) 

        private InternalLabel _label;
        private Image _image;
        private Icon _icon;
        private ILabelCallback _callbackObj;

        #endregion Fields 

        #region Constructors (1) 

        // Public Constructors (1) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public Label()
        {
            _label = new InternalLabel();
            // Label control, no TextRenderer, so UseCompatibleTextRendering set to false
            _label.UseCompatibleTextRendering = false; 

            InitializeControl();
        }

        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (2) 

        /// <summary>
        /// Returns the height of the label after the text is wrapped.
        /// </summary>
        /// <param name="proposedWidth">The width to set the label for computing the height.</param>
        /// <returns>The new height due to the wrapped text.</returns>
        public int GetPreferredHeight(int proposedWidth)
        {
            // A height of 0 leaves the height free, so the result is the wrapped text height at
            // that width. Mono's height leaves out the border, and its label draws no line that it
            // can't hold whole, so the border is added.
            return _label.GetPreferredSize(new System.Drawing.Size(proposedWidth, 0)).Height + _label.Height - _label.ClientSize.Height;
        }

        /// <summary>
        /// Disposes the internal SWF Label.
        /// </summary>
        public override void Dispose()
        {
            // Only the native label is disposed; the base Control's Dispose is not called.
            _label.Dispose();
        }

        /// <summary>
        /// Sets the callback object.
        /// </summary>
        /// <param name="obj">The call back object which inherits ILabelCallback.</param>
        public void SetCallbackObject(ILabelCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion Methods 

        #region Properties (6) 

        // Public Properties (4) 

        /// <summary>
        /// The text of the label.
        /// </summary>
        public string Text
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        /// <summary>
        /// An icon for the label.
        /// </summary>
        public IIcon Icon
        {
            get { return _icon; }
            set
            {
                Icon icon = value as Icon;
                // Null or an icon from another implementation throws, and the previous icon is
                // kept.
                if (icon == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                }

                _label.Icon = icon.InternalObject;
                _icon = icon;
            }
        }

        /// <summary>
        /// The image for the label.
        /// </summary>
        public IImage Image
        {
            get { return _image; }
            set
            {
                // Alignment is set before validation, so it changes even when the value is then
                // rejected.
                _label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                Image image = value as Image;
                if (image == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                }

                _label.Image = image.InternalObject;
                _image = image;
            }
        }

        /// <summary>
        /// The text alignment within the label.
        /// </summary>
        public Alignment Alignment
        {
            get { return AlignmentFunctions.ConvertSWFAlignmentToMelvirenAlignment(_label.TextAlign); }
            set { _label.TextAlign = AlignmentFunctions.ConvertMelvirenAlignmentToSWFAlignment(value); }
        }

        /// <summary>
        ///	The specified style for the border.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get { return MiscFunctions.ConvertSWFBorderStyle(_label.BorderStyle); }
            set { _label.BorderStyle = MiscFunctions.ConvertMelvirenBorderStyle(value); }
        }

        // Internal Properties (1) 

        internal override SWF.Control InternalSWFControl
        {
            get { return _label; }
        }

        // Protected Properties (1) 

        /// <summary>
        /// Gets a callback object of IControl.
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        #endregion Properties 
    }
}
