using System;

using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The <see cref="RadioButton"/> control allows the end user to select one option from a group of mutually 
    /// exclusive options
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class RadioButton : UserControl
    {
        /// <summary>
        /// Event that is called when the <see cref="IsChecked"/> state has changed.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public event EventDelegate Toggled;

        /// <summary>
        /// Constructor of the RadioButton
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public RadioButton()
        {
            // An empty string rather than null keeps Text.Length, IndexOf and Replace in the
            // layout and paint code from throwing before any text is assigned.
            _text = string.Empty;
            // One pixel of padding on every side reserves room for the dotted focus frame around
            // the text; TextBounds, FocusRectangleBounds and GetPreferredSize all read it.
            _focusRectanglePadding = new Padding(1, 1, 1, 1);
        }

        /// <summary>
        /// Constructor with the option to enter the text
        /// </summary>
        /// <param name="text">The text of the button</param>
        [Melmedex.Utilities.Sdk.Published]
        public RadioButton(string text) : this()
        {
            // Going through the property rather than the field makes the mnemonic get set from the
            // ampersand in the text.
            this.Text = text;
        }

        /// <summary>
        /// Gets / sets the title text
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public string Text 
        {
            get
            {
                return _text;
            }
            set
            {
                if (this.Text != value)
                {
                    _text = value;

                    // Only the first ampersand is examined. In "&Save" the mnemonic is 'S'; in
                    // "A&&B" the first ampersand is followed by another, so no mnemonic is set.
                    int amperIndex = _text.IndexOf("&");
                    // The index check keeps a trailing "&" from reading past the end of the
                    // string; the doubled "&&" is treated as a literal ampersand, not a mnemonic
                    // marker.
                    if (amperIndex > -1 && amperIndex + 1 < _text.Length &&
                        _text.Substring(amperIndex + 1, 1) != "&")
                    {
                        SetMnemonic(Char.Parse(_text.Substring(amperIndex + 1, 1)));
                    }
                    else
                    {
                        // Clearing with '\0' drops any mnemonic from the previous text when the
                        // new text has none.
                        SetMnemonic('\0');
                    }
                    
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the radio button is in the checked state.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public bool IsChecked 
        {
            get
            {
                return _checked;
            }
            set
            {
                // Assigning the current value does nothing, so Toggled is raised only on a real
                // change.
                if (value != this.IsChecked)
                {
                    if (value)
                    {
                        // Checking goes through the sibling routine so that every other
                        // RadioButton under the same parent is unchecked first.
                        SetSiblingRadioButtonsToFalseAndThisOneTrue();
                    }
                    else
                    {
                        // Unchecking touches only this button, so a group can be left with nothing
                        // checked.
                        _checked = false;
                        this.OnToggled(new EventArgs());
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the preferred size of the radio button
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public override Size PreferredSize
        {
            get
            {
                // -1 means no width limit; GetPreferredTextSize then picks its own wrap width.
                return GetPreferredSize(-1);
            }
        }

        /// <summary>
        /// Returns the preferred height of bounds.Width &lt;= width and the corresponding width.
        /// </summary>
        /// <returns>The preferred height</returns>
        [Melmedex.Utilities.Sdk.Published]
        public override int GetPreferredHeightForWidth(int width)
        {
            return GetPreferredSize(width).Height;
        }

        /// <summary>
        /// Called after the <see cref="Toggled"/> event.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnToggled(EventArgs args)
        {
            if (this.Toggled != null) 
            {
                this.Toggled(this, args);
            }
        }

        /// <summary>
        /// Defines the actions to be executed when a mouse button is pressed over a UI element.
        /// </summary>
        /// <param name="args">
        /// The <see cref="MouseEventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);

            if (args.Button == MouseButton.Left)
            {
                // A press counts only on the circle or the focus frame around the text, not on
                // empty space elsewhere in the control.
                if (RadioButtonBounds.Contains(args.Location)
                    || FocusRectangleBounds.Contains(args.Location))
                {
                    _leftMouseButtonDownOnButton = true;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Called after the <see cref="MouseUp"/> event.
        /// </summary>
        /// <param name="args">
        /// The <see cref="MouseEventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);

            // The release checks the flag, so the press must have started on the button; a drag in
            // from outside does not check it.
            if (_leftMouseButtonDownOnButton && args.Button == MouseButton.Left)
            {
                // The flag is cleared on any left release; only a release on the circle or text
                // frame can check the button, elsewhere the pressed look is just repainted away.
                _leftMouseButtonDownOnButton = false;
                if (!(RadioButtonBounds.Contains(args.Location)
                    || FocusRectangleBounds.Contains(args.Location)))
                {
                    Invalidate();
                }
                else
                {
                    // If the pointer has left the control, the release only repaints and the
                    // checked state is unchanged.
                    if (_cursorInControlBounds)
                    {
                        SetSiblingRadioButtonsToFalseAndThisOneTrue();
                    }
                    else
                    {
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// When the mouse pointer enters this control, the
        /// framework calls this method to process the
        /// mouse event.
        /// </summary>
        /// <param name="args">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnMouseEnter(EventArgs args)
        {
            base.OnMouseEnter(args);

            // While the left button is held down on the radio button, moving back over the control
            // restores the pressed look, hence the repaint.
            _cursorInControlBounds = true;
            
            if (_leftMouseButtonDownOnButton)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// When the mouse pointer exits leaves this control, the
        /// framework calls this method to process the
        /// mouse event.
        /// </summary>
        /// <param name="args">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);

            _cursorInControlBounds = false;

            if (_leftMouseButtonDownOnButton)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Defines the actions to be executed when mouse moves over a UI element.
        /// </summary>
        /// <param name="args">
        /// The <see cref="MouseEventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);

            // Hit testing is done here in client coordinates, because enter and leave events can
            // lag while a button is held.
            bool contained = new Rectangle(Point.Empty, this.Size).Contains(args.Location);

            // Repaints only when the inside/outside state flips, not on every move.
            if (!contained && _cursorInControlBounds)
            {
                _cursorInControlBounds = false;
                Invalidate();
            }
            else if (contained && !_cursorInControlBounds)
            {
                _cursorInControlBounds = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Defines the actions to be executed when a key is pressed.
        /// </summary>
        /// <param name="args">
        /// The <see cref="KeyEventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            if (args.KeyCode == Keys.Space)
            {
                _spacebarDownOnButton = true;
                Invalidate();
            }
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
            base.OnKeyUp(args);

            if (_spacebarDownOnButton && args.KeyCode == Keys.Space)
            {
                _spacebarDownOnButton = false;
                // Space checks the button on release, not on press, matching the mouse behaviour;
                // it never unchecks.
                SetSiblingRadioButtonsToFalseAndThisOneTrue();
            }
        }

        /// <summary>
        /// Occurs when the control receives focus.
        /// </summary>
        /// <param name="args">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnGotFocus(EventArgs args)
        {
            base.OnGotFocus(args);
            // Repaints on focus changes so the dotted focus frame appears or disappears.
            Invalidate();
        }

        /// <summary>
        /// Occurs when the control loses focus.
        /// </summary>
        /// <param name="args">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnLostFocus(EventArgs args)
        {
            base.OnLostFocus(args);
            Invalidate();
        }

        /// <summary>
        /// Handles the action to be executed when the mnemonic <see cref="Control"/> is triggered.
        /// </summary>
        /// <param name="args">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        [Melmedex.Utilities.Sdk.Published]
        protected override void OnMnemonicTriggered(EventArgs args)
        {
            base.OnMnemonicTriggered(args);

            // A mnemonic moves focus here before checking, so the focus frame follows the
            // selection.
            if (!Focused)
            {
                Focus();
            }

            SetSiblingRadioButtonsToFalseAndThisOneTrue();
        }

        /// <summary>
        /// Called for the <see cref="Paint"/> Event.
        /// </summary>
        /// <param name="args">
        /// The <see cref="PaintEventArgs"/> instance containing the event data.
        /// </param>
        protected override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);

            // The circle is hand-drawn pixel by pixel at a fixed 12x12 size, offset from the
            // top-left of RadioButtonBounds.
            Rectangle bounds = this.RadioButtonBounds;
            Point origin = bounds.Location;

            Point[] outerCirclePoints = new Point[]
            {
                Point.Offset(origin, 1, 9),
                Point.Offset(origin, 1, 8),
                Point.Offset(origin, 0, 7),
                Point.Offset(origin, 0, 4),
                Point.Offset(origin, 1, 3),
                Point.Offset(origin, 1, 2),
                Point.Offset(origin, 2, 1),
                Point.Offset(origin, 3, 1),
                Point.Offset(origin, 4, 0),
                Point.Offset(origin, 7, 0),
                Point.Offset(origin, 8, 1),
                Point.Offset(origin, 9, 1)
            };

            Point[] innerCirclePoints = new Point[]
            {
                Point.Offset(origin, 2, 8),
                Point.Offset(origin, 1, 7),
                Point.Offset(origin, 1, 4),
                Point.Offset(origin, 2, 3),
                Point.Offset(origin, 2, 2),
                Point.Offset(origin, 3, 2),
                Point.Offset(origin, 4, 1),
                Point.Offset(origin, 7, 1),
                Point.Offset(origin, 8, 2),
                Point.Offset(origin, 9, 2)
            };

            Point[] lowerRightLinePoints = new Point[]
            {
                Point.Offset(origin, 2, 9),
                Point.Offset(origin, 3, 9),
                Point.Offset(origin, 4, 10),
                Point.Offset(origin, 7, 10),
                Point.Offset(origin, 8, 9),
                Point.Offset(origin, 9, 9),
                Point.Offset(origin, 9, 8),
                Point.Offset(origin, 10, 7),
                Point.Offset(origin, 10, 4),
                Point.Offset(origin, 9, 3)
            };

            Point[] upperLeftLinePoints = new Point[]
            {
                Point.Offset(origin, 2, 10),
                Point.Offset(origin, 3, 10),
                Point.Offset(origin, 4, 11),
                Point.Offset(origin, 7, 11),
                Point.Offset(origin, 8, 10),
                Point.Offset(origin, 9, 10),
                Point.Offset(origin, 10, 9),
                Point.Offset(origin, 10, 8),
                Point.Offset(origin, 11, 7),
                Point.Offset(origin, 11, 4),
                Point.Offset(origin, 10, 3),
                Point.Offset(origin, 10, 2)
            };

            Point[] fillerPoints = new Point[]
            {
                Point.Offset(origin, 4, 2),
                Point.Offset(origin, 8, 2),
                Point.Offset(origin, 10, 4),
                Point.Offset(origin, 10, 7),
                Point.Offset(origin, 7, 10),
                Point.Offset(origin, 4, 10),
                Point.Offset(origin, 2, 7),
                Point.Offset(origin, 2, 4)
            };

            // Each Pen and Brush is disposed right after use because this runs on every repaint.
            Pen outerCirclePen = new Pen(new Color(128, 128, 128));
            args.Graphics.DrawPolygon(outerCirclePen, outerCirclePoints);
            outerCirclePen.Dispose();

            Pen innerCirclePen = new Pen(new Color(64, 64, 64));
            args.Graphics.DrawPolygon(innerCirclePen, innerCirclePoints);
            innerCirclePen.Dispose();

            // The pen variable names do not match their point arrays: the white pen draws
            // upperLeftLinePoints and the light pen draws lowerRightLinePoints.
            Pen lowerRightLinePen = new Pen(new Color(255, 255, 255));
            args.Graphics.DrawPolygon(lowerRightLinePen, upperLeftLinePoints);
            lowerRightLinePen.Dispose();

            Pen upperLeftLinePen = new Pen(new Color(234, 229, 220));
            args.Graphics.DrawPolygon(upperLeftLinePen, lowerRightLinePoints);
            upperLeftLinePen.Dispose();

            SolidBrush backgroundBrush;
            if (Enabled)
            {
                // The background is shaded while pressed: either Space is held, or the left button
                // was pressed on the button and the pointer is still over the control.
                backgroundBrush = new SolidBrush(
                    _spacebarDownOnButton || (_leftMouseButtonDownOnButton && _cursorInControlBounds) ?
                    new Color(234, 229, 220) : new Color(255, 255, 255));
            }
            else
            {
                backgroundBrush = new SolidBrush(
                    new Color(234, 229, 220));
            }
            args.Graphics.FillPolygon(backgroundBrush, fillerPoints);
            backgroundBrush.Dispose();

            // The filled mark is drawn after the background so it stays on top of it.
            if (this.IsChecked)
            {
                Point[] markPoints = new Point[]
                {
                    Point.Offset(origin, 5, 4),
                    Point.Offset(origin, 7, 4),
                    Point.Offset(origin, 8, 5),
                    Point.Offset(origin, 8, 6),
                    Point.Offset(origin, 6, 8),
                    Point.Offset(origin, 5, 8),
                    Point.Offset(origin, 4, 6),
                    Point.Offset(origin, 4, 5)
                };

                SolidBrush markBrush = new SolidBrush(
                    Enabled ? new Color(0, 0, 0) : new Color(128, 128, 128));

                args.Graphics.FillPolygon(markBrush, markPoints);
                markBrush.Dispose();
            }

            // With empty text, TextBounds is empty, so no text or text layout is used.
            if (this.Text.Length != 0)
            {
                StringFormat sf = new StringFormat();
                sf.VerticalAlignment = StringAlignment.Center;
                sf.HorizontalAlignment = StringAlignment.Near;
                sf.WrapMode = WordWrap.Word;

                Pen pen;
                if (Enabled)
                {
                    pen = new Pen(this.ForeColor);
                }
                else
                {
                    pen = new Pen(Utilities.Palette.Gray);
                    // When disabled, a white copy is drawn one pixel down and right first, then
                    // gray text on top, to give an embossed look.
                    TextRenderer.DrawText(
                    args.Graphics, Pens.White,
                    this.Font, Rectangle.Offset(TextBounds, 1, 1), sf, this.Text, true);
                }

                TextRenderer.DrawText(
                    args.Graphics, pen,
                    this.Font, TextBounds, sf, this.Text, true);

                pen.Dispose();
                sf.Dispose();
            }

            // The focus frame is drawn last so nothing covers its dotted outline.
            if (this.Focused)
            {
                Pen focusRectanglePen = new Pen(Utilities.Palette.Black);
                focusRectanglePen.DashStyle = DashStyle.Dot;
                args.Graphics.DrawRectangle(focusRectanglePen, FocusRectangleBounds);
                focusRectanglePen.Dispose();
            }
        }

        /// <summary>
        /// Only controls directly under the same Parent form a group; radio buttons in other
        /// containers are not affected. Toggled is raised on every sibling, even ones already
        /// unchecked.
        /// </summary>
        private void SetSiblingRadioButtonsToFalseAndThisOneTrue()
        {
            if (Parent != null)
            {
                foreach (Control control in Parent.Controls)
                {
                    if (control != this)
                    {
                        RadioButton radioButton = control as RadioButton;
                        if (radioButton != null)
                        {
                            radioButton._checked = false;
                            radioButton.OnToggled(new EventArgs());
                            radioButton.Invalidate();
                        }
                    }
                }
            }

            // Without a parent, only this button is checked. This button's Toggled fires after all
            // the siblings' events.
            _checked = true;
            this.OnToggled(new EventArgs());
            Invalidate();
        }

        private Rectangle RadioButtonBounds
        {
            get
            {
                Rectangle clientRect = new Rectangle(Point.Empty, this.Bounds.Size);

                // Example: a 100x20 control with text 60 wide gives x = 44 - 33 = 11 and y = 4.
                // The circle is centred, then shifted left by half the text width plus padding,
                // and clamped at 0.
                int x = clientRect.X + (clientRect.Width - RADIOBUTTON_WIDTH) / 2;
                int y = clientRect.Y + (clientRect.Height - RADIOBUTTON_HEIGHT) / 2;

                if (!String.IsNullOrEmpty(this.Text))
                {
                    // The shift is half of the text width plus the gap, so the circle and text
                    // together are roughly centred.
                    x -= (this.TextBounds.Width + PADDING_BETWEEN_TEXT_AND_RADIOBUTTON) / 2;
                }

                if (x < clientRect.X) x = clientRect.X;
                if (y < clientRect.Y) y = clientRect.Y;

                return new Rectangle(x, y, RADIOBUTTON_WIDTH, RADIOBUTTON_HEIGHT);
            }
        }

        private Rectangle FocusRectangleBounds
        {
            get
            {
                Size size = this.Size;

                Rectangle textRect = this.TextBounds;
                FontMetrics fm = new FontMetrics(this);
                fm.UseGdiOnSwf = true;
                // Ampersands are stripped before measuring because the mnemonic marker is not
                // drawn as a visible character.
                SizeF textSize = fm.MeasureString(this.Text.Replace("&", String.Empty), this.Font, textRect.Width);
                fm.Dispose();

                int x = textRect.Location.X - _focusRectanglePadding.Left;
                int y = textRect.Location.Y - _focusRectanglePadding.Top;
                int width = (int)textSize.Width + (_focusRectanglePadding.Left + _focusRectanglePadding.Right);
                int height = (int)textSize.Height + (_focusRectanglePadding.Top + _focusRectanglePadding.Bottom);

                // Width and height are clipped so the frame's right and bottom edges stay within
                // the last pixel row and column of the control.
                if ((x + width) > (size.Width - 1))
                {
                    width = (size.Width - 1) - x;
                }

                if (y < 0)
                {
                    y = 0;
                }

                if ((y + height) > (size.Height - 1))
                {
                    height = (size.Height - 1) - y;
                }

                return new Rectangle(x, y, width, height);
            }
        }

        private Rectangle TextBounds
        {
            get
            {
                if (this.Text.Length == 0)
                {
                    return Rectangle.Empty;
                }

                Size size = this.Size;

                // Text always starts at x = 18 (12 + 6), whatever the circle's centred position
                // is.
                int x = RADIOBUTTON_WIDTH + PADDING_BETWEEN_TEXT_AND_RADIOBUTTON;
                int width = (size.Width - x) - _focusRectanglePadding.Right;

                FontMetrics fm = new FontMetrics(this);
                fm.UseGdiOnSwf = true;
                SizeF textSize = fm.MeasureString(this.Text.Replace("&", String.Empty), this.Font, width);
                fm.Dispose();

                // Height is at least one font line, so a short measurement still gets a full line
                // box.
                int fontHeight = this.Font.Height;
                if (textSize.Height < fontHeight)
                {
                    textSize.Height = fontHeight;
                }

                //This is needed for Linux in where the height returned by MeasureString is smaller than 
                //the DrawText height when formatted with center alignment, causing the text not to be drawn entirely.
                //Maybe another font is being used as a fallback on Linux, but even though that would explain that on Linux
                //the height is smaller, with the 1.0 workaround the text doesn't look cropped.
                textSize.Height += 1.0f;

                // Centred vertically. With a 20 pixel control and a 14.0 text height, y = 3.
                int y = (int)((size.Height - textSize.Height) / 2.0f);

                int height = (int)System.Math.Ceiling(textSize.Height);

                return new Rectangle(x, y, width, height);
            }
        }

        private Size GetPreferredSize(int maxWidth)
        {
            int width = RADIOBUTTON_WIDTH;
            int height = RADIOBUTTON_HEIGHT;

            if (this.Text.Length > 0)
            {
                // When a width limit is given, the space taken by the circle, gap, padding and the
                // extra 2 is subtracted so only the text gets wrapped to what is left.
                Size textSize = GetPreferredTextSize(maxWidth == -1 ? -1 :
                    maxWidth - (RADIOBUTTON_WIDTH + PADDING_BETWEEN_TEXT_AND_RADIOBUTTON + _focusRectanglePadding.Left + _focusRectanglePadding.Right + 2));

                // The extra 2 matches the amount subtracted above, so the preferred width stays
                // within maxWidth. With 60 pixels of text: 12 + 6 + 60 + 2 + 2 = 82.
                width += PADDING_BETWEEN_TEXT_AND_RADIOBUTTON + textSize.Width + _focusRectanglePadding.Left + _focusRectanglePadding.Right + 2;
                int textHeight = textSize.Height + _focusRectanglePadding.Top + _focusRectanglePadding.Bottom + 2;

                if (height < textHeight)
                {
                    height = textHeight;
                }
            }

            return new Size(width, height);
        }

        private Size GetPreferredTextSize(int width)
        {
            FontMetrics fm = new FontMetrics(this);
            fm.UseGdiOnSwf = true;
            SizeF textSize;

            if (width != -1)
            {
                textSize = fm.MeasureString(this.Text.Replace("&", String.Empty), this.Font, width);
                fm.Dispose();
                return new Size((int)System.Math.Ceiling(textSize.Width), (int)System.Math.Ceiling(textSize.Height));
            }

            // With no limit, text narrower than 180 keeps its single-line width.
            textSize = fm.MeasureString(this.Text.Replace("&", String.Empty), this.Font);

            if (textSize.Width < TEXT_WRAP_AT_WIDTH)
            {
                fm.Dispose();
                return new Size((int)System.Math.Ceiling(textSize.Width), (int)System.Math.Ceiling(textSize.Height));
            }

            float lineHeight = this.Font.Height;

            //Measure up to TEXT_MAX_PREFERRED_LINE_WIDTH
            float maxWidth = TEXT_WRAP_AT_WIDTH - 10; //Minus 10 so that the first measurement in the while below is at 180

            //The following two numbers define a ratio indicating how filled we consider a two-line text paragraph.
            //So naturally upper >= lower.
            float lowerBoundFillingOfTwoLineParagraph = 5f;
            // The loop steps the width up 10 pixels at a time until width divided by wrapped
            // height falls between 5 and 7, or until it reaches 400.
            float upperBoundFillingOfTwoLineParagraph = 7f;
            //The following variable holds the actual view ratio. Initialize to some high value, so that we enter the 
            //while loop below at TEXT_WRAP_AT_WIDTH. 
            float viewRatio = int.MaxValue;

            // Example: 600 pixels of text with a 15 pixel line gives, at 200, 3 lines and a ratio
            // of 200/45 = 4.4; at 300, 2 lines and a ratio of 300/30 = 10. The ratio jumps across
            // the band here, so the loop runs on to 400.
            while (maxWidth < TEXT_MAX_PREFERRED_LINE_WIDTH && (viewRatio < lowerBoundFillingOfTwoLineParagraph || viewRatio > upperBoundFillingOfTwoLineParagraph))
            {
                maxWidth += 10;

                //No matter the width give, we won't get bellow one lineHeight
                float heightForWidth = (float)System.Math.Ceiling(textSize.Width / maxWidth) * lineHeight; //Minimum one line
                float ratio = maxWidth / heightForWidth;

                viewRatio = ratio;
            }

            //We accept TEXT_MAX_PREFERRED_LINE_WIDTH as a wrapping point, beyond this value we return what we have so far
            if (maxWidth > TEXT_MAX_PREFERRED_LINE_WIDTH)
            {
                // The width is capped at 400 even if the ratio band was never reached.
                maxWidth = TEXT_MAX_PREFERRED_LINE_WIDTH;
            }

            textSize = fm.MeasureString(this.Text.Replace("&", String.Empty), this.Font, (int)maxWidth);
            fm.Dispose();

            return new Size((int)System.Math.Ceiling(textSize.Width), (int)System.Math.Ceiling(textSize.Height));
        }

#pragma warning disable 169, 414
        private string _text;
        private bool _checked;
        private bool _leftMouseButtonDownOnButton;
        private bool _cursorInControlBounds;
        private bool _spacebarDownOnButton;

        private Padding _focusRectanglePadding;

        /// <summary>
        /// RADIOBUTTON_HEIGHT and RADIOBUTTON_WIDTH must stay 12 to match the hard-coded polygon
        /// offsets in OnPaint.
        /// </summary>
        private static int RADIOBUTTON_HEIGHT = 12;
        private static int RADIOBUTTON_WIDTH = 12;
        protected const int PADDING_BETWEEN_TEXT_AND_RADIOBUTTON = 6;

        private const int TEXT_WRAP_AT_WIDTH = 180;
        private const int TEXT_MAX_PREFERRED_LINE_WIDTH = 400;
#pragma warning restore 169, 414
    }
}
