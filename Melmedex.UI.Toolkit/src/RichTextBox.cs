using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using InternalRichTextBox = Melmedex.UI.Toolkit.Interfaces.IRichTextBox;
using InternalRichTextBoxCallback = Melmedex.UI.Toolkit.Interfaces.IRichTextBoxCallback;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents the Windows Forms rich text box control.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class RichTextBox : Control
    {
        /// <summary>
        /// This adapter passes events from the native box back to the wrapper's protected On*
        /// methods, so subclasses can override them.
        /// </summary>
        private class Callback : Control.ControlCallback, InternalRichTextBoxCallback
        {
            private RichTextBox _callback;
            public Callback(RichTextBox callback)
                : base(callback)
            {
                _callback = callback;
            }
            public void OnTextChanged(EventArgs args)
            {
                _callback.OnTextChanged(args);
            }
            public void OnVScrollBarScroll(RichTextBoxScrollBarScrollEventArgs args)
            {
                _callback.OnVerticalScrollBarScroll(args);
            }
            public void OnHScrollBarScroll(RichTextBoxScrollBarScrollEventArgs args)
            {
                _callback.OnHorizontalScrollBarScroll(args);
            }
            public void OnVScrollBarValueChanged(ScrollBarValueChangedEventArgs args)
            {
                _callback.OnVerticalScrollBarValueChanged(args);
            }
            public void OnHScrollBarValueChanged(ScrollBarValueChangedEventArgs args)
            {
                _callback.OnHorizontalScrollBarValueChanged(args);
            }
        }

        /// <summary>
        /// Occurs when the user presses the ENTER key.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public event EventDelegate EnterKeyPressed;

        /// <summary>
        /// Occurs when the vertical scroll bar value changes with its interaction from the mouse.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public event RichTextBoxScrollBarScrollEventDelegate VerticalScrollBarScroll;

        /// <summary>
        /// Occurs when the horizontal scroll bar value changes with its interaction from the mouse.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public event RichTextBoxScrollBarScrollEventDelegate HorizontalScrollBarScroll;

        /// <summary>
        /// Occurs when the vertical scroll bar value changes regardless of its origin.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public event ScrollBarValueChangedEventDelegate VerticalScrollBarValueChanged;

        /// <summary>
        /// Occurs when the horizontal scroll bar value changes regardless of its origin.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public event ScrollBarValueChangedEventDelegate HorizontalScrollBarValueChanged;

        /// <summary>
        /// Occurs when the Text property value changes.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public event EventDelegate TextChanged;
        /// <summary>
        /// Initializes a new instance of the RichTextBox class.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public RichTextBox()
        {
            // The callback must be set before InitializeControl so that events raised during setup
            // reach this wrapper.
            _textBox = UIFactory.newRichTextBox();
            _textBox.SetCallbackObject(new RichTextBox.Callback(this));

            InitializeControl();
        }

        /// <summary>
        /// Gets or sets the current text in the rich text box.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual string Text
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
        /// Gets or sets the border style of the text box control.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public BorderStyle BorderStyle
        {
            get
            {
                return _textBox.BorderStyle;
            }
            set
            {
                _textBox.BorderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text in the text box is read-only.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public bool IsReadOnly
        {
            get
            {
                return _textBox.ReadOnly;
            }
            set
            {
                _textBox.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rich text box wraps words.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public bool WordWrapEnabled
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
        /// Specifies text insert position or the beginning of a text block selection.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int SelectionStart
        {
            get
            {
                return _textBox.SelectionStart;
            }
            set
            {
                // Negative values are silently ignored, not passed on to the native box and not
                // turned into an error.
                if (value >= 0)
                    _textBox.SelectionStart = value;
            }
        }

        /// <summary>
        /// Specifies the number of characters in a text block selection.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int SelectionLength
        {
            get
            {
                return _textBox.SelectionLength;
            }
            set
            {
                // A negative length is ignored as well, so the selection cannot be extended
                // backwards this way.
                if (value >= 0)
                    _textBox.SelectionLength = value;
            }
        }

        /// <summary>
        /// Selects the alignment on a paragraph.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public HorizontalAlignment SelectionAlignment
        {
            get
            {
                return _textBox.SelectionAlignment;
            }
            set
            {
                _textBox.SelectionAlignment = value;
            }
        }

        /// <summary>
        /// Selects the font of the current text selection or insertion point.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public Font SelectionFont
        {
            get
            {
                Interfaces.Drawing.IFont font = _textBox.SelectionFont;
                // A native font with no Tag gets a new wrapper object on every read. A tagged one
                // returns its stored Font, so reads of it give the same instance.
                if (font.Tag == null)
                {
                    return new Font(font);
                }
                else
                {
                    return font.Tag as Font;
                }
            }
            set
            {
                // A null value throws here because of the InternalObject access.
                _textBox.SelectionFont = value.InternalObject;
            }
        }

        /// <summary>
        /// Selects the text color of the current text selection or insertion point.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public Color SelectionColor
        {
            get
            {
                return _textBox.SelectionColor;
            }
            set
            {
                _textBox.SelectionColor = value;
            }
        }

        /// <summary>
        /// Gets the length of text in the rich text box.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int TextLength
        {
            get
            {
                return _textBox.TextLength;
            }
        }

        /// <summary>
        /// Gets or sets the current position of the rich text box vertical scroll bar.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int VerticalScrollBarValue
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
        /// Gets or sets the current position of the rich text box horizontal scroll bar.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int HorizontalScrollBarValue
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
        /// Gets the maximum value of the rich text box's vertical scroll bar.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int VerticalScrollBarMaximumValue
        {
            get
            {
                return _textBox.VScrollBarMaximumValue;
            }
        }

        /// <summary>
        /// Gets the maximum value of the rich text box's horizontal scroll bar.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int HorizontalScrollBarMaximumValue
        {
            get
            {
                return _textBox.HScrollBarMaximumValue;
            }
        }

        /// <summary>
        /// Gets the minimum value of the rich text box's vertical scroll bar.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int VerticalScrollBarMinimumValue
        {
            get
            {
                return _textBox.VScrollBarMinimumValue;
            }
        }

        /// <summary>
        /// Gets the minimum value of the rich text box's horizontal scroll bar.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int HorizontalScrollBarMinimumValue
        {
            get
            {
                return _textBox.HScrollBarMinimumValue;
            }
        }

        /// <summary>
        /// Gets or sets the display scaling level of the content in the rich text box.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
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
        /// Gets or sets a value determining what type of scroll bars the rich text box has.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public RichTextBoxScrollBars ScrollBarPolicy
        {
            get
            {
                return _textBox.ScrollBarPolicy;
            }
            set
            {
                _textBox.ScrollBarPolicy = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether pressing the TAB key in a multiline text box control types a tab character in the control instead of moving the focus to the next control in the tab order.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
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
        /// <summary>
        /// Temporarily suspends layout logic for the control.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public void SuspendLayout()
        {
            _textBox.SuspendLayout();
        }

        /// <summary>
        /// Resumes usual layout logic.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public void ResumeLayout()
        {
            _textBox.ResumeLayout();
        }

        /// <summary>
        /// Suspends drawing of the rich text box; any changes will not be visible until the EndUpdate's method is called.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public void BeginUpdate()
        {
            _textBox.BeginUpdate();
        }

        /// <summary>
        /// Resumes drawing of the rich text box; changes are visible after calling EndUpdate method.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public void EndUpdate()
        {
            _textBox.EndUpdate();
        }

        /// <summary>
        /// Appends text to the current text of rich text box.
        /// </summary>
        /// <param name="text">Text to add to the current text of rich text box.</param>
        [Melmedex.Utilities.Sdk.Published]
        public virtual void AppendText(string text)
        {
            _textBox.AppendText(text);
        }

        /// <summary>
        /// Inserts text to the current text of rich text box.
        /// </summary>
        /// <param name="text">Text to add to the current text of rich text box.</param>
        public virtual void InsertText(string text)
        {
            _textBox.InsertText(text);
        }

        /// <summary>
        /// Releases all resources used by this control and the referenced internal object.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public override void Dispose()
        {
            //Note this is calling the implicit (internal) IDisposable.Dispose()
            _textBox.Dispose();
        }

        /// <summary>
        /// The base Control class works on the native box through this property.
        /// </summary>
        internal override Interfaces.IControl InternalControl
        {
            get
            {
                return _textBox;
            }
        }

        /// <summary>
        /// Called after the EnterKeyPressed event is raised.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnEnterKeyPressed(EventArgs args)
        {
            // The args passed in are dropped and a fresh EventArgs is raised instead.
            if (EnterKeyPressed != null)
                EnterKeyPressed(this, new EventArgs());
        }

        /// <summary>
        /// Defines the actions to be executed when a key is released.
        /// </summary>
        /// <param name="args">
        /// The <see cref="KeyEventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnKeyUp(KeyEventArgs args)
        {
            // Enter is detected on key release, and EnterKeyPressed fires before the base KeyUp
            // handling.
            if (args.KeyCode == Keys.Enter)
            {
                OnEnterKeyPressed(new EventArgs());
            }

            // Base handling runs after EnterKeyPressed, so KeyUp subscribers see Enter after that
            // event.
            base.OnKeyUp(args);
        }

        /// <summary>
        /// Raises the TextChanged event.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnTextChanged(EventArgs args)
        {
            if (this.TextChanged != null)
            {
                this.TextChanged(this, args);
            }
        }

        protected override void SetControlStylesForCurrentTheme()
        {
            base.SetControlStylesForCurrentTheme();
        }

        /// <summary>
        /// Called after the VerticalScrollBarScroll event is raised.
        /// </summary>
        /// <param name="args">
        /// It contains NewValue (new vertical bar's value)
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnVerticalScrollBarScroll(RichTextBoxScrollBarScrollEventArgs args)
        {
            // Scroll events come from mouse use of the bar; the ValueChanged events below fire for
            // any change, including setting the value in code.
            if (this.VerticalScrollBarScroll != null)
                this.VerticalScrollBarScroll(this, args);
        }

        /// <summary>
        /// Called after the HorizontalScrollBarScroll event is raised.
        /// </summary>
        /// <param name="args">
        /// It contains NewValue (new horizontal bar's value)
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnHorizontalScrollBarScroll(RichTextBoxScrollBarScrollEventArgs args)
        {
            if (this.HorizontalScrollBarScroll != null)
                this.HorizontalScrollBarScroll(this, args);
        }

        /// <summary>
        /// Called after the VerticalScrollBarValueChanged event is raised.
        /// </summary>
        /// <param name="args">
        /// It contains NewValue (new vertical bar's value)
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnVerticalScrollBarValueChanged(ScrollBarValueChangedEventArgs args)
        {
            if (this.VerticalScrollBarValueChanged != null)
                this.VerticalScrollBarValueChanged(this, args);
        }

        /// <summary>
        /// Called after the HorizontalScrollBarValueChanged event is raised.
        /// </summary>
        /// <param name="args">
        /// It contains NewValue (new horizontal bar's value)
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnHorizontalScrollBarValueChanged(ScrollBarValueChangedEventArgs args)
        {
            if (this.HorizontalScrollBarValueChanged != null)
                this.HorizontalScrollBarValueChanged(this, args);
        }
#pragma warning disable 169, 414
        private InternalRichTextBox _textBox;
#pragma warning restore 169, 414
    }
}
