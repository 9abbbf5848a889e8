using System;
using System.Collections.Generic;
using Melviren = Melmedex.UI.Toolkit;
using IComponentCollection = Melmedex.UI.Toolkit.Interfaces.IControlCollection;
using IComponentEnumerator = System.Collections.Generic.IEnumerator<Melmedex.UI.Toolkit.Interfaces.IControl>;
using Swf = System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// A single-line button.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Buttons are normal buttons with a single label string. They can have a default state (they are default controls in a dialog; see Dialog constructor). The application is notified when a button is pressed or released through the IButtonCallback interface.
    /// </para>
    /// </remarks>
    /// <example>
    /// <code>
    /// Button button;
    /// button = new Button();
    /// button.Text = "About MyApp";
    /// button.PerformClick();
    /// button.Dispose();
    /// </code>
    /// </example>
    /// <seealso cref="Melmedex.UI.Toolkit.Interfaces.IButtonCallback"/>
    /// <seealso cref="Melmedex.UI.Toolkit.Interfaces.IButton"/>
    public class Button : Control, Interfaces.IButton
    {
        #region Constructors
        /// <summary>
        /// Instantiates a Button object.
        /// </summary>
        public Button()
        {
            // The click handler is attached before InitializeControl so clicks are forwarded from
            // the start.
            _button = new InternalButton();
            _button.Click += OnClick;
            InitializeControl();
        }
        #endregion

        #region IButton Members

        /// <summary>
        /// Gets or sets the text displayed on the button.
        /// </summary>
        /// <remarks>
        /// <para>
        /// You can set this field when the dialog is already displayed, it allows you to update the dialog's user interface without a complete replacement.
        /// </para>
        /// </remarks>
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

        public Interfaces.Drawing.IImage Image
        {
            get
            {
                return _image;
            }
            // Only SD.Image is accepted; null clears the image. Alignment is set even when
            // clearing.
            set
            {
                _button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                _button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                SD.Image image = value as SD.Image;
                if (value != null && image == null)
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                _button.Image = image == null ? null : image.InternalObject;
                _image = image;
            }
        }

        /// <summary>
        /// Performs a click() on the button programmatically
        /// </summary>
        public void PerformClick()
        {
            _button.PerformClick();
        }

        /// <summary>
        /// Dispose of a Button object. .
        /// </summary>
        /// <remarks>
        /// Dispose() should be explicitly called whenever a Button object becomes unnecessary. This deallocates any memory associated with the cutil button control, that would otherwise be held until the next garbage collection.
        /// </remarks>
        public override void Dispose()
        {
            // Disposes only the native button; the callback and image references stay set.
            _button.Dispose();
        }

        public void SetCallbackObject(Interfaces.IButtonCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion

        #region Control overrides

        internal override Swf.Control InternalSWFControl
        {
            get { return _button; }
        }

        protected override Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
        #endregion

        #region Event handlers
        protected virtual void OnClick(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnClick(new EventArgs());
            }
        }
        #endregion

        #region Fields

        Interfaces.IButtonCallback _callbackObj;
        Swf.Button _button;
        SD.Image _image;
        #endregion

        #region Internal Button

        private class InternalButton : Swf.Button
        {
            /// <summary>
            /// Mnemonics fire only while Alt is held, so typing a letter alone does not click the
            /// button.
            /// </summary>
            protected override bool ProcessMnemonic(char charCode)
            {
                if ((ModifierKeys & Swf.Keys.Alt) == 0)
                {
                    return false;
                }

                return base.ProcessMnemonic(charCode);
            }
            /// <summary>
            /// Text size, or 14x14 when there is no text, plus 8 on each axis plus padding. With
            /// 50x13 text and no padding the result is 58x21.
            /// </summary>
            public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
            {
                System.Drawing.Size returnSize;
                if (!string.IsNullOrEmpty(Text))
                {
                    returnSize = System.Windows.Forms.TextRenderer.MeasureText(Text, Font, proposedSize);
                }
                else
                {
                    returnSize = new System.Drawing.Size(14, 14);
                }
                returnSize.Width += 8;
                returnSize.Height += 8;
                returnSize += Padding.Size;
                return returnSize;
            }
        }
        #endregion
    }
}
