using System;

using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
    /// <summary>
    /// A single checkbox. Multiple checkboxes can be placed on a single form, 
    /// but they may not be connected together to have the "radio button" behavior.
    ///
    /// Can only be checked, unchecked or indeterminate
    /// 
    /// <para>Example code:</para>
    /// 
    /// \snippet ControlExamples.cs %CheckBox Example
    /// </summary>
    /// \ingroup InputControls
    /// \sa InputControls
    [Published]
    public class CheckBox : UserControl
    {
        /// <summary>
        /// Label text as set. Never null, because the setter turns null into an empty string.
        /// </summary>
        private string _text;
        private CheckState _checkState;
        private bool _threeState;
        /// <summary>
        /// Set only when the left button goes down on the box or the label's focus rectangle. Paint
        /// uses it with _cursorInControlBounds to draw the pressed look.
        /// </summary>
        private bool _leftMouseButtonDownOnCheckBox;
        /// <summary>
        /// Tracks whether the pointer is inside the control. A release toggles the box only while
        /// this is true.
        /// </summary>
        private bool _cursorInControlBounds;
        private bool _spacebarDownOnCheckBox;
        /// <summary>
        /// One pixel on each side between the measured label and the dotted focus rectangle. It is
        /// also added into the preferred size.
        /// </summary>
        private Padding _focusRectanglePadding;
        /// <summary>
        /// 13x13 matches the fixed pixel offsets in OnPaint, which reach from 0 to 12. Changing
        /// these without those offsets misaligns the drawing.
        /// </summary>
        private static int CHECKBOX_HEIGHT = 13;
        private static int CHECKBOX_WIDTH = 13;
        protected const int PADDING_BETWEEN_TEXT_AND_CHECKBOX = 6;
        /// <summary>
        /// Labels measured narrower than this on one line are not wrapped when no width is given.
        /// </summary>
        private const int TEXT_WRAP_AT_WIDTH = 180;
        /// <summary>
        /// Upper bound on the wrap width search in GetPreferredTextSize.
        /// </summary>
        private const int TEXT_MAX_PREFERRED_LINE_WIDTH = 400;

        /// <summary>
        /// Happens when the checkbox is checked or unchecked.
        /// </summary>
        [Published]
        public event EventDelegate CheckStateChanged;

        /// <summary>
        /// Default constructor
        /// </summary>
        [Published]
        public CheckBox()
        {
            _text = string.Empty;
            _focusRectanglePadding = new Padding(1, 1, 1, 1);
        }

        /// <summary>
        /// Constructor that sets the checkbox text.
        /// </summary>
        /// <param name="text">the text for the check box label</param>
        [Published]
        public CheckBox(string text) : this()
        {
            this.Text = text;
        }

        /// <summary>
        /// The text on the checkbox label.
        /// 
        /// Will change max width of the checkbox based on font if it exceeds 
        /// the limit specified by TEXT_MAX_PREFERRED_LINE_WIDTH.
        /// 
        /// Will also wrap the text to a new line if it exceeds the limit 
        /// specified by TEXT_WRAP_AT_WIDTH.
        /// 
        /// Ampersands are used to identify mnemonics in the text. Under the
        /// Classic Theme, double ampersands are rendered as a single ampersand.
        /// </summary>
        /// <value>The text on the checkbox label.</value>
        [Published]
        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                // Null is stored as an empty string, so Text.Length is always safe to read
                // elsewhere.
                if (value == null)
                    value = string.Empty;

                // Assigning the same text again does not recompute the mnemonic.
                if (this.Text != value)
                {
                    _text = value;

                    // Mnemonics are defined with single ampersands
                    int index = _text.IndexOf("&");
                    // Only the first ampersand is examined. For "&&x" the next character is
                    // another ampersand, so no mnemonic is set and the rest is not searched. A
                    // trailing "&" also clears the mnemonic.
                    if (index > -1 && 
                        (index + 1) < _text.Length &&
                        _text.Substring(index + 1, 1) != "&")
                    {
                        SetMnemonic((char.Parse(_text.Substring(index + 1, 1))));
                    }
                    else
                    {
                        // '\0' clears any mnemonic left over from earlier text.
                        SetMnemonic('\0');
                    }
                }
            }
        }

        /// <summary>
        /// If getting, returns true if the checkbox is currently checked,
        /// otherwise false. If setting, causes the checkstate of the checkbox
        /// to change.
        /// </summary>
        [Published]
        public bool IsChecked
        {
            get
            {
                // Indeterminate counts as checked here, so OnPaint draws the tick for both states.
                return this.CheckState != CheckState.Unchecked;
            }

            set
            {
                // Setting true while Indeterminate changes nothing, because IsChecked is already
                // true.
                if (value != this.IsChecked)
                {
                    this.CheckState = value ? 
                        CheckState.Checked : CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// Gets or sets the check state of the checkbox.
        /// Will toggle only between checked and unchecked if 
        /// the control does not have three states.
        /// 
        /// Possible values are Checked, Unchecked or Indeterminate.
        /// 
        /// Indeterminate is also known as 'The third state'. The indeterminate
        /// state will only be entered from unchecked via a CheckState.Indeterminate
        /// set by the development or via a click by the user if the HasThreeStates 
        /// property is set to true.
        /// </summary>
        [Published]
        public CheckState CheckState
        {
            get
            {
                return _checkState;
            }

            set
            {
                // The event fires only on a real change. Repeated assignments raise nothing.
                if (value != this.CheckState)
                {
                    // The field is updated before the event is raised, so handlers read the new
                    // state.
                    _checkState = value;
                    OnCheckStateChanged(new EventArgs());
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// If set to true when the user toggles the check box, the check box will cycle 
        /// through the following sequence: Unchecked -> Indeterminate -> Checked.
        /// If set to false when the user toggles the check box, the check box will toggle
        /// between checked and unchecked only.
        /// </summary>
        [Published]
        public bool HasThreeStates
        {
            get
            {
                return _threeState;
            }

            set
            {
                if (value != this.HasThreeStates)
                {
                    _threeState = value;

                    // Turning off three-state mode moves an Indeterminate box to Unchecked, which
                    // raises CheckStateChanged.
                    if (!_threeState && this.CheckState == CheckState.Indeterminate)
                        this.CheckState = CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// The preferred size of the control. Unlike most controls, it is not defined in
        /// terms of maximum and minimum width. 
        /// 
        /// If there is any text, the maximum width of the text will be a set value, then the 
        /// string will be wrapped and the height gets length to compensate for the text wrap.
        /// 
        /// The minimum height and width of the check box are defined.
        /// </summary>
        [Published]
        public override Size PreferredSize
        {
            get
            {
                // -1 means no width limit, which lets GetPreferredTextSize pick its own wrap
                // width.
                return GetPreferredSize(-1);
            }
        }

        /// <summary>
        /// Gets the preferred height of the control for the given width.
        /// </summary>
        /// <param name="width">the width that the control will have</param>
        /// <returns>the entire height that the control will have during
        /// the layout process if it were to have given width</returns>
        [Published]
        public override int GetPreferredHeightForWidth(int width)
        {
            return GetPreferredSize(width).Height;
        }

        /// <summary>
        /// Event handler fro the CheckStateChanged event that is called when
        /// the CheckState has changed.
        /// </summary>
        /// <param name="args">an event argument describing what CheckState was changed and to what value</param>
        [Published]
        protected virtual void OnCheckStateChanged(EventArgs args)
        {
            if (CheckStateChanged != null)
            {
                CheckStateChanged(this, args);
            }
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the mouse button event data</param>
        [Published]
        protected override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);

            if (args.Button == MouseButton.Left)
            {
                // Presses on the label's focus rectangle also count, so clicking the text toggles
                // the box as well.
                if (CheckBoxBounds.Contains(args.Location) || FocusRectangleBounds.Contains(args.Location))
                {
                    _leftMouseButtonDownOnCheckBox = true;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the mouse button event data</param>
        [Published]
        protected override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);

            if (_leftMouseButtonDownOnCheckBox && args.Button == MouseButton.Left)
            {
                // The flag is cleared on every left release, so a later release needs a new press.
                _leftMouseButtonDownOnCheckBox = false;

                if (CheckBoxBounds.Contains(args.Location) || FocusRectangleBounds.Contains(args.Location))
                {
                    // Dragging out of the control and releasing cancels the toggle but still
                    // repaints to remove the pressed look.
                    if (_cursorInControlBounds)
                    {
                        ToggleCheckBox();
                    }
                    else
                    {
                        Invalidate();
                    }
                }
                else
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the empty event data</param>
        [Published]
        protected override void OnMouseEnter(EventArgs args)
        {
            base.OnMouseEnter(args);

            _cursorInControlBounds = true;

            if (_leftMouseButtonDownOnCheckBox)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the empty event data</param>
        [Published]
        protected override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);

            _cursorInControlBounds = false;

            if (_leftMouseButtonDownOnCheckBox)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the mouse data</param>
        [Published]
        protected override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);

            // Mouse capture keeps move events coming after the pointer leaves, so bounds are
            // recomputed here and don't rely only on enter and leave events.
            bool newStatus = new Rectangle(Point.Empty, this.Size).Contains(args.Location);

            if (!newStatus && _cursorInControlBounds)
            {
                _cursorInControlBounds = false;
                Invalidate();
            }
            else if (newStatus && !_cursorInControlBounds)
            {
                _cursorInControlBounds = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the key data</param>
        [Published]
        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            if (args.KeyCode == Keys.Space)
            {
                _spacebarDownOnCheckBox = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the key data</param>
        [Published]
        protected override void OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);

            // Toggles on key release, not press, so holding Space shows the pressed state without
            // changing the value.
            if (_spacebarDownOnCheckBox && args.KeyCode == Keys.Space)
            {
                _spacebarDownOnCheckBox = false;

                ToggleCheckBox();
            }
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the empty event data</param>
        [Published]
        protected override void OnGotFocus(EventArgs args)
        {
            base.OnGotFocus(args);

            Invalidate();
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the empty event data</param>
        [Published]
        protected override void OnLostFocus(EventArgs args)
        {
            base.OnLostFocus(args);

            Invalidate();
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the empty event data</param>
        [Published]
        protected override void OnMnemonicTriggered(EventArgs args)
        {
            base.OnMnemonicTriggered(args);

            // Focus comes first so the focus rectangle is drawn when the toggle repaints.
            if (!Focused)
            {
                Focus();
            }

            ToggleCheckBox();
        }

        /// <summary>
        /// Event handler for the base class event that is called when the control needs to be 
        /// redrawn.  
        /// 
        /// It paints both the checkbox and the focus rectangle, see \ref InputControlGraphicalCharacteristics
        /// for more info.
        /// </summary>
        /// <param name="args">a Graphics object that can be used to paint the control</param>
        [Published]
        protected override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);

            Rectangle checkBoxBounds = CheckBoxBounds;
            ClassicTheme.DrawCheckBox(args.Graphics, checkBoxBounds.Location,
                this.CheckState, this.Enabled);

            Point checkBoxLocation = checkBoxBounds.Location;

            // Bevel edges are drawn from the box origin. Offsets 0 to 12 cover the whole 13x13
            // cell.
            Point[] normalShadowPoints = new Point[]
            {
                Point.Offset(checkBoxLocation, 0, 11),
                Point.Offset(checkBoxLocation, 0, 0),
                Point.Offset(checkBoxLocation, 11, 0)
            };

            Point[] normalDarkshadowPoints = new Point[]
            {
                Point.Offset(checkBoxLocation, 1, 10),
                Point.Offset(checkBoxLocation, 1, 1),
                Point.Offset(checkBoxLocation, 10, 1)
            };

            Point[] normalLightPoints = new Point[]
            {
                Point.Offset(checkBoxLocation, 1, 11),
                Point.Offset(checkBoxLocation, 11, 11),
                Point.Offset(checkBoxLocation, 11, 1)
            };

            Point[] outerDarkPoints = new Point[]
            {
                Point.Offset(checkBoxLocation, 0, 12),
                Point.Offset(checkBoxLocation, 12, 12),
                Point.Offset(checkBoxLocation, 12, 0)
            };

            Pen normalShadowPen = new Pen(new Color(128, 128, 128));
            args.Graphics.DrawPolygon(normalShadowPen, normalShadowPoints);
            normalShadowPen.Dispose();

            Pen normalDarkShadowPen = new Pen(new Color(64, 64, 64));
            args.Graphics.DrawPolygon(normalDarkShadowPen, normalDarkshadowPoints);
            normalDarkShadowPen.Dispose();

            // Normal White line drawing code
            Pen outlineLightPen = new Pen(new Color(255, 255, 255));
            args.Graphics.DrawPolygon(outlineLightPen, outerDarkPoints);
            outlineLightPen.Dispose();
            
            Pen normalLightPen = new Pen(new Color(234, 229, 220));
            args.Graphics.DrawPolygon(normalLightPen, normalLightPoints);
            normalLightPen.Dispose();

            SolidBrush windowBackgroundBrush;
            if (this.Enabled)
            {
                // Shows the pressed fill while Space is held, or while the left button is down
                // with the pointer still inside.
                windowBackgroundBrush = new SolidBrush(_spacebarDownOnCheckBox || (_leftMouseButtonDownOnCheckBox && _cursorInControlBounds) ? new Color(234, 229, 220) : new Color(255, 255, 255));
            }
            else
            {
                windowBackgroundBrush = new SolidBrush(new Color(234, 229, 220));
            }
            // The 9x9 interior at offset (2,2) sits just inside the two-pixel bevel.
            args.Graphics.FillRectangle(windowBackgroundBrush,
                new Rectangle(Point.Offset(checkBoxLocation, 2, 2), new Size(9, 9))); // I - 4: FillRect (2,2 - 9,9);
            windowBackgroundBrush.Dispose();

            // Dotted vertical lines on alternate columns give the 50 percent pattern for
            // Indeterminate. The tick is drawn on top of it afterwards.
            if (this.CheckState == CheckState.Indeterminate)
            {
                Pen fillPattern50PercentPen = new Pen(new Color(212, 208, 200));
                fillPattern50PercentPen.DashStyle = DashStyle.Dot;  

                args.Graphics.DrawLine(fillPattern50PercentPen, Point.Offset(checkBoxLocation, 2, 2), Point.Offset(checkBoxLocation, 2, 11)); // III - 7: Line (2,2 - 2,11)
                args.Graphics.DrawLine(fillPattern50PercentPen, Point.Offset(checkBoxLocation, 3, 3), Point.Offset(checkBoxLocation, 3, 10)); // III - 8: Line (3,3 - 3,10)

                args.Graphics.DrawLine(fillPattern50PercentPen, Point.Offset(checkBoxLocation, 4, 2), Point.Offset(checkBoxLocation, 4, 11)); // III - 9: Line (4,2 - 4,11)
                args.Graphics.DrawLine(fillPattern50PercentPen, Point.Offset(checkBoxLocation, 5, 3), Point.Offset(checkBoxLocation, 5, 10)); // III - 10: Line (5,3 - 5,10)

                args.Graphics.DrawLine(fillPattern50PercentPen, Point.Offset(checkBoxLocation, 6, 2), Point.Offset(checkBoxLocation, 6, 11)); // III - 11: Line (6,2 - 6,11)
                args.Graphics.DrawLine(fillPattern50PercentPen, Point.Offset(checkBoxLocation, 7, 3), Point.Offset(checkBoxLocation, 7, 10)); // III - 12: Line (7,3 - 7,10)

                args.Graphics.DrawLine(fillPattern50PercentPen, Point.Offset(checkBoxLocation, 8, 2), Point.Offset(checkBoxLocation, 8, 11)); // III - 13: Line (8,2 - 8,11)
                args.Graphics.DrawLine(fillPattern50PercentPen, Point.Offset(checkBoxLocation, 9, 3), Point.Offset(checkBoxLocation, 9, 10)); // III - 14: Line (9,3 - 9,10)

                args.Graphics.DrawLine(fillPattern50PercentPen, Point.Offset(checkBoxLocation, 10, 2), Point.Offset(checkBoxLocation, 10, 11)); // III - 15: Line (10,2 - 10,11)

                fillPattern50PercentPen.Dispose();
            }
            if (IsChecked)
            {
                // The tick is gray when Indeterminate or disabled, and black otherwise.
                Pen graphicColorPen = new Pen(
                    (this.CheckState == CheckState.Indeterminate || !this.Enabled) ? 
                   new Color(128, 128, 128) : new Color(0, 0, 0));

                args.Graphics.DrawLine(graphicColorPen, Point.Offset(checkBoxLocation, 3, 5), Point.Offset(checkBoxLocation, 3, 7)); // II - 7: Line (3,5 - 3,7)
                args.Graphics.DrawLine(graphicColorPen, Point.Offset(checkBoxLocation, 4, 6), Point.Offset(checkBoxLocation, 4, 8)); // II - 8: Line (4,6 - 4,8) 
                args.Graphics.DrawLine(graphicColorPen, Point.Offset(checkBoxLocation, 5, 7), Point.Offset(checkBoxLocation, 5, 9)); // II - 9: Line (5,7 - 5,9)
                args.Graphics.DrawLine(graphicColorPen, Point.Offset(checkBoxLocation, 6, 6), Point.Offset(checkBoxLocation, 6, 8)); // II - 10: Line (6,6 - 6,8)
                args.Graphics.DrawLine(graphicColorPen, Point.Offset(checkBoxLocation, 7, 5), Point.Offset(checkBoxLocation, 7, 7)); // II - 11: Line (7,5 - 7,7)
                args.Graphics.DrawLine(graphicColorPen, Point.Offset(checkBoxLocation, 8, 4), Point.Offset(checkBoxLocation, 8, 6)); // II - 12: Line (8,4 - 8,6)
                args.Graphics.DrawLine(graphicColorPen, Point.Offset(checkBoxLocation, 9, 3), Point.Offset(checkBoxLocation, 9, 5)); // II - 13: Line (9,3 - 9,5)

                graphicColorPen.Dispose();
            }

            if (this.Text.Length != 0)
            {
                StringFormat format = new StringFormat();
                format.VerticalAlignment = StringAlignment.Center;
                format.HorizontalAlignment = StringAlignment.Near;
                format.WrapMode = WordWrap.WordWrap;

                Pen pen;
                if(this.Enabled)
                {
                    pen = new Pen(this.ForeColor);
                }
                else
                {
                    pen = new Pen(Utilities.Palette.Gray);
                    // When disabled, a white copy is drawn one pixel down and to the right first,
                    // so the gray text appears embossed.
                    TextRenderer.DrawText(args.Graphics, Pens.White, this.Font, Rectangle.Offset(TextBounds, 1, 1), format, this.Text, true);
                }
                
                TextRenderer.DrawText(args.Graphics, pen, this.Font, TextBounds, format, this.Text, true);


                pen.Dispose();
                format.Dispose();

                // The focus rectangle is drawn only when there is text. A box without a label
                // never shows focus.
                if (Focused)
                {
                    Pen grayPen = new Pen(Utilities.Palette.Black);
                    grayPen.DashStyle = DashStyle.Dot;

                    args.Graphics.DrawRectangle(grayPen, FocusRectangleBounds);

                    grayPen.Dispose();
                }
            }
        }

        private Rectangle CheckBoxBounds
        {
            get
            {
                Rectangle clientArea = new Rectangle(Point.Empty, Bounds.Size);
                int checkBoxX = clientArea.X + ((clientArea.Width - CHECKBOX_WIDTH) / 2);
                int checkBoxY = clientArea.Y + ((clientArea.Height - CHECKBOX_HEIGHT) / 2);

                if (!string.IsNullOrEmpty(this.Text))
                {
                    // With text, the box moves left by half the label span so that box plus label
                    // is centred as a group. It is then clamped at 0.
                    checkBoxX = checkBoxX - ((TextBounds.Width + PADDING_BETWEEN_TEXT_AND_CHECKBOX) / 2);
                }

                if (checkBoxX < clientArea.X)
                    checkBoxX = clientArea.X;

                if (checkBoxY < clientArea.Y)
                    checkBoxY = clientArea.Y;

                return new Rectangle(checkBoxX, checkBoxY, CHECKBOX_WIDTH, CHECKBOX_HEIGHT);
            }
        }

        private Rectangle FocusRectangleBounds
        {
            get
            {
                Size controlSize = Size;

                Rectangle textBounds = TextBounds;
                FontMetrics fontMetrics = new FontMetrics(this);
                fontMetrics.UseGdiOnSwf = true;

                // Ampersands are removed before measuring, so the rectangle fits the drawn text
                // and not the mnemonic markers.
                SizeF preferredSize = fontMetrics.MeasureString(this.Text.Replace("&", string.Empty), this.Font, textBounds.Width);
                fontMetrics.Dispose();

                int x = textBounds.Location.X - _focusRectanglePadding.Left;
                int y = textBounds.Location.Y - _focusRectanglePadding.Top;
                int width = (int)preferredSize.Width + _focusRectanglePadding.Left + _focusRectanglePadding.Right;
                int height = (int)preferredSize.Height + _focusRectanglePadding.Top + _focusRectanglePadding.Bottom;

                // The rectangle is clipped to stay one pixel inside the control's right and bottom
                // edges.
                if (x + width > controlSize.Width - 1)
                    width = controlSize.Width - 1 - x;

                if (y < 0)
                    y = 0;

                if (y + height > controlSize.Height - 1)
                    height = controlSize.Height - 1 - y;

                return new Rectangle(x, y, width, height);
            }
        }

        private Rectangle TextBounds
        {
            get
            {
                if (this.Text.Length == 0)
                    return Rectangle.Empty;

                Size controlSize = this.Size;

                // The label always starts at x = 19 (13 + 6), measured from the control's left
                // edge and not from the centred box position.
                int textX = CHECKBOX_WIDTH + PADDING_BETWEEN_TEXT_AND_CHECKBOX;
                int textWidth = controlSize.Width - textX - _focusRectanglePadding.Right;

                FontMetrics fontMetrics = new FontMetrics(this);
                fontMetrics.UseGdiOnSwf = true;

                SizeF preferredSize = fontMetrics.MeasureString(this.Text.Replace("&", string.Empty), this.Font, textWidth);
                fontMetrics.Dispose();

                int singleLineHeight = this.Font.Height;
                if (preferredSize.Height < singleLineHeight)
                    preferredSize.Height = singleLineHeight;

                // One extra pixel of height. For example, a 15-pixel font gives a 16-pixel text
                // block.
                preferredSize.Height += 1;

                // The block is centred vertically, so textY can be negative when the control is
                // shorter than the text.
                int textY = (int)((controlSize.Height - preferredSize.Height) / 2);

                int height = (int)Math.Ceiling(preferredSize.Height);

                return new Rectangle(textX, textY, textWidth, height);
            }
        }

        /// <summary>
        /// Clicks cycle Unchecked to Checked, Checked to Indeterminate (three-state only), and
        /// Indeterminate to Unchecked.
        /// </summary>
        private void ToggleCheckBox()
        {
            switch (this.CheckState)
            {
                case CheckState.Unchecked:
                    this.CheckState = CheckState.Checked;
                    break;
                case CheckState.Indeterminate:
                    this.CheckState = CheckState.Unchecked;
                    break;
                case CheckState.Checked:
                    if (HasThreeStates)
                        this.CheckState = CheckState.Indeterminate;
                    else
                        this.CheckState = CheckState.Unchecked;
                    break;
            }
        }

        private Size GetPreferredSize(int maxWidth)
        {
            int width = CHECKBOX_WIDTH;
            int height = CHECKBOX_HEIGHT;

            if (this.Text.Length > 0)
            {
                // A given width first has the box, gap, focus padding and 2 extra pixels removed.
                // For example, 200 leaves 200 - (13+6+1+1+2) = 177 for text.
                Size preferredTextSize = GetPreferredTextSize(maxWidth == -1 ? maxWidth : maxWidth - (CHECKBOX_WIDTH + PADDING_BETWEEN_TEXT_AND_CHECKBOX + _focusRectanglePadding.Left + _focusRectanglePadding.Right + 2));
                width += PADDING_BETWEEN_TEXT_AND_CHECKBOX + preferredTextSize.Width + _focusRectanglePadding.Left + _focusRectanglePadding.Right + 2;
                // The height covers the box or the padded text, whichever is taller.
                int preferredTextHeight = preferredTextSize.Height + _focusRectanglePadding.Top + _focusRectanglePadding.Bottom + 2;

                if (height < preferredTextHeight)
                    height = preferredTextHeight;
            }

            return new Size(width, height);
        }

        private Size GetPreferredTextSize(int width)
        {
            FontMetrics fontMetrics = new FontMetrics(this);
            fontMetrics.UseGdiOnSwf = true;

            SizeF size;

            // A caller-given width is used as it is. Wrap width is searched only when the width is
            // unconstrained (-1).
            if (width != -1)
            {
                size = fontMetrics.MeasureString(this.Text.Replace("&", string.Empty), this.Font, width);
                fontMetrics.Dispose();
                return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
            }

            size = fontMetrics.MeasureString(this.Text.Replace("&", string.Empty), this.Font);
            if (size.Width < TEXT_WRAP_AT_WIDTH)
            {
                fontMetrics.Dispose();
                return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
            }

            // The text width is getting too large. We're going to wrap it over several lines.

            // Convert single line height to floating point number
            float singleLineHeight = this.Font.Height;

            // Try wrapping text at different increasing widths in search of
            // the majority of the text fits within the max preferred line width
            // yet each wrapped line fails to include a full word.
            float wrapWidth = TEXT_WRAP_AT_WIDTH - 10;
            // Starting at int.MaxValue makes sure the loop runs at least once.
            float ratioOfTextToWidthOfEachLine = int.MaxValue;
            // The search widens by 10 from 180 until width divided by estimated height falls
            // between 5 and 7, or 400 is reached. For example, text 600 wide on a 15-pixel font at
            // 180 gives 4 lines, 60 high, ratio 3, so it keeps widening.
            while (wrapWidth < TEXT_MAX_PREFERRED_LINE_WIDTH &&
                   (ratioOfTextToWidthOfEachLine < 5 || ratioOfTextToWidthOfEachLine > 7))
            {
                wrapWidth += 10;

                // Calculate the total height assuming text could wrap at the new width
                float totalHeight = (float)Math.Ceiling(size.Width / wrapWidth) * singleLineHeight;

                // Calculate the ratio of the wrap width to the total estimated height
                ratioOfTextToWidthOfEachLine = wrapWidth / totalHeight;
            }

            // The loop can only stop at exactly 400, so this clamp is a safeguard on the bound.
            if (wrapWidth > TEXT_MAX_PREFERRED_LINE_WIDTH)
                wrapWidth = TEXT_MAX_PREFERRED_LINE_WIDTH;

            size = fontMetrics.MeasureString(this.Text.Replace("&", string.Empty), this.Font, (int)wrapWidth);
            fontMetrics.Dispose();
            return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
        }
    }
}
