using System;
using System.Text.RegularExpressions;

using Melmedex.UI.Toolkit.Drawing;
using Rectangle = Melmedex.UI.Toolkit.Drawing.Rectangle;

namespace Melmedex.UI.Toolkit.InPlaceEditing
{
    using Math = System.Math;
    /// <summary>
    /// Represents an <see cref="IEditor"/> for a text editor implementation.
    /// </summary>
    public class TextEditor : IEditor
    {
        #region Fields (4)

        /// <summary>
        /// Set by CreateControl and cleared by DestroyControl; every member that touches it assumes
        /// the Create, Initialize, Destroy order and would throw on a null box.
        /// </summary>
        private EditEngine _editEngine;
        private RichTextBox _editingTextBox;
        private FontMetrics _editingTextBoxFontMetrics;
        private bool _editingTextBoxUpdating;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Constructs an instance of the <see cref="TextEditor"/> class.
        /// </summary>
        /// <param name="editEngine">Associated <see cref="EditEngine"/>.</param>
        public TextEditor(EditEngine editEngine)
        {
            _editEngine = editEngine;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets the editing control to be used for the edit operation.
        /// </summary>
        public Control Control
        {
            get { return _editingTextBox; }
        }

        /// <summary>
        /// Gets a value indicating the content of the editor.
        /// </summary>
        public object Value
        {
            get { return _editingTextBox.Text; }
        }

        #endregion Properties

        #region Methods (16)

        /// <summary>
        /// Query as to whether the specified key is a valid edit key.
        /// </summary>
        /// <param name="key">Keyboard key to query.</param>
        /// <returns><c>true</c> if the specified key is a valid edit key.</returns>
        public bool IsEditKey(Keys key)
        {
            return key == Keys.F2;
        }

        /// <summary>
        /// Query as to whether the specified character is a valid edit character.
        /// </summary>
        /// <param name="character">Character to query.</param>
        /// <returns><c>true</c> if the specified character is a valid edit key.</returns>
        public bool IsEditCharacter(char character)
        {
            return (Char.IsLetterOrDigit(character) ||
                     character == '.' ||
                     character == '+' ||
                     character == '-' ||
                     character == ' ' ||
                     character == ',' ||
                     character == '\\' ||
                     character == '/' ||
                     character == '(' ||
                     character == ')' ||
                     character == '!' ||
                     character == '@' ||
                     character == '#' ||
                     character == '$' ||
                     character == '%' ||
                     character == '^' ||
                     character == '&' ||
                     character == '*' ||
                     character == '~');
        }

        /// <summary>
        /// Encapsulates the code necessary to instantiate and resize the edit control.  Called prior to displaying the
        /// editor.
        /// </summary>
        public void CreateControl()
        {
            _editingTextBox = new RichTextBox();
            _editingTextBox.KeyDown += EditingTextBox_KeyDown;
            _editingTextBox.LostFocus += EditingTextBox_LostFocus;
            // Dynamic resizing handlers are attached only when the host asks for it, yet
            // DestroyControl detaches them unconditionally, which is harmless for handlers never
            // added.
            if (_editEngine.Host.DynamicallyChangeEditingControlBounds)
            {
                _editingTextBox.KeyPress += EditingTextBox_KeyPress;
                _editingTextBox.TextChanged += EditingTextBox_TextChanged;
            }
        }

        /// <summary>
        /// Encapsulates the code necessary to initialize the editing control with the current component editor
        /// content.  On entry the editor temporarily contains default content.
        /// </summary>
        /// <param name="initValue">Initialization value.</param>
        public void InitializeControl(object initValue)
        {
            // Tab must reach KeyDown as an input key so it can end the edit instead of moving
            // focus.
            _editingTextBox.IsTabAnInputKey = true;
            _editingTextBox.Text = initValue as string;
            _editingTextBox.ScrollBarPolicy = RichTextBoxScrollBars.None;
            _editingTextBox.WordWrapEnabled = false;
            _editingTextBox.BorderStyle = BorderStyle.None;
            
            // Zoom is set before bounds so measurements and the sized box match the host's scale.
            _editingTextBox.ZoomFactor = GetZoomFactor();
            if (_editEngine.Host.DynamicallyChangeEditingControlBounds)
                SetEditingTextBoxBounds_Dynamic();
            else
                SetEditingTextBoxBounds_Static();
            // Caret goes to the end of the initial text so typing appends.
            _editingTextBox.SelectionStart = _editingTextBox.TextLength;
        }

        /// <summary>
        /// Encapsulates the code necessary to highlight all content within the editing control.
        /// </summary>
        public void SelectContent()
        {
            if (_editingTextBox == null)
                return;
            _editingTextBox.SelectionStart = 0;
            _editingTextBox.SelectionLength = _editingTextBox.TextLength;
        }

        /// <summary>
        /// Encapsulates the code necessary to destroy the editing control.
        /// </summary>
        public void DestroyControl()
        {
            // Font metrics are created lazily in CalculateEditorSize and released here so the next
            // edit measures against its own box.
            if (_editingTextBoxFontMetrics != null)
            {
                _editingTextBoxFontMetrics.Dispose();
                _editingTextBoxFontMetrics = null;
            }
            _editingTextBox.KeyDown -= EditingTextBox_KeyDown;
            _editingTextBox.LostFocus -= EditingTextBox_LostFocus;
            _editingTextBox.KeyPress -= EditingTextBox_KeyPress;
            _editingTextBox.TextChanged -= EditingTextBox_TextChanged;

            _editingTextBox = null;
        }

        void EditingTextBox_KeyDown(object sender, KeyEventArgs args)
        {
            switch (args.KeyCode)
            {
                case Keys.Tab:
                    // Shift+Tab is reported separately so the host can move backward.
                    _editEngine.EndEdit(false, args.Shift ? EditEngine.EndEditReason.ShiftTabKeyPressed : EditEngine.EndEditReason.TabKeyPressed);
                    // Prevent tab propagation to the parent
                    args.SuppressKeyPress = true;
                    break;

                case Keys.Enter:
                    // CTRL+ENTER inserts a new line into the text edit control.
                    if (args.Control)
                    {
                        _editingTextBox.InsertText(Environment.NewLine);
                        break;
                    }
                    _editEngine.EndEdit(false, args.Shift ? EditEngine.EndEditReason.ShiftEnterKeyPressed : EditEngine.EndEditReason.EnterKeyPressed);
                    // Prevent enter/return key propagation to parent.
                    args.SuppressKeyPress = true;
                    break;

                case Keys.Escape:
                    // True discards the edited value; the key is not suppressed.
                    _editEngine.EndEdit(true, EditEngine.EndEditReason.EscapeKeyPressed);
                    break;
            }
        }

        void EditingTextBox_LostFocus(object sender, EventArgs args)
        {
            // Any focus loss commits using EndEdit's default arguments, so clicking elsewhere
            // keeps the text.
            _editEngine.EndEdit();
        }

        void EditingTextBox_KeyPress(object sender, KeyPressEventArgs args)
        {
            // Track key presses that actually modify the text value of the edit control.
            if (Char.IsLetterOrDigit(args.Character) || Char.IsPunctuation(args.Character))
                _editingTextBoxUpdating = true;
        }

        void EditingTextBox_TextChanged(object sender, System.EventArgs args)
        {
            SetEditingTextBoxBounds_Dynamic();

            // Only reset the updating flag when it was explicitly set by the key press event handler.  Other operations
            // may generate text value changes.
            if (_editingTextBoxUpdating)
                _editingTextBoxUpdating = false;
        }

        /// <summary>
        /// Calculates the rectangle that surrounds the text edit control based on the base editor rectangle and the
        /// target edit control.
        /// </summary>
        /// <returns>The client bounds of the text edit control.</returns>
        public Rectangle CalculateEditorSize()
        {
            if (_editingTextBoxFontMetrics == null)
            {
                _editingTextBoxFontMetrics = new FontMetrics(_editingTextBox);
                _editingTextBoxFontMetrics.UseGdiOnSwf = true;
            }

            var editorRect = _editEngine.Host.InPlaceEditingControlMaximumBounds;
            // Measured size is rounded up to whole pixels, and under Qt 16 extra pixels of width
            // are added, so a 100.2 x 13.5 measurement becomes 117 x 14.
            var size = SizeF.Add((SizeF)Size.Ceiling(_editingTextBoxFontMetrics.MeasureString(_editingTextBox.Text, _editingTextBox.Font)),
                (SizeF)new Size(Application.IsUsingQt ? 16 : 0, 0));

            // Counted before the size is clamped so the client height can later be scaled to one
            // font height per line.
            var newLineCount = FindNumberOfLines(_editingTextBox.Text);
            // Restrict the size such that the edit control is no larger than the maximum sizes.
            if (size.Width > editorRect.Width)
                size.Width = editorRect.Width;
            else if (size.Width < 1.0)
                size.Width = editorRect.Width;

            if (size.Height > editorRect.Height)
                size.Height = editorRect.Height;
            else if (size.Height < 1.0)
                size.Height = _editingTextBox.Font.Height;

            float y = 0;
            float x = 0;
            // A null or other type in Host.Alignment defaults to center, as in the client bounds
            // conversion.
            var alignment = _editEngine.Host.Alignment is Alignment ? (Alignment) _editEngine.Host.Alignment : Alignment.Center;

            switch (alignment)
            {
                case Alignment.TopLeft:
                case Alignment.TopCenter:
                case Alignment.TopRight:
                    y = editorRect.Y;
                    break;

                case Alignment.CenterLeft:
                case Alignment.Center:
                case Alignment.CenterRight:
                    // Centered vertically in the maximum bounds, e.g. Y 10, height 40, text 14
                    // gives y = 23.
                    y = editorRect.Y + (editorRect.Height - size.Height) / 2;
                    break;

                case Alignment.BottomLeft:
                case Alignment.BottomCenter:
                case Alignment.BottomRight:
                    y = editorRect.Bottom - size.Height;
                    break;
            }
            // Qt rendering is shifted one pixel up; the x offsets below are per-backend pixel
            // corrections of the same kind.
            if (Application.IsUsingQt)
                --y;

            switch (alignment)
            {
                case Alignment.TopLeft:
                case Alignment.CenterLeft:
                case Alignment.BottomLeft:
                    // Left alignment moves the box 4 pixels left under Qt but 2 pixels right
                    // otherwise, because the sign of the offset is flipped.
                    x = editorRect.X - (Application.IsUsingQt ? 4 : -2);
                    break;

                case Alignment.TopCenter:
                case Alignment.Center:
                case Alignment.BottomCenter:
                    x = editorRect.X + (editorRect.Width - size.Width) / 2 + (Application.IsUsingQt ? 1 : 2);
                    break;

                case Alignment.TopRight:
                case Alignment.CenterRight:
                case Alignment.BottomRight:
                    x = editorRect.Right - size.Width + (Application.IsUsingQt ? 6 : 2);
                    break;
            }

            var p = new PointF(x, y);

            return ConvertToClientBoundsForTextBox(new RectangleF(p, size), newLineCount);
        }

        private void SetEditingTextBoxBounds_Dynamic()
        {
            _editingTextBox.Bounds = CalculateEditorSize();
            // The host is told after every resize so it can react to the new editor bounds.
            _editEngine.Host.ProcessInPlaceEditingControlBoundsChanged();
        }

        /// <summary>
        /// Calculates the number of new lines
        /// </summary>
        /// <param name="text">a string of text</param>
        /// <returns>the number of lines</returns>
        private static int FindNumberOfLines( string text )
        {
            // Only line feeds are counted, so CRLF text gives one line per CRLF and lone CRs are
            // ignored; the result is never below 1, e.g. "a\nb" gives 2.
            Regex regex = new Regex( "\n" );
            MatchCollection matches = regex.Matches( text );
            return matches.Count + 1;
        }

        private void SetEditingTextBoxBounds_Static()
        {
            var bounds = _editEngine.Host.InPlaceEditingControlBounds;
            _editingTextBox.Bounds = ConvertToClientBoundsForTextBox(bounds);
            // The alignment only sets the paragraph alignment of the current selection; bounds
            // come unchanged from the host.
            if (_editEngine.Host.Alignment != null && _editEngine.Host.Alignment is Alignment)
            {
                switch ((Alignment) _editEngine.Host.Alignment)
                {
                    case Alignment.TopLeft:
                    case Alignment.CenterLeft:
                    case Alignment.BottomLeft:
                        _editingTextBox.SelectionAlignment = HorizontalAlignment.Left;
                        break;

                    case Alignment.TopCenter:
                    case Alignment.Center:
                    case Alignment.BottomCenter:
                        _editingTextBox.SelectionAlignment = HorizontalAlignment.Center;
                        break;

                    case Alignment.TopRight:
                    case Alignment.CenterRight:
                    case Alignment.BottomRight:
                        _editingTextBox.SelectionAlignment = HorizontalAlignment.Right;
                        break;
                }
            }
        }

        private float GetZoomFactor()
        {
            var hasWorld = _editEngine.Host.HostControl as IHasWorld;

            // ReSharper disable once PossibleNullReferenceException
            return (hasWorld != null) ? hasWorld.Matrix.Elements[0] : 1.0f;
        }

        private Rectangle ConvertToClientBoundsForTextBox(RectangleF worldBounds, int lines = 1)
        {
            var hasWorld = _editEngine.Host.HostControl as IHasWorld;

            if (hasWorld == null)
                return Rectangle.Truncate(worldBounds);
            var screenRect = hasWorld.WorldConverter.TransformFromWorldRect(worldBounds);

            // X location of the actual text
            var x1 = (int) Math.Ceiling(screenRect.X);

            // Width that allows the text to fit to the width
            var x2 = (int) Math.Floor(screenRect.Right) - 2 - x1;

            // Gets the zooming from the HasWorld interface
            var worldConvert = hasWorld.Matrix;
            // Element 3 of the world matrix is the vertical scale; the height follows the host
            // font, not the editor font, times zoom and line count, e.g. 13 x 1.5 x 2 = 39.
            var zoom  = worldConvert.Elements[3];

            // Defines the default height of the textbox
            var y0 = (int) (_editEngine.Host.Font.Height * zoom * lines);

            Alignment alignment;
            if (_editEngine.Host.Alignment == null || !(_editEngine.Host.Alignment is Alignment))
                alignment = Alignment.Center;
            else
                alignment = (Alignment) _editEngine.Host.Alignment;

            // Vertical alignment
            int y1;
            switch (alignment)
            {
                case Alignment.TopLeft:
                case Alignment.TopCenter:
                case Alignment.TopRight:
                    y1 = (int) screenRect.Y;
                    break;

                case Alignment.CenterLeft:
                case Alignment.Center:
                case Alignment.CenterRight:
                    y1 = (int) (screenRect.Y + (screenRect.Height - y0) / 2);
                    break;

                case Alignment.BottomLeft:
                case Alignment.BottomCenter:
                case Alignment.BottomRight:
                    y1 = (int) (screenRect.Bottom - y0);
                    break;
                default:
                    y1 = (int) screenRect.Y;
                    break;
            }

            // Height gains one pixel under Qt only after y1 is computed, so the vertical position
            // is unaffected.
            if (Application.IsUsingQt) y0++;
            return new Rectangle(x1, y1, x2, y0);
        }

        #endregion Methods
    }
}
