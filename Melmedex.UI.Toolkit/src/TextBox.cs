/*
 * Wraps a platform text box that UIFactory creates. Text, alignment, frame, password masking and
 * selection all go through _textBox. The platform calls a Callback object, which forwards
 * text-changed and text-finalized notifications to the protected On* methods that raise the public
 * events. The constructor must create the platform text box before it registers the callback and
 * runs InitializeControl.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Interfaces;

using SdkAttribute = Melmedex.Utilities.Sdk.PublishedAttribute;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// TextBox UI toolkit control
    /// </summary>
    [Sdk] public class TextBox : Melmedex.UI.Toolkit.Control
    {
        /// <summary>
        /// Instantiate a new ST text box object
        /// </summary>
        [Sdk] public TextBox()
            : base()
        {
            // The platform text box must exist first, because SetCallbackObject, InitializeControl
            // and InternalControl all use it.
            _textBox = UIFactory.newTextBox();
            _textBox.SetCallbackObject(new Callback(this));
            
            InitializeControl();
        }

        /// <summary>
        /// Instantiate a new ST text box object
        /// </summary>
        /// <param name="text">Text prefix</param>
        [Sdk] public TextBox(string text)
            : this()
        {
            // After this() has built the platform box, the initial text is written straight to it
            // rather than through the Text property.
            _textBox.Text = text;
        }

        #region Public Methods

		/// <summary>
        /// Text in the box
        /// </summary>
        [Sdk] public String Text
        {
            get
            {
                return _textBox.Text;
            }
            set
            {
                _textBox.Text = value;
            }
        }

        /// <summary>
        /// Text horizontal alignment
        /// </summary>
        [Sdk] public HorizontalAlignment Alignment
        {
            get
            {
                return _textBox.Alignment;
            }
            set
            {
                _textBox.Alignment = value;
            }
        }

        /// <summary>
        /// Determines whether the frame is shown around the text box
        /// </summary>
        [Sdk] public bool ShowFrame
        {
            get
            {
                return _textBox.ShowFrame;
            }
            set
            {
                _textBox.ShowFrame = value;
            }
        }

        /// <summary>
        /// If true, all text characters are masked with password characters
        /// </summary>
        [Sdk] public bool PasswordMask
        {
            get
            {
                return _textBox.PasswordMask;
            }
            set
            {
                _textBox.PasswordMask = value;
            }
        }

        /// <summary>
        /// Select all contents in the text box
        /// </summary>
        [Sdk] public void SelectAll()
        {
            _textBox.SelectAll();
        }

        [Sdk] public override void Dispose()
        {
            _textBox.Dispose();
        }

        #endregion


        internal override Interfaces.IControl InternalControl
        {
            get
            {
                return _textBox;
            }
        }

        #region Events
        /// <summary>
        /// Both events are raised only through OnTextChanged and OnTextFinalized, which the
        /// callback invokes.
        /// </summary>
        [Sdk]public event TextBoxTextChangedEventDelegate   TextChanged;
        [Sdk]public event TextBoxTextFinalizedEventDelegate TextFinalized;
        #endregion


        #region Protected Methods

        /// <summary>
        /// These methods are protected but not virtual, so derived classes can raise the events but
        /// cannot override how they are raised.
        /// </summary>
        [Sdk]protected void OnTextChanged(TextBoxTextChangedEventArgs args)
        {
            if (TextChanged != null) TextChanged(this, args);
        }
        [Sdk]protected void OnTextFinalized(TextBoxTextFinalizedEventArgs args)
        {
            if (TextFinalized != null) TextFinalized(this, args);
        }
        #endregion

        /// <summary>
        /// The override only defers to the base styling, and leaves room for subclasses of TextBox
        /// to override it again.
        /// </summary>
        protected override void SetControlStylesForCurrentTheme()
        {
            base.SetControlStylesForCurrentTheme();
        }

        #region Callback class

        /// <summary>
        /// Unlike the tab control callback, both text notifications pass their platform arguments
        /// through without wrapping.
        /// </summary>
        private class Callback : Melmedex.UI.Toolkit.Control.ControlCallback, ITextBoxCallback
        {
            private Melmedex.UI.Toolkit.TextBox _callback;

            // Maintain constructor
            internal Callback(Melmedex.UI.Toolkit.TextBox callback)
                : base(callback)
            {
                _callback = callback;
            }

            public void OnTextChanged(TextBoxTextChangedEventArgs args)
            {
                _callback.OnTextChanged(args);
            }

            public void OnTextFinalized(TextBoxTextFinalizedEventArgs args)
            {
                _callback.OnTextFinalized(args);
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// The field is set once in the constructor, and every member reads the platform text box
        /// through it.
        /// </summary>
        private Interfaces.ITextBox _textBox = null;
        #endregion
    }
}
