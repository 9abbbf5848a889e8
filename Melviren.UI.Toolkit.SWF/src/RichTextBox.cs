using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.SD;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;


namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// The RichTextBox control.
    /// </summary>
    public class RichTextBox : Control, IRichTextBox
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RichTextBox()
        {
            // ModifiedRichTextBox is used rather than the plain rich text box so that scroll bar
            // scroll and value-changed events can be subscribed to below.
            _textBox = new ModifiedRichTextBox();
            // With URL detection off, text that looks like a link is shown as ordinary text and is
            // not reformatted.
            _textBox.DetectUrls = false;

            _textBox.TextChanged += new EventHandler(OnTextChanged);

            _textBox.VScrollBarScroll += new EventHandler(OnVScrollBarScroll);
            _textBox.HScrollBarScroll += new EventHandler(OnHScrollBarScroll);

            _textBox.VScrollBarValueChanged += new EventHandler(OnVScrollBarValueChanged);
            _textBox.HScrollBarValueChanged += new EventHandler(OnHScrollBarValueChanged);

            // Runs after _textBox exists and its handlers are attached, because the base class
            // works through InternalSWFControl, which returns _textBox.
            this.InitializeControl();
        }

        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// Get/Set VScrollBarValue
        /// </summary>
        public int VScrollBarValue
        {
            get
            {
                return _textBox.VScrollBarValue;
            }
            set
            {
                _textBox.VScrollBarValue = value;
            }
        }

        /// <summary>
        /// Get/Set HScrollBarValue
        /// </summary>
        public int HScrollBarValue
        {
            get
            {
                return _textBox.HScrollBarValue;
            }
            set
            {
                _textBox.HScrollBarValue = value;
            }
        }

        /// <summary>
        /// Get Vscrollbar Maximum value
        /// </summary>
        public int VScrollBarMaximumValue
        {
            get
            {
                return _textBox.VScrollBarMaximumValue;
            }
        }

        /// <summary>
        /// Get Hscrollbar Maximum value
        /// </summary>
        public int HScrollBarMaximumValue
        {
            get
            {
                return _textBox.HScrollBarMaximumValue;
            }
        }

        /// <summary>
        /// Get Vscrollbar Minimum value
        /// </summary>
        public int VScrollBarMinimumValue
        {
            get
            {
                return _textBox.VScrollBarMinimumValue;
            }
        }

        /// <summary>
        /// Get Hscrollbar Minimum value
        /// </summary>
        public int HScrollBarMinimumValue
        {
            get
            {
                return _textBox.HScrollBarMinimumValue;
            }
        }

        /// <summary>
        /// Gets/Sets whether this control is read only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _textBox.ReadOnly;
            }
            set
            {
                // Changing ReadOnly on the native box can repaint it with a default back colour,
                // so the colour is captured first and reapplied afterwards.
                System.Drawing.Color backColor = _textBox.BackColor;
                _textBox.ReadOnly = value;
                _textBox.BackColor = backColor;
            }
        }

        /// <summary>
        /// Gets/Sets the text to be displayed in the text box.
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
        /// Gets/Sets whether this control should have border or not,
        /// </summary>
        public BorderStyle BorderStyle
        {
            get
            {
                return MiscFunctions.ConvertSWFBorderStyle(_textBox.BorderStyle);
            }
            set
            {
                _textBox.BorderStyle = MiscFunctions.ConvertMelvirenBorderStyle(value);
            }
        }

        /// <summary>
        /// Gets/Sets whether the text should be wrapped or not.
        /// </summary>
        public bool WordWrap
        {
            get
            {
                return _textBox.WordWrap;
            }

            set
            {
                _textBox.WordWrap = value;
            }
        }

        /// <summary>
        /// Gets/Sets the starting position of text selected in the text box.
        /// </summary>
        public int SelectionStart
        {
            get
            {
                return _textBox.SelectionStart;
            }
            set
            {
                _textBox.SelectionStart = value;
            }

        }

        /// <summary>
        /// Gets/Sets the number of characters selected in text box.
        /// </summary>
        public int SelectionLength
        {
            get
            {
                return _textBox.SelectionLength;
            }
            set
            {
                _textBox.SelectionLength = value;
            }
        }

        /// <summary>
        /// Gets/Sets the font of the selected text in the rich textbox, or SelectionStart (which ever is the most).
        /// </summary>
        public IFont SelectionFont
        {
            get
            {
                // This getter reads SelectionFont, falling back to the whole control's Font when the
                // selection holds more than one font. Each call wraps the font in
                // a new Font object.
                return new Font(_textBox.SelectionFont ?? _textBox.Font);
            }

            set
            {
                // Only the SWF Font wrapper carries the native font in InternalObject. Any other
                // IFont, or null, fails the cast and is rejected.
                Font font = value as Font;

                if (font is null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Font type.");
                }

                _textBox.SelectionFont = font.InternalObject;
            }
        }

        /// <summary>
        /// Gets/Sets the text colour of the selected text in the rich textbox, or SelectionStart (which ever is the most)
        /// </summary>
        public Melmedex.Utilities.Color SelectionColor
        {
            get
            {
                return DrawingFunctions.ConvertSDColor(_textBox.SelectionColor);
            }

            set
            {
                _textBox.SelectionColor = DrawingFunctions.ConvertMelvirenColor(value);
            }
        }

        /// <summary>
        ///  Gets/Sets the horizontal alignment of the selected text in the rich textbox, or SelectionStart (which ever is the most)
        /// </summary>
        public HorizontalAlignment SelectionAlignment
        {
            get
            {
                return AlignmentFunctions.ConvertSWFHorizontalAlignmentToMelvirenHorizontalAlignment(_textBox.SelectionAlignment);
            }

            set
            {
                _textBox.SelectionAlignment = AlignmentFunctions.ConvertMelvirenHorizontalAlignmentToSWFHorizontalAlignment(value);
            }
        }

        /// <summary>
        /// Gets the length of text of RichTextBox
        /// </summary>
        public int TextLength
        {
            get
            {
                return _textBox.TextLength;
            }
        }

        /// <summary>
        /// Gets/Sets the zoom factor of rich text box
        /// </summary>
        public float ZoomFactor
        {
            get
            {
                return _textBox.ZoomFactor;
            }
            set
            {
                _textBox.ZoomFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets which scroll bars should appear in a text box
        /// </summary>
        public RichTextBoxScrollBars ScrollBarPolicy
        {
            get
            {
                return MiscFunctions.ConvertSWFRichTextBoxScrollBars(_textBox.ScrollBars);
            }

            set
            {
                _textBox.ScrollBars = MiscFunctions.ConvertMelvirenRichTextBoxScrollBars(value);
            }
        }

        /// <summary>
        /// Gets or sets whether the tab key is considered an input key (intended for a text editing operation)
        /// </summary>
        public bool IsTabAnInputKey
        {
            get
            {
                return _textBox.IsTabAnInputKey;
            }

            set
            {
                _textBox.IsTabAnInputKey = value;
            }
        }


        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Suspends visual layout of underlying control
        /// </summary>
        public void SuspendLayout()
        {
            _textBox.SuspendLayout();
        }

        /// <summary>
        /// Resumes visual layout of underlying control
        /// </summary>
        public void ResumeLayout()
        {
            _textBox.ResumeLayout();
        }

        /// <summary>
        /// Prevent text box from drawing its edit area. Calls to BeginUpdate() to prevent window
        /// from being redrawn until EndUpdate() is called, so can optimize at points when need to make
        /// many changes and efficiency is important.
        /// </summary>
        public void BeginUpdate()
        {
            _textBox.BeginUpdate();
        }

        /// <summary>
        /// Resumes text box to draw its edit area. Calls to EndUpdate() to force drawing of control in updated state.
        /// </summary>
        public void EndUpdate()
        {
            _textBox.EndUpdate();
        }

        /// <summary>
        /// Appends text to text box.
        /// </summary>
        /// <param name="text">Appended text</param>
        public void AppendText(string text)
        {
            _textBox.AppendText(text);
        }

        /// <summary>
        /// Insert text at the position of the insertion cursor.
        /// </summary>
        /// <param name="text">Text inserted</param>
        public void InsertText(string text)
        {
            // Inserts at SelectionStart and ignores SelectionLength, so selected text is kept
            // rather than replaced. Assigning Text rebuilds the whole content, which raises
            // TextChanged once and drops existing formatting. A null text argument leaves the
            // content unchanged.
            _textBox.Text = _textBox.Text.Insert(_textBox.SelectionStart, text);
        }

        /// <summary>
        /// Disposes of underlying control and resources used by it
        /// </summary>
        public override void Dispose()
        {
            // Only the native box is disposed; the callback reference stays set.
            _textBox.Dispose();
        }


        #endregion // Public Methods

        #region SWF Specific Methods

        /// <summary>
        /// SWF Specific Method. For internal(SWF) use only.
        /// </summary>
        /// <param name="obj">The callback object.</param>
        public void SetCallbackObject(IRichTextBoxCallback obj)
        {
            // Passing null is allowed; every handler checks for a null callback and then skips
            // forwarding.
            _callbackObj = obj;
        }

        #endregion // SWF Specific Methods

        #region Internal Properties

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get
            {
                return _textBox;
            }
        }

        #endregion // Internal Properties      
      
        #region Fields

        private ModifiedRichTextBox _textBox;
        private IRichTextBoxCallback _callbackObj;

        /// <summary>
        /// The last scroll positions reported, so each scroll event can carry old and new values.
        /// Both start at zero, so the first event reports 0 as its old value.
        /// </summary>
        private int _previousVScrollValue;
        private int _previousHScrollValue;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The control's callback object.
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }
            

        #endregion // Properties

        #region Events Handlers

        /// <summary>
        /// Event handler for TextChanged event.
        /// </summary>
        /// <param name="sender">Object invoking this event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnTextChanged(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnTextChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Event handler for MouseWheel event.
        /// </summary>
        /// <param name="sender">Object invoking this event.</param>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnMouseWheel(MouseFunctions.ConvertSWFWheelEvent(e));
            }
        }

        /// <summary>
        /// Event Handler for the VScrollBarScroll event.
        /// </summary>
        /// <param name="sender">Object invoking this event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnVScrollBarScroll(object sender, System.EventArgs e)
        {
            // Returning early also skips updating _previousVScrollValue. A callback set later will
            // therefore see an old value from before it was attached.
            if (_callbackObj is null)
                return;

            int val = _textBox.VScrollBarValue;

            RichTextBoxScrollBarScrollEventArgs args = new RichTextBoxScrollBarScrollEventArgs(_previousVScrollValue, val);

            _callbackObj.OnVScrollBarScroll(args);

            // Updated only after the callback returns. This means the next event's old value is
            // this event's new value, for example 0 to 40 and then 40 to 55.
            _previousVScrollValue = val;
        }

        /// <summary>
        /// Event Handler for the HScrollBarScroll event.
        /// </summary>
        /// <param name="sender">Object invoking this event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnHScrollBarScroll(object sender, System.EventArgs e)
        {
            if (_callbackObj is null)
                return;

            // Reads the live position after the scroll has happened, rather than any value carried
            // in the event arguments.
            int val = _textBox.HScrollBarValue;

            RichTextBoxScrollBarScrollEventArgs args = new RichTextBoxScrollBarScrollEventArgs(_previousHScrollValue, val);

            _callbackObj.OnHScrollBarScroll(args);

            // Updated after the callback, so consecutive horizontal events chain their old and new
            // values, in the same way as the vertical handler.
            _previousHScrollValue = val;
        }

        /// <summary>
        /// Event Handler for the VScrollBarValueChanged event. 
        /// </summary>
        /// <param name="sender">Object invoking this event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnVScrollBarValueChanged(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                // Reports the current position through the public property, which reads the native
                // box at the time of the event.
                _callbackObj.OnVScrollBarValueChanged(new ScrollBarValueChangedEventArgs(VScrollBarValue));
            }
        }

        /// <summary>
        /// Event Handler for the HScrollBarValueChanged event. 
        /// </summary>
        /// <param name="sender">Object invoking this event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnHScrollBarValueChanged(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnHScrollBarValueChanged(new ScrollBarValueChangedEventArgs(HScrollBarValue));
            }
        }

        #endregion // Events Handlers
    }
}
