using System;
using System.Collections.Generic;

using Melmedex.Utilities;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.InPlaceEditing;

using Rectangle = Melmedex.UI.Toolkit.Drawing.Rectangle;
using Point = Melmedex.UI.Toolkit.Drawing.Point;
using Size = Melmedex.UI.Toolkit.Drawing.Size;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies a combo color selector for a grid view. The selector allows the user to select from a drop-down list of selectable colors.
    /// </summary>
    public class GridViewColourDropDown : GridViewCell
    {
        private ColorSelectorDialog _selector;
        private bool _selectorShown;
        private bool _depressed;
        private int _colorCount;
        private bool _selectorMode;
        private Window _parentWindow;
        private Dialog _parentDialog;
        private bool _parentSet;
        private bool _autoApply;
        private bool _skipClick;
        private bool _focusLost;
        private List<Color> _colorList = new List<Color>();
        private static SizeF _buttonSize = new SizeF(16, 16);

        /// <summary>
        /// Constructs a <see cref="GridViewColourDropDown"/> cell.
        /// </summary>
        /// <param name="colorCount">Specifies the number of entries in the <see cref="ColorSelectorDialog"/> selector when it is opened for editing. </param>
        public GridViewColourDropDown(int colorCount)
        {
            _colorCount = colorCount;
        }

        /// <summary>
        /// Constructs a <see cref="GridViewColourDropDown"/> cell.
        /// </summary>
        /// <param name="colorCount">Specifies the number of entries in the <see cref="ColorSelectorDialog"/> selector when it is opened for editing. </param>
        /// <param name="parentWin">Specifies the parent window for the <see cref="ColorSelectorDialog"/> selector opened for editing. </param>
        public GridViewColourDropDown(int colorCount, Window parentWin)
            : this(colorCount)
        {
            if (parentWin != null)
            {
                _parentWindow = parentWin;
                _parentSet = true;
            }
        }

        /// <summary>
        /// Constructs a <see cref="GridViewColourDropDown"/> cell.
        /// </summary>
        /// <param name="colorCount">Specifies the number of entries in the <see cref="ColorSelectorDialog"/> selector when it is opened for editing. </param>
        /// <param name="selectorMode">Specifies the selection mode for the <see cref="ColorSelectorDialog"/> opened for editing. </param>
        /// <param name="parentWin">Specifies the parent window for the <see cref="ColorSelectorDialog"/> selector opened for editing. </param>
        public GridViewColourDropDown(int colorCount, bool selectorMode, Window parentWin)
            : this(colorCount, parentWin)
        {
            SelectorMode = selectorMode;
        }

        /// <summary>
        /// Constructs a <see cref="GridViewColourDropDown"/> cell.
        /// </summary>
        /// <param name="parentWin">Specifies the parent window for the <see cref="ColorSelectorDialog"/> selector opened for editing. </param>
        public GridViewColourDropDown(Window parentWin)
            : this(0, parentWin)
        {
        }

        /// <summary>
        /// Constructs a <see cref="GridViewColourDropDown"/> cell.
        /// </summary>
        /// <param name="colorCount">Specifies the number of entries in the <see cref="ColorSelectorDialog"/> selector when it is opened for editing. </param>
        /// <param name="parentDlg">Specifies the parent dialog for the <see cref="ColorSelectorDialog"/> selector opened for editing. </param>
        public GridViewColourDropDown(int colorCount, Dialog parentDlg)
            : this(colorCount)
        {
            if (parentDlg != null)
            {
                _parentDialog = parentDlg;
                _parentSet = true;
            }
        }

        /// <summary>
        /// Constructs a <see cref="GridViewColourDropDown"/> cell.
        /// </summary>
        /// <param name="colorCount">Specifies the number of entries in the <see cref="ColorSelectorDialog"/> selector when it is opened for editing. </param>
        /// <param name="selectorMode">Specifies the selection mode for the <see cref="ColorSelectorDialog"/> opened for editing. </param>
        /// <param name="parentDlg">Specifies the parent dialog for the <see cref="ColorSelectorDialog"/> selector opened for editing. </param>
        public GridViewColourDropDown(int colorCount, bool selectorMode, Dialog parentDlg)
            : this(colorCount, parentDlg)
        {
            SelectorMode = selectorMode;
        }

        /// <summary>
        /// Constructs a <see cref="GridViewColourDropDown"/> cell.
        /// </summary>
        /// <param name="parentDlg">Specifies the parent dialog for the <see cref="ColorSelectorDialog"/> selector opened for editing. </param>
        public GridViewColourDropDown(Dialog parentDlg)
            : this(0, parentDlg)
        {
        }

        /// <summary>
        /// Gets and sets the selection mode for the <see cref="ColorSelectorDialog"/> when it is in the opened for editing state.
        /// </summary>
        /// <value><b>true</b> if the color selector is constructed in a selector mode. <b>false</b> otherwise.</value>
        public bool SelectorMode
        {
            get { return _selectorMode; }
            set { _selectorMode = value; }
        }

        private bool Depressed
        {
            get { return _depressed; }
            set
            {
                if (value != Depressed)
                {
                    _depressed = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets and sets the sequence of colors contained in the <see cref="ColorSelectorDialog"/> selector when the selector is opened for editing.
        /// Color elements in the sequence outside of the number of color entries specified in the constructor are not shown.
        /// In other words, <code>Colors.ToArray().Length &lt;= ColorCount</code>.
        /// </summary>
        /// <value>The sequence of colors contained in the selector at the time that the selector is opened for editing.</value>
        public IEnumerable<Color> Colors
        {
            get { return _colorList; }
            set
            {
                // The incoming sequence is copied, so later changes to the caller's collection do
                // not reach the cell.
                List<Color> colorList = new List<Color>(value);

                // A count of zero or less means no limit, so the list is kept whole; otherwise the
                // tail is cut so at most _colorCount entries remain. For example, 7 colours with a
                // count of 5 gives trimTo 2 and keeps the first 5.
                if (_colorCount > 0 && colorList.Count > _colorCount)
                {
                    int trimTo = colorList.Count - _colorCount;

                    colorList.RemoveRange(colorList.Count - trimTo, trimTo);
                }

                _colorList = colorList;
            }
        }

        /// <summary>
        /// Gets and sets the auto apply functionality of the cell.
        /// </summary>
        /// <value><b>true</b> if auto apply functionality is enabled and colors in selector are applied on losing focus. <b>false</b> otherwise.</value>
        public bool AutoApply
        {
            get { return _autoApply; }
            set { _autoApply = value; }
        }

        /// <summary>
        /// Called to calculate the desired size of the cell.
        /// </summary>
        /// <param name="forceUnwrappedText"><b>true</b> to force the size calculation to ignore text wrapping. <b>false</b> to consider text wrapping if required.</param>
        /// <returns>The size calculated for the cell.</returns>
        public override SizeF GetPreferredClientSize(bool forceUnwrappedText)
        {
            string text = Text;
            // An empty text still needs a height, so one character is measured in its place.
            if (text.Length == 0)
            {
                text = "X";
            }

            SizeF textsize = Graphics.MeasureStringWithNonspecificGraphics(text, Font);

            // Adds 8 pixels of padding on each axis; the height is then raised to at least the
            // 16-pixel button, and the button width is added so text and button sit side by side.
            // For example, text 40x12 becomes 64x20.
            textsize.Height += 8;
            textsize.Width += 8;
            if (textsize.Height < _buttonSize.Height)
            {
                textsize.Height = _buttonSize.Height;
            }

            textsize.Width += _buttonSize.Width;

            return textsize;
        }

        /// <summary>
        /// Determines if control is selectable by mouse and keyboard actions.
        /// </summary>
        protected internal override bool IsSelectable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Handles the mouse down event over the combo selector.
        /// </summary>
        /// <param name="args">The mouse event arguments.</param>
        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown(args);

            // Only a plain left click on an editable cell toggles the drop-down; Shift, Ctrl or
            // Alt clicks are ignored. A click flagged by _skipClick is swallowed once, because
            // that click already closed the selector.
            if (!ReadOnly && args.Button == MouseButton.Left && args.MouseEventArgs.Modifiers == Keys.None && !_skipClick)
            {
                if (!Depressed)
                {
                    Depressed = true;
                    ShowDropDown();
                }
                else
                {
                    Depressed = false;
                    CloseDropDown();
                }
            }
            // The flag is cleared on every mouse down, so it suppresses at most one click.
            _skipClick = false;

            return false;
        }

        /// <summary>
        /// Paints the selector into the grid view.
        /// </summary>
        /// <param name="graphics">The graphics context.</param>
        protected override void OnPaint(Graphics graphics)
        {
            base.OnPaint(graphics);

            FillColors(graphics);
            DrawTriangle(graphics);
        }

        /// <summary>
        /// Handles the keyboard down event when the combo selector is in focus.
        /// </summary>
        /// <param name="args">The keyboard event arguments.</param>
        protected override bool OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            switch (args.KeyCode)
            {
                case Keys.Down:
                    // Down without Alt falls through to the default return of false, leaving the
                    // key to normal navigation.
                    if ((args.Modifiers & Keys.Alt) == 0)
                    {
                        break;
                    }

                    // A read-only cell still reports the key as handled, so Alt+Down and F2 are
                    // consumed without opening anything.
                    if (ReadOnly)
                    {
                        return true;
                    }
                    ShowDropDown();
                    return true;

                case Keys.Escape:
                    if (_selectorShown)
                    {
                        CloseDropDown();
                    }
                    // Escape is always reported as handled, whether or not the selector is open.
                    return true;

                default:
                    if (args.KeyCode == Keys.F2)  // EditKey - is not exposed by KeyEventArgs.
                    {
                        if (ReadOnly)
                        {
                            return true;
                        }
                        ShowDropDown();
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Called when the cell loses focus.
        /// </summary>
        /// <param name="args">The arguments from the focus lost event.</param>
        protected override void OnLostFocus(EventArgs args)
        {
            base.OnLostFocus(args);

            // Setting _focusLost first tells the Deactivated handler that this close came from
            // focus loss, so it neither applies colours nor closes again.
            if (_selectorShown)
            {
                _focusLost = true;
                CloseDropDown();
            }
        }

        private void ShowDropDown()
        {
            // Scrolling happens before the location is computed in CreateDialog, so the selector
            // is placed against the cell's visible bounds.
            ParentGridView.EnsureCellIsInVisibleRegion(this);

            // Without an explicit parent the nearest enclosing Window is looked up on every open,
            // since the grid may have been reparented.
            if (!_parentSet)
            {
                _parentWindow = GetParentWindow();
            }

            // A new selector is built on each open, seeded from the current colour list, so edits
            // not applied are discarded.
            CreateDialog();

            // A parent window wins over a parent dialog; with neither, the selector is shown
            // unowned.
            if (_parentWindow != null)
            {
                _selector.Parent = _parentWindow;
                _selector.Show(_parentWindow);
            }
            else if (_parentDialog != null)
            {
                _selector.Parent = _parentDialog;
                _selector.Show(_parentDialog);
            }
            else
            {
                _selector.Show();
            }
            _selector.Focus();
            _selectorShown = true;
        }

        private void CloseDropDown()
        {
            // The backing field is set directly, skipping the Depressed setter and its
            // MarkCellDirty call.
            _depressed = false;
            _selector.Close();
            if (ParentGridView != null)
            {
                ParentGridView.Focus();
            }

            _selectorShown = false;
        }

        private void CreateDialog()
        {
            _selector = new ColorSelectorDialog(_colorList, (uint)_colorCount, _selectorMode);

            _selector.Style = DialogStyle.ToolWindow;
            _selector.WindowState = WindowState.Normal;
            _selector.BackColor = BackColor;
            _selector.ApplyButtonClicked += _selector_ApplyButtonClicked;
            _selector.Deactivated += _selector_Deactivated;
            _selector.SizeChanged += _selector_SizeChanged;
            // The location depends on the selector's size, so it is computed after the dialog is
            // configured and recomputed whenever the size changes.
            _selector.Location = GetSelectorLocation();
        }

        private void _selector_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            _selector.Location = GetSelectorLocation();
        }

        private void _selector_Deactivated(object sender, EventArgs args)
        {
            // A deactivation caused by the cell losing focus only closes the selector and resets
            // the flag; auto-apply is not run.
            if (_focusLost)
            {
                if (_selectorShown)
                {
                    CloseDropDown();
                }
                _focusLost = false;
                return;
            }

            if (_selectorShown)
            {
                // With AutoApply, clicking away keeps the edit; ApplyColors also closes the
                // selector.
                if (AutoApply)
                {
                    ApplyColors();
                }
                else
                {
                    CloseDropDown();
                }

                // Under Qt, deactivation arrives before the click that caused it. If the cursor is
                // over this cell, the next mouse down is skipped so it does not reopen the
                // selector just closed.
                if (Application.IsUsingQt)
                {
                    PointF mousePositionRelativeToSelf = (PointF)ParentGridView.PointToClient(Point.Truncate(ParentGridView.WorldConverter.TransformToWorldPoint(GlobalAPI.GetCursorPos().ToPointF())));
                    if (Bounds.Contains(mousePositionRelativeToSelf))
                    {
                        _skipClick = true;
                    }
                }
            }
        }

        private Window GetParentWindow()
        {
            // Walks up from the grid's parent and returns the first Window, or null when none
            // encloses the grid.
            Control parent = ParentGridView.Parent;

            while (parent != null)
            {
                if (parent is Window)
                {
                    return parent as Window;
                }
                parent = parent.Parent;
            }
            return null;
        }

        private Point GetSelectorLocation()
        {
            // The cell's bounds are converted from world to client coordinates; only their width
            // is used, for the leftward shifts.
            Rectangle bounds = Rectangle.Truncate(ParentGridView.WorldConverter.TransformFromWorldRect(Bounds));

            // The first choice places the selector just below the cell's bottom-left corner, one
            // pixel inside.
            Point tempPoint = ParentGridView.PointToGlobal(Point.Truncate(ParentGridView.WorldConverter.TransformFromWorldPoint(
                new PointF(Bounds.Left + 1, Bounds.Bottom + 1))));

            int selectorHeight = _selector.Height;

            Rectangle workingArea = Screen.WorkingAreaAcrossAllScreens;
            Size size = _selector.Size;

            Rectangle selectorBounds = new Rectangle(tempPoint, size);

            // Only the bottom-right corner is tested against the combined working area of all
            // screens.
            if (workingArea.Contains(selectorBounds.BottomRightPoint))
            {
                return tempPoint;
            }
            //open above
            tempPoint = new Point(tempPoint.X, tempPoint.Y - (int)Bounds.Height - selectorHeight);
            selectorBounds = new Rectangle(tempPoint, size);
            if (workingArea.Contains(selectorBounds.BottomRightPoint))
            {
                return tempPoint;
            }
            //open left
            tempPoint = new Point(tempPoint.X - selectorBounds.Width + bounds.Width, tempPoint.Y);
            selectorBounds = new Rectangle(tempPoint, size);

            if (workingArea.Contains(selectorBounds.BottomRightPoint))
            {
                return tempPoint;
            }
            //open above and left
            return new Point(tempPoint.X - bounds.Width, tempPoint.Y);
        }

        private void _selector_ApplyButtonClicked(object sender, EventArgs args)
        {
            ApplyColors();
        }

        private void ApplyColors()
        {
            _colorList = new List<Color>(_selector.Colors);

            // Builds a comma-separated list of the colours' string forms, with no trailing comma;
            // an empty list gives an empty string.
            var newColorString = "";
            for (int i = 0; i != _colorList.Count; ++i)
            {
                newColorString += _colorList[i] + (i + 1 != _colorList.Count ? "," : "");
            }

            // The edit is reported as an after-edit event with an unknown end reason, as it comes
            // from the selector and not an edit engine.
            GridViewCellEditEventArgs newArgs = new GridViewAfterCellEditEventArgs(this, newColorString, EditEngine.EndEditReason.Unknown);

            if (ParentGridView != null)
            {
                ParentGridView.ProcessAfterCellEdit(newArgs);
            }

            MarkCellDirty();

            if (ParentGridView != null)
            {
                ParentGridView.Focus();
            }

            CloseDropDown();
        }

        private void FillColors(Graphics graphics)
        {
            int colorCount = _colorList.Count;

            if (colorCount > 0)
            {
                // The width is split evenly among the colours; with no colours nothing is drawn
                // and the base paint shows through.
                float size = Bounds.Width / colorCount;
                float height = Bounds.Height;
                float xCoord = Bounds.X;
                float yCoord = Bounds.Y;

                for (int i = 0; i != colorCount; ++i)
                {
                    Brush b = new SolidBrush(new Color(_colorList[i].ToUInt()));

                    graphics.FillRectangle(b, new RectangleF(xCoord, yCoord, size, height));
                    xCoord += size;
                }
            }
        }

        private void DrawTriangle(Graphics graphics)
        {
            Image buttonImage;
            Image blackTriangles = EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16;

            if (Depressed)
            {
                buttonImage = EmbeddedImageAndIconLibrary.DropDownButton_Depressed_16x16;
            }
            else
            {
                buttonImage = EmbeddedImageAndIconLibrary.DropDownButton_16x16;
            }

            graphics.DrawImage(buttonImage, Rectangle.Round(ButtonBounds));
            // The triangle is drawn over the button image in the same rectangle, so the order
            // matters.
            graphics.DrawImage(blackTriangles, Rectangle.Round(ButtonBounds));
        }

        /// <summary>
        /// A 16x16 square at the right edge of the cell, centred vertically; when the cell is
        /// shorter than 16 the offset is negative.
        /// </summary>
        private RectangleF ButtonBounds
        {
            get
            {
                RectangleF bounds = Bounds;

                float heightDelta = (bounds.Height - _buttonSize.Height) / 2;
                PointF origin = new PointF(bounds.Right - _buttonSize.Width, bounds.Top + heightDelta);

                return new RectangleF(origin, _buttonSize);
            }
        }
    }
}
