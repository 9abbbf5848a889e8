using System;

using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Melmedex class for Windows.Forms.TextBox.
    /// Used for a single line text box.
    /// </summary>
    public class TextBox : Control, Interfaces.ITextBox
    {
        #region Private Fields
        /// <summary>
        /// Stored instance of the System.Windows.Forms.TextBox control.
        /// </summary>
        private System.Windows.Forms.TextBox _textBox;

        /// <summary>
        /// The callback object for the TextBox control.
        /// </summary>
        private Interfaces.ITextBoxCallback _callbackObj;

        /// <summary>
        /// true value indicates the value in the textbox
        /// has changed since last finalization.
        /// </summary>
        private bool isDirty;
        #endregion Private Fields

        #region Constructor
        /// <summary>
        /// Constructor for TextBox
        /// </summary>
        public TextBox()
        {
            // The inner text box must exist before the handlers are attached and before
            // InitializeControl reaches it.
            _textBox = new System.Windows.Forms.TextBox();
            // The flag starts clear so that leaving or pressing Enter without any edit raises no
            // finalization.
            this.isDirty = false;

            // Register for events.
            _textBox.TextChanged += OnTextChanged;
            _textBox.Leave += OnLeave;
            _textBox.KeyDown += OnKeyDown;

            this.InitializeControl();
        }
        #endregion Constructor

        #region Public Members
        /// <summary>
        /// The text inside the text box.
        /// </summary>
        public string Text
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
        /// Text alignment inside the text box.
        /// </summary>
        public HorizontalAlignment Alignment
        {
            get
            {
                return AlignmentFunctions.ConvertSWFHorizontalAlignmentToMelvirenHorizontalAlignment(_textBox.TextAlign);
            }

            set
            {
                _textBox.TextAlign = AlignmentFunctions.ConvertMelvirenHorizontalAlignmentToSWFHorizontalAlignment(value);
            }
        }

        /// <summary>
        /// To draw a rectangular frame around the text box.
        /// </summary>
        public bool ShowFrame
        {
            get
            {
                if (_textBox.BorderStyle == System.Windows.Forms.BorderStyle.None)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                // Setting the same value again leaves the border untouched, so a non-default
                // border style is kept when the frame stays on.
                if (value != this.ShowFrame)
                {
                    if (value == false)
                    {
                        _textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    }
                    else
                    {
                        // Turning the frame on always gives a three-dimensional border.
                        _textBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                    }
                }
            }
        }

        /// <summary>
        /// For a password TextBox, all the characters are masked.
        /// </summary>
        public bool PasswordMask
        {
            get
            {
                return _textBox.UseSystemPasswordChar;
            }
            set
            {
                _textBox.UseSystemPasswordChar = value;
            }
        }

        /// <summary>
        /// Focuses this control and maintains the text
        /// selection state.
        /// </summary>
        public override void Focus()
        {
            int selStart = _textBox.SelectionStart;
            int selLength = _textBox.SelectionLength;

            // A zero start with zero length is taken as no saved selection, so the caret goes to
            // the end of the text instead of the start.
            if (selStart == 0 && selLength == 0)
            {
                // Unintialized selection means either nothing was ever selected
                // or focus was lost. Place the caret at the end by default.
                selStart = _textBox.TextLength;
            }

            // Focus is taken before the selection is restored, and the selection saved before
            // focus is reapplied afterwards.
            base.Focus();

            _textBox.Select(selStart, selLength);
        }

        /// <summary>
        /// Selects all the text.
        /// </summary>
        public void SelectAll()
        {
            _textBox.SelectAll();
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {
            _textBox.Dispose();
        }

        /// <summary>
        /// Sets the callback object
        /// </summary>
        /// <param name="obj">The callback object.</param>
        public void SetCallbackObject(Melmedex.UI.Toolkit.Interfaces.ITextBoxCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion Public Members

        #region Protected Members and Properties
        /// <summary>
        /// Property returning the stored System.Windows.Forms.TextBox control instance to
        /// this class.
        /// </summary>
        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _textBox; }
        }

        /// <summary>
        /// Property returning the callback object.
        /// </summary>
        protected override Melmedex.UI.Toolkit.Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        /// <summary>
        /// Outputs whenever the text changes after major changes like addition/deletion/editing.
        /// </summary>
        /// <param name="sender">Textbox.</param>
        /// <param name="e">EventArgs.</param>
        protected virtual void OnTextChanged(object sender, System.EventArgs e)
        {
            // Every change marks the text dirty, including changes made through the Text property
            // in code.
            this.isDirty = true;

            if (_callbackObj != null)
            {
                _callbackObj.OnTextChanged(new TextBoxTextChangedEventArgs(_textBox.Text));
            }
        }

        /// <summary>
        /// Outputs whenever change in text is finalized like after a Enter key press, or
        /// when focus is shifted to another control.
        /// </summary>
        /// <param name="sender">Textbox.</param>
        /// <param name="e">EventArgs.</param>
        protected virtual void OnLeave(object sender, System.EventArgs e)
        {
            // Leaving without a change since the last finalization raises nothing, so each edit is
            // reported as finalized once.
            if (this.isDirty == true)
            {
                // The flag is cleared before the callback, so a callback that leaves the control
                // again does not report the same edit twice.
                this.isDirty = false;

                if (_callbackObj != null)
                {
                    _callbackObj.OnTextFinalized(new TextBoxTextFinalizedEventArgs(_textBox.Text));
                }
            }
        }

        /// <summary>
        /// Used to identify the Enter key press if KeyDown event occurs over
        /// the textbox.
        /// </summary>
        /// <param name="sender">Textbox.</param>
        /// <param name="e">KeyEventArgs.</param>
        protected virtual void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter only finalizes when there is an unreported change; other keys are ignored
            // here.
            if (this.isDirty == true)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Enter)
                {
                    this.isDirty = false;

                    if (_callbackObj != null)
                    {
                        _callbackObj.OnTextFinalized(new TextBoxTextFinalizedEventArgs(_textBox.Text));
                    }
                }
            }
        }
        #endregion Protected Members and Properties
    }
} // namespace Melmedex.UI.Toolkit.SWF
