using System;

using WFC = System.Windows.Forms;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using DGS = Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Class for ToolBarButton.
    /// </summary>
    public class ToolBarButton : ToolBarItem, Melmedex.UI.Toolkit.Interfaces.IToolBarButton
    {
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public ToolBarButton()
        {
            _button = new WFC.ToolStripButton();
            // The tag holds this wrapper, so code that has only the Windows Forms item can get
            // back to it.
            _button.Tag = this;
            _button.Click += OnClicked;
        }
        #endregion Constructor

        #region Public Members
        /// <summary>
        /// The text displayed if the style is ImageAndTextHorizontal or
        /// ImageAndTextVertical or TextOnly.
        /// </summary>
        public string Text
        {
            get
            {
                return _button.Text;
            }
            set
            {
                _button.Text = value;
            }
        }

        /// <summary>
        /// Flag to determine whether this button acts as a toggle button.
        /// </summary>
        public bool IsCheckable
        {
            get
            {
                return _button.CheckOnClick;
            }
            set
            {
                _button.CheckOnClick = value;
            }
        }

        /// <summary>
        /// Only makes sense if the button is set to act as a toggle button. ie, IsCheckable = true.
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
        /// Whether this item is visible or not.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _button.Visible;
            }
            set
            {
                _button.Visible = value;
            }
        }

        /// <summary>
        /// Whether this item is enabled or not.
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
        /// The text of the tool tip associated with this button.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return _button.ToolTipText;
            }
            set
            {
                _button.ToolTipText = value;
            }
        }
        
        /// <summary>
        /// Font of the button.
        /// </summary>
        public IFont Font
        {
            get
            {
                // Each read wraps the current font in a new object, so two reads never give the
                // same instance.
                return new DGS.Font(_button.Font);
            }
            set
            {
                // Only this toolkit's Font type can be applied, and null is also rejected with the
                // same exception.
                DGS.Font font = value as DGS.Font;
                if (font == null)
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                _button.Font = font.InternalObject;
            }
        }

        /// <summary>
        /// The image displayed if the style is Image or ImageAndTextHorizontal or
        /// ImageAndTextVertical.
        /// </summary>
        public IImage Image
        {
            get
            {
                return _image;
            }
            set
            {
                // Only this toolkit's Image type is accepted; null clears the image.
                DGS.Image image = value as DGS.Image;
                if (image == null && value != null)
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                _button.Image = image == null ? null : image.InternalObject;
                _image = image;
                // If transparent color is specified for the image
                // then the image button must use the transparent color.
                if (_image != null && _image.TransparentColor != null)
                {
                    _button.ImageTransparentColor = System.Drawing.Color.FromArgb(_image.TransparentColor.Alpha,
                        _image.TransparentColor.Red,
                        _image.TransparentColor.Green,
                        _image.TransparentColor.Blue);
                }
            }
        }
        /// <summary>
        /// Invokes this delegate if it is a normal push button, when user presses down the mouse.
        /// Invokes this delegate if it is a toggle button, when user releases the mouse and the button is pressed down.
        /// </summary>
        public ToolBarButtonClickEventDelegate ToolBarButtonClickEventDelegate
        {
            set
            {
                this._ToolBarButtonClickEventDelegate = value;
            }
        }
        /// <summary>
        /// Decides how to display the text and image for the button.
        /// </summary>
        public ToolBarButtonStyle ButtonStyle
        {
            get
            {
                return _buttonStyle;
            }
            set
            {
                _buttonStyle = value;
                switch (value)
                {
                    // An unknown style is still stored, but leaves the display style as it was.
                    default:
                        break;
                    case ToolBarButtonStyle.Image:
                        _button.DisplayStyle = WFC.ToolStripItemDisplayStyle.Image;
                        break;
                    case ToolBarButtonStyle.Text:
                        _button.DisplayStyle = WFC.ToolStripItemDisplayStyle.Text;
                        break;
                    case ToolBarButtonStyle.ImageAndTextHorizontal:
                        _button.DisplayStyle = WFC.ToolStripItemDisplayStyle.ImageAndText;
                        _button.TextImageRelation = WFC.TextImageRelation.ImageBeforeText;
                        break;
                    case ToolBarButtonStyle.ImageAndTextVertical:
                        _button.DisplayStyle = WFC.ToolStripItemDisplayStyle.ImageAndText;
                        _button.TextImageRelation = WFC.TextImageRelation.ImageAboveText;
                        break;
                 }
            }
        }

        #endregion Public Members

        #region Protected Members and Properties

        /// <summary>
        /// The actual button stored internally.
        /// </summary>
        internal WFC.ToolStripButton InternalObject
        {
            get
            {
                return _button;
            }
        }

        #endregion Protected Members and Properties

        #region Private Members and Properties
        /// <summary>
        /// Event handler for the Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments passed in.</param>
        private void OnClicked(object sender, System.EventArgs e)
        {
            if (this._ToolBarButtonClickEventDelegate != null)
            {
                // The handler gets this wrapper, not the Windows Forms button, as the sender.
                this._ToolBarButtonClickEventDelegate(this, new ToolBarButtonClickEventArgs());
            }
        }

        /// <summary>
        /// The underlying Windows.Forms.ToolStripButton in the toolbar.
        /// </summary>
        internal override WFC.ToolStripItem InternalToolStripItem
        {
            get
            {
                return this.InternalObject;
            }
        }

        /// <summary>
        /// Stored instance of Windows.Forms.ToolStripButton.
        /// </summary>
        private WFC.ToolStripButton _button;
        /// <summary>
        /// Stored toolbar button image.
        /// </summary>
        private Melmedex.UI.Toolkit.SD.Image _image;
        /// <summary>
        /// Stored button style.
        /// </summary>
        private ToolBarButtonStyle _buttonStyle;
        /// <summary>
        /// Callback for button click event.
        /// </summary>
        private ToolBarButtonClickEventDelegate _ToolBarButtonClickEventDelegate;
        #endregion
    }
}
