/*
 * Shows an editable note in a tooltip-style dialog: a rich text box sits on a host control that
 * paints a bordered box with a drop shadow. Show sizes and positions the dialog, wires the text
 * box events, shows the dialog and focuses the text box. The paint handler can grow the box with
 * an estimated count of wrapped lines, and that count is recomputed on each text change. A
 * placeholder text is cleared on the first key or mouse press. Losing focus raises
 * NotesTextChanged when the trimmed text differs from the text at Show, then closes the dialog.
 */
using System;

using Melmedex.UI.Toolkit.Drawing;

using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
    public class RichTextBoxToolTip : Dialog
    {
        private RichTextBox   _notesTextBox;
        private UserControl   _textBoxHost;
        /// <summary>
        /// Wrapped line count from the last estimate; -1 means none yet, so the first estimate
        /// always reports a change.
        /// </summary>
        private int           _lastLineCount;
        /// <summary>
        /// Text at Show, normalized by ConvertText so the placeholder and null both become empty;
        /// compared with the edited text on lost focus.
        /// </summary>
        private string        _oldText;
        /// <summary>
        /// Size.Empty selects the auto-growing layout; any other size fixes the dialog size.
        /// </summary>
        private Size          _preferedSize;
        private string        _defaultText;

        private static Font  ToolTipFont = new Font("Tahoma", 12f);
        private static Color ToolTipColor = new Color(255, 255, 225);
        private static Color ShadowColor  = new Color(118, 116, 111);

        /// <summary>
        /// Every wrapped line is assumed to take exactly one font height.
        /// </summary>
        private static int  LineHeight = ToolTipFont.Height;

        // FrameGeometry of the control
        private static int ShadowThickness = 4;

        private static int MinLineCount = 3;
        private static int MaxLineCount = 15;
        private static int ControlWidth = 254;
        private static int WidthMargine = 10;
        private static int HeightMargine = 10;

        private static int MaxTextBoxHeight = MaxLineCount * LineHeight;
        private static int MinTextBoxHeight = MinLineCount * LineHeight;

        /// <summary>
        /// With the values here, the text box is 254 - 2 * 10 = 234 wide.
        /// </summary>
        private static int TextBoxWidth = ControlWidth - (2 * WidthMargine);
        private static int MaxControlHeight = MaxTextBoxHeight + (2 * HeightMargine);
        /// <summary>
        /// Three lines of text plus the top and bottom margins.
        /// </summary>
        private static int MinControlHeight = MinTextBoxHeight + (2 * HeightMargine);

        #region Constructors and Destructor

        /// <summary>
        /// Only stores the placeholder; the text box and its host are created later, by each Show.
        /// </summary>
        public RichTextBoxToolTip(string DefautText)
        {
            _defaultText = DefautText;
        }


        public override void Dispose()
        {
            // The text box and host exist only after Show has run, so they are disposed only when
            // present.
            if (_notesTextBox != null) _notesTextBox.Dispose();
            if (_textBoxHost != null) _textBoxHost.Dispose();
            base.Dispose();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Auto-sizing variant; the layout must be built before base.Show so the dialog appears
        /// with its final size and location.
        /// </summary>
        public void Show(string text, Control parent, Point pt)
        {
            _preferedSize = Size.Empty;
            InitializeLayout(text, parent, pt);
            base.Show();
            _notesTextBox.Focus();
        }

        /// <summary>
        /// Fixed-size variant; the dialog is placed above and to the left of the point.
        /// </summary>
        public void Show(string text, Control parent, Point pt, Size preferedSize)
        {
            _preferedSize = preferedSize;
            InitializeLayout(text, parent, pt);
            base.Show();
            _notesTextBox.Focus();
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Creates a new text box and host on every call, so the size and location rules below are
        /// applied afresh each time.
        /// </summary>
        private void InitializeLayout(string text, Control parent, Point pt)
        {
            _notesTextBox = new RichTextBox();
            _textBoxHost = new UserControl();
            _lastLineCount = -1;
            _oldText = ConvertText(text);

            this.Style = DialogStyle.Tooltip;

            // Converts the point from parent coordinates to global ones.
            Point clientPoint = parent.PointToGlobal(pt);

            if (_preferedSize.IsEmpty)
            {
                _textBoxHost.Size = this.Size = new Size(ControlWidth, MinControlHeight);
                _notesTextBox.Size = new Size(TextBoxWidth, MinTextBoxHeight);
                int halfWidth = ControlWidth / 2;
                // Centers the dialog horizontally on the point (127 pixels left) and puts it 4
                // pixels below it.
                clientPoint.Offset(- halfWidth, ShadowThickness);
            }
            else
            {
                // The parent must be a Diagram, or the cast throws; the parent's location mapped
                // to world and then global coordinates is the lowest point the dialog may start
                // at.
                Point originPoint = parent.PointToGlobal(Point.Truncate(((Diagram)parent).WorldConverter.TransformToWorldPoint(parent.Location)));
                AdjustClientPoint(ref clientPoint, originPoint);
                // The dialog is moved up and left by these amounts; for a preferred width of 100
                // the shift left is 100 * 2 + 18 + 4 = 222.
                int width = _preferedSize.Width * 2 + 18 + ShadowThickness;
                int height = _preferedSize.Height + HeightMargine * 2 + ShadowThickness;
                clientPoint.Offset(- width, - height);
                _textBoxHost.Size = this.Size = _preferedSize;
                _notesTextBox.Size = new Size(_preferedSize.Width - WidthMargine, _preferedSize.Height - 2 * HeightMargine);
            }

            // Must follow the size assignment, since the screen clamp reads the dialog's width and
            // height.
            CheckLocation(ref clientPoint);
            this.Location = clientPoint;

            _notesTextBox.BackColor = ToolTipColor;
            _notesTextBox.BorderStyle = BorderStyle.None;
            _notesTextBox.Location = new Point(WidthMargine, HeightMargine);
            _notesTextBox.Font = ToolTipFont;
            // Shows the placeholder when the text converts to empty; otherwise the raw text, which
            // is then the same as the converted text.
            _notesTextBox.Text = (String.IsNullOrEmpty(_oldText)) ? _defaultText : text;
            _notesTextBox.LostFocus += new EventDelegate(_notesTextBox_LostFocus);
            _notesTextBox.TextChanged += new EventDelegate(_notesTextBox_TextChanged);
            _notesTextBox.MouseDown += new MouseEventDelegate(_notesTextBox_MouseDown);
            _notesTextBox.KeyDown += new KeyEventDelegate(_notesTextBox_KeyDown);

            _textBoxHost.Paint += new PaintEventDelegate(_textBoxHost_Paint);
            _textBoxHost.Controls.Add(_notesTextBox);

            base.SetControl(_textBoxHost);

            // Always returns true here because _lastLineCount is -1; the invalidate lets the paint
            // handler apply the height for the initial text.
            IsTextLineCountChange();
            _textBoxHost.Invalidate();
        }

        private void _notesTextBox_LostFocus(object sender, EventArgs args)
        {
            // Trimming and ConvertText mean that leaving only the placeholder or whitespace counts
            // as empty.
            string newText = ConvertText(_notesTextBox.Text.Trim());
            if ((NotesTextChanged != null) && (_oldText != newText))
            {
                NotesTextChanged(this, newText);
            }
            // Closes whether or not the event was raised.
            Close();
        }

        private void _notesTextBox_TextChanged(object sender, EventArgs args)
        {
            // Repaints only when the estimate changes, because painting is where the height is
            // recomputed.
            if (IsTextLineCountChange())
            {
                _textBoxHost.Invalidate();
            }
        }

        private void _notesTextBox_MouseDown(object sender, MouseEventArgs args)
        {
            // Runs once: the helper unsubscribes both the mouse and key handlers.
            CheckEmptyTextAndUnregisterEventHandlers();
        }

        private void _notesTextBox_KeyDown(object sender, KeyEventArgs args)
        {
            CheckEmptyTextAndUnregisterEventHandlers();
        }

        /// <summary>
        /// Chooses the box size before drawing: minimum height up to 3 lines, one line height per
        /// line from 4 to 15, maximum height beyond 15. For example, if LineHeight were 19, 5 lines
        /// give 95, which is over 57 and at most 285, so the box height becomes 95 + 10 = 105.
        /// </summary>
        private void _textBoxHost_Paint(object sender, PaintEventArgs args)
        {
            // Should be called to make sure Paint events handled by control.
            base.OnPaint(args);
            Size formatedSize = _preferedSize;
            if (_preferedSize.IsEmpty)
            {
                int allLineHeight = _lastLineCount * LineHeight;
                formatedSize = new Size(ControlWidth, MinControlHeight);
                _notesTextBox.Size = new Size(TextBoxWidth, MinTextBoxHeight);
                if (allLineHeight > MinTextBoxHeight && allLineHeight <= MaxTextBoxHeight)
                {
                    formatedSize = new Size(ControlWidth, allLineHeight + HeightMargine);
                    _notesTextBox.Size = new Size(TextBoxWidth, allLineHeight);
                }
                else if (allLineHeight > MaxTextBoxHeight)
                {
                    formatedSize = new Size(ControlWidth, MaxControlHeight);
                    // Above the maximum, the text box is widened by one margin.
                    _notesTextBox.Size = new Size(TextBoxWidth + WidthMargine, MaxTextBoxHeight);
                }
            }

            DrawBorder(args.Graphics, formatedSize);
        }

        /// <summary>
        /// Keeps the point no further left or higher than the reference point.
        /// </summary>
        private void AdjustClientPoint(ref Point clientPoint, Point referencePoint)
        {
            if (clientPoint.X < referencePoint.X)
                clientPoint.X = referencePoint.X;

            if (clientPoint.Y <= referencePoint.Y)
                clientPoint.Y = referencePoint.Y;
        }

        /// <summary>
        /// Resizes the dialog to the box plus shadow plus one pixel and paints the shadow before
        /// the face, so the face covers all of it except the offset strip. For 254 by 77 the dialog
        /// is 259 by 82, the face is 255 by 78 at the origin and the shadow is the same size at (4,
        /// 4).
        /// </summary>
        private void DrawBorder(Graphics graphics, Size formatedSize)
        {
            int width = formatedSize.Width + ShadowThickness + 1;
            int height = formatedSize.Height + ShadowThickness + 1;
            this.Size = new Size(width, height);

            Size size = new Size(width - ShadowThickness, height - ShadowThickness);
            Rectangle rect = new Rectangle(new Point(0, 0), size);
            Rectangle shadowRect = new Rectangle(new Point(ShadowThickness, ShadowThickness), size);

            SolidBrush shadowBrush = new SolidBrush(ShadowColor);
            graphics.FillRectangle(shadowBrush, shadowRect);

            shadowBrush.Dispose();

            SolidBrush brush = new SolidBrush(ToolTipColor);
            graphics.FillRectangle(brush, rect);
            brush.Dispose();

            graphics.DrawRectangle(Pens.Black, rect);
        }

        private void CheckLocation(ref Point pt)
        {
            int maxY = 0;
            int maxX = 0;

            Rectangle workingArea = Screen.WorkingAreaAcrossAllScreens;

            // A point on some screen is clamped to that screen's working area, or to the combined
            // area when no screen's bounds hold it.
            if (workingArea.Contains(pt))
            {
                Screen scr = Screen.FindScreenFromPoint(pt);
                Rectangle source = (scr != null) ? scr.WorkingArea : workingArea;

                maxY = System.Math.Abs(source.Y) + System.Math.Abs(source.Height) - this.Height;
                // For a screen at the origin 1920 wide and a dialog 259 wide, maxX is 1920 - 260 =
                // 1660, so an X of 1700 becomes 1660.
                maxX = System.Math.Abs(source.X) + System.Math.Abs(source.Width) - (this.Width + 1);

                if (System.Math.Abs(pt.X) >= maxX)
                {
                    pt.X = maxX;
                }

                if (System.Math.Abs(pt.Y) >= maxY)
                {
                    pt.Y = maxY;
                }
            }
            else
            {
                // Off-screen points are replaced using the cursor position; the left and top
                // checks run last, so they win when both limits apply.
                Point mouse = Window.MainWindow.Cursor.InternalObject.Position;

                int maxVx = 0;
                int maxVy = 0;
                // For a combined area that starts at a negative X, the right limit is its right
                // edge rather than its width.
                if (workingArea.X < 0)
                    maxVx = workingArea.X + workingArea.Width;
                else
                    maxVx = workingArea.Width;

                if (workingArea.Y < 0)
                    maxVy = workingArea.Y + workingArea.Height;
                else
                    maxVy = workingArea.Height;

                if (mouse.X >= (maxVx - this.Width))
                {
                    pt.X = maxVx - this.Width;
                }
                if ((mouse.X - this.Width) <= workingArea.X)
                {
                    pt.X = workingArea.X + 1;
                }
                if ((mouse.Y) >= (maxVy - this.Height))
                {
                    pt.Y = maxVy - this.Height;
                }
                if ((mouse.Y - this.Height) <= workingArea.Y)
                {
                    pt.Y = workingArea.Y + 1;
                }
            }
        }

        private void CheckEmptyTextAndUnregisterEventHandlers()
        {
            // The placeholder is removed only if the text still equals it exactly.
            if (_notesTextBox.Text == _defaultText)
            {
                _notesTextBox.Text = string.Empty;
            }
            // Removing a new delegate works because delegates compare equal when they have the
            // same target and method.
            _notesTextBox.KeyDown -= new KeyEventDelegate(_notesTextBox_KeyDown);
            _notesTextBox.MouseDown -= new MouseEventDelegate(_notesTextBox_MouseDown);
        }

        /// <summary>
        /// Estimates wrapped lines by measuring text with a graphics object on a 1 by 1 image,
        /// splitting paragraphs on line feeds and words on single spaces. Whitespace-only
        /// paragraphs count one line, or more if they are wider than the box. Returns true only
        /// when the estimate differs from the stored one, and stores the new value.
        /// </summary>
        private bool IsTextLineCountChange()
        {
            Image img = new Image(1, 1);
            Graphics grap = Graphics.FromImage(img);
            bool isChanged = false;

            int lineCount = 0;
            string[] paragraphs = _notesTextBox.Text.Split('\n');
            foreach (string p in paragraphs)
            {
                int paragraphWidth = 0;

                if (String.IsNullOrEmpty(p.Trim()))
                {
                    paragraphWidth = MeasureString(grap, ToolTipFont, p).Width;
                    if (paragraphWidth > TextBoxWidth)
                    {
                        lineCount += (paragraphWidth / TextBoxWidth) + 1;
                    }
                    else
                    {
                        lineCount++; // only "\n" line in the tooltip
                    }
                    continue;
                }

                string[] words = p.Split(' ');
                bool firstWord = true;
                foreach (string w in words)
                {
                    int wordWidth = 0;

                    if (String.IsNullOrEmpty(w))
                    {
                        // An empty piece comes from consecutive spaces and counts as the width of
                        // one space, except at the start of a paragraph.
                        wordWidth = firstWord ? 0 : MeasureString(grap, ToolTipFont, " ").Width;
                    }
                    else
                    {
                        // Words after the first are measured with their leading space.
                        wordWidth = MeasureString(grap, ToolTipFont, firstWord ? w : " " + w).Width;
                    }
                    firstWord = false;

                    // A word wider than the box ends the current line and fills whole lines; the
                    // rest carries over. With a width of 234, a 500-pixel word at the start adds 2
                    // lines and carries 32, so the paragraph counts 3 lines.
                    if (wordWidth > TextBoxWidth)
                    {
                        if (paragraphWidth > 0) lineCount++;
                        lineCount += wordWidth / TextBoxWidth;
                        paragraphWidth = wordWidth % TextBoxWidth;
                    }
                    else
                    {
                        if ((paragraphWidth + wordWidth) > TextBoxWidth)
                        {
                            lineCount++;
                            paragraphWidth = 0;
                        }
                        paragraphWidth += wordWidth;
                    }
                }

                if (paragraphWidth > 0)
                    lineCount++;
            }

            if (lineCount != _lastLineCount)
            {
                _lastLineCount = lineCount;
                isChanged = true;
            }

            grap.Dispose();
            img.Dispose();

            return isChanged;
        }

        private string ConvertText(string notes)
        {
            // Null, empty and placeholder text all map to an empty string; anything else is
            // returned unchanged.
            if (!string.IsNullOrEmpty(notes) && (notes != _defaultText))
            {
                return notes;
            }

            return string.Empty;
        }
        private Size MeasureString(Graphics graphic, Font font, string text)
        {
            // Measurements are truncated to whole pixels.
            return Size.Truncate(TextRenderer.MeasureText(graphic, font, text));
        }

        #endregion

        /// <summary>
        /// Text was changed
        /// </summary>
        public event NotesTextChangedEventDelegate NotesTextChanged;
    }
}
