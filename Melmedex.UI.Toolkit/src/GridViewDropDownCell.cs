using System;
using System.Linq;

using Melmedex.Utilities;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.InPlaceEditing;
using IEditorHost = Melmedex.UI.Toolkit.InPlaceEditing.IEditorHost;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Implements a GridView cell that offers a drop down list of items
    /// </summary>
    public class GridViewDropDownCell : GridViewDropDownCellBase, IGridViewEditableItem, IEditorHost
    {
        /// <summary>
        /// An item in the cell's drop down list
        /// A GridViewDropDownItem can be customized to have a different font than the parent GridView cell
        /// </summary>
        public class GridViewDropDownItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public GridViewDropDownItem()
            {
                // Skips the Text setter so a new item never looks up a list box row before it has
                // a parent cell.
                _text = string.Empty;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="text"></param>
            public GridViewDropDownItem(string text)
            {
                // Goes through the setter so a null text is stored as an empty string.
                this.Text = text;
            }

            /// <summary>
            /// Gets or sets the description of this cell's drop down item.
            /// </summary>
            /// <remarks>
            /// A null string will be viewed as an empty string.
            /// </remarks>
            public string Text
            {
                get { return _text; }
                set
                {
                    if (value == null) value = string.Empty;
                    // Compares against the getter, so setting the same text again neither
                    // reassigns nor touches an open list box row.
                    if (value != this.Text)
                    {
                        _text = value;
                        // Keeps an open drop down in step with the item; when no list is open
                        // there is nothing to update.
                        ListBoxItem typeToUpdate = GetListBoxItem();
                        if (typeToUpdate != null)
                            typeToUpdate.Text = value;
                    }
                }
            }

            /// <summary>
            /// Gets or sets the font of this cell's drop down item
            /// </summary>
            public Font Font
            {
                // The font falls back in order: this item's own font, then the parent cell's font,
                // then the theme control font.
                get
                {
                    if (_font != null)
                        return _font;
                    if (_parentCell != null)
                        return _parentCell.Font;
                    return Theme.ControlFont;
                }
                set
                {
                    // Compares against the resolved font, so assigning the inherited font again is
                    // a no-op and leaves _font null.
                    if (value != this.Font)
                    {
                        _font = value;
                        ListBoxItem typeToUpdate = GetListBoxItem();
                        if (typeToUpdate != null)
                            typeToUpdate.Font = value;
                    }
                }
            }

            internal void SetParentGridViewDropDownCell(GridViewDropDownCell cell)
            {
                _parentCell = cell;
            }

            private string _text;
            private Font _font;
            private GridViewDropDownCell _parentCell;
            /// <summary>
            /// Maps this item to its row in the open list by its position in ItemList. This only
            /// holds because the list is filled from ItemList in the same order.
            /// </summary>
            private ListBoxItem GetListBoxItem()
            {
                if (_parentCell == null || _parentCell._editingListBox == null) return null;
                int index = Array.IndexOf(_parentCell.ItemList, this);
                // A negative index means this item is not in ItemList. An index past the row count
                // means the list was filled before the item was added.
                if (index < 0 || index >= _parentCell._editingListBox.Items.Count) return null;
                return _parentCell._editingListBox.Items[index];
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GridViewDropDownCell()
        {
            // The default padding is 5 on the left only; TextBounds and ButtonBounds both read it.
            this.Padding = DefaultPadding;
            _useEllipsis = true;
            _textAlignment = Alignment.MiddleLeft;
            // The edit engine calls back into this cell through IGridViewEditableItem and
            // IEditorHost, so it must be created after the fields it reads are set.
            _editEngine = new GridViewEditEngine(this, EditEngine.EditorType.Text);
        }

        public GridViewDropDownCell(string text)
            : this()
        {
            this.Text = text;
        }

        /// <summary>
        /// Gets the list of items in this cell's drop down list
        /// </summary>
        public GridViewDropDownItem[] ItemList
        {
            // Never returns null. An unset list reads as a new empty array on every call, so
            // callers get no shared instance to add to.
            get { return _itemList ?? new GridViewDropDownItem[0]; }
            set
            {
                // Only the reference is stored. A list that is already open is not rebuilt until
                // the drop down is next shown.
                if (this.ItemList != value)
                {
                    _itemList = value;
                    if (value != null)
                    {
                        foreach (GridViewDropDownItem item in value)
                        {
                            if (item != null)
                                item.SetParentGridViewDropDownCell(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not this cell's text should
        /// be elided with "..." if there is insufficient space to draw the full text.
        /// </summary>
        public bool UseEllipsis
        {
            get { return _useEllipsis; }
            set
            {
                if (value != this.UseEllipsis)
                {
                    _useEllipsis = value;
                    this.MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Returns false always since text wrapping is not applicable this control
        /// </summary>
        public override bool CanTextWrap { get { return false; } }

        /// <summary>
        /// Gets whether the text is editable
        /// </summary>
        public bool TextEditable
        {
            get { return _textEditable; }
            set
            {
                _textEditable = value;
            }
        }

        /// <summary>
        /// Gets or sets the text alignment for this cell
        /// </summary>
        public virtual Alignment TextAlignment
        {
            get { return _textAlignment; }
            set
            {
                if (value != this.TextAlignment)
                {
                    _textAlignment = value;
                    this.MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Adds a set of items to this cell's drop down item list
        /// </summary>
        /// <param name="items"></param>
        public void AddItems(params string[] items)
        {
            // A null entry becomes an item with empty text, because the item setter turns null
            // into an empty string.
            GridViewDropDownItem[] ddItems = new GridViewDropDownItem[items.Length];
            for(int i = 0; i < items.Length; ++i)
            {
                ddItems[i] = new GridViewDropDownItem(items[i]);
            }
            this.AddItems(ddItems);
        }

        /// <summary>
        /// Adds a set of items to this cell's drop down item list
        /// </summary>
        /// <param name="items"></param>
        public void AddItems(GridViewDropDownItem[] items)
        {
            GridViewDropDownItem[] currentItems = this.ItemList;
            // The result is a new array, so an item added while the list is open is not shown
            // until it reopens. Adding 2 items to 3 gives a 5-element array with the old items
            // first.
            GridViewDropDownItem[] newItems = new GridViewDropDownItem[currentItems.Length + items.Length];
            Array.Copy(currentItems, 0, newItems, 0, currentItems.Length);
            Array.Copy(items, 0, newItems, currentItems.Length, items.Length);
            this.ItemList = newItems;
        }

        protected virtual void SetDropDownControl(Control control)
        {
            DropDownControl = control;

        }

        /// <summary>
        /// Derived cells can override this to change how the after-edit event reaches the grid for
        /// a drop down selection.
        /// </summary>
        protected virtual void ProcessAfterCellEdit(GridViewCellEditEventArgs args)
        {
            this.ParentGridView.ProcessAfterCellEdit(args);
        }

        #region Overrides

        /// <summary>
        /// Returns true since this cell can always be selected
        /// </summary>
        protected internal override bool IsSelectable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Paints this cell's text and, when editable, its drop down button
        /// </summary>
        /// <param name="graphics"></param>
        protected override void OnPaint(Graphics graphics)
        {
            base.OnPaint(graphics);
            DrawText(graphics);
            // The drop down button is only drawn when the cell can be changed.
            if (!ReadOnly)
            {
                DrawTriangle(graphics);
            }
        }

        /// <summary>
        /// Initiates a cell editing operation or toggles the drop down UI. Handled mouse down events are not passed down to GridViewCell.
        /// </summary>
        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown(args);

            // IgnoreMouseDown is set when the popup was closed by clicking this same cell.
            // Skipping this click stops it from reopening the popup straight away.
            if (!this.IgnoreMouseDown)
            {
                if (TextEditable)
                {
                    // A plain left click in the text area of an editable cell edits the text
                    // instead of toggling the list.
                    if (TextBounds.Contains(args.Location) &&
                        !ReadOnly &&
                        args.Button == MouseButton.Left &&
                        args.MouseEventArgs.Modifiers == Keys.None &&
                        !this.DropDownShown)
                    {
                        // Only a click on an already selected cell starts editing. The first click
                        // just selects the cell and does not open the list.
                        if (this.Selected)
                            _editEngine.BeginEdit(this.Text, true, EditEngine.BeginEditReason.Mouse);
                        IgnoreMouseDown = false;
                        return false;
                    }
                }

                if (!ReadOnly && args.Button == MouseButton.Left && args.MouseEventArgs.Modifiers == Keys.None)
                {
                    if (!this.DropDownShown)
                        this.ShowDropDown();
                    else
                        this.HideDropDown(true);
                }
            }

            IgnoreMouseDown = false;
            return false;
        }

        /// <summary>
        /// Initiates edit with F2 or with an edit key when the text is editable
        /// </summary>
        protected override bool OnKeyDown(KeyEventArgs args)
        {
            // The base class handles Alt+Down and F4 first, so those open the list even when the
            // text is editable.
            if (base.OnKeyDown(args))
                return true;

            switch (args.KeyCode)
            {
                case Keys.F2:
                    // F2 is still marked as handled when editing is not allowed, so it does not
                    // reach the grid.
                    if (ReadOnly || !TextEditable)
                        return true;
                    BeginEdit(Text);
                    return true;

                default:
                    if (!ReadOnly && this.TextEditable && _editEngine.IsEditKey(args.KeyCode))
                    {
                        this.BeginEdit(this.Text);
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Initiates edit only if the pressed key is a character
        /// </summary>
        protected override bool OnKeyPress(KeyPressEventArgs args)
        {
            base.OnKeyPress(args);
            // A typed character replaces the text rather than being added to it: the edit starts
            // with just that character.
            if (!ReadOnly && this.TextEditable && _editEngine.IsEditCharacter(args.Character))
            {
                BeginEdit(args.Character.ToString());
                return true;
            }
            return false;
        }

        private void BeginEdit(string initialValue)
        {
            _editEngine.BeginEdit(initialValue, false, EditEngine.BeginEditReason.Keyboard);
        }

        /// <summary>
        /// Returns the preferred client size of this GridViewDropDownCell
        /// </summary>
        /// <returns></returns>
        public override SizeF GetPreferredClientSize(bool forceUnwrappedText)
        {
            SizeF textSize;
            // An empty cell in a grid is measured with one "X", so it keeps the height of one line
            // of text.
            if (this.ParentGridView == null || this.Text.Length > 0)
            {
                textSize = this.UnwrappedTextSize;
            }
            else //Approximate the height of a single line of text
            {
                using (var fm = new FontMetrics(this.ParentGridView))
                {
                    // Measures with GDI so the size matches the in-place text box, which is a .NET
                    // control.
                    fm.UseGdiOnSwf = true;  // we're doing a "InPlace TextBox" measurement here (which is dotnet).
                    textSize = fm.MeasureString("X", this.Font);
                }
            }

            // The cell is never shorter than the 16-pixel button.
            if (textSize.Height < _buttonSize.Height)
                textSize.Height = _buttonSize.Height;

            // Adds room for the button and the gap. With 40 wide text this gives 40 + 16 + 1 + 4 =
            // 61.
            textSize.Width += _buttonSize.Width + 1 + PADDING_BETWEEN_TEXT_AND_DROPDOWN_BUTTON;

            return textSize;
        }

        /// <summary>
        /// Gets the boundaries of the drop down button.
        /// </summary>
        protected internal override RectangleF ButtonBounds
        {
            get
            {
                RectangleF bounds = this.Bounds;
                // Centres the button vertically and keeps it Padding.Right in from the right edge.
                // In a 24 high cell the button starts 4 below the top.
                float verticalCenteringOffset = (bounds.Height - _buttonSize.Height) / 2;
                PointF location = new PointF(bounds.Right - (_buttonSize.Width + this.Padding.Right),
                    bounds.Top + verticalCenteringOffset);
                return new RectangleF(location, _buttonSize);
            }

        }

        /// <summary>
        /// Initializes this cell's drop down list control properties
        /// </summary>
        protected override void OnBeforeDropDownShown()
        {
            Depressed = true;
            // The list box is created again each time the drop down opens, because
            // OnBeforeDropDownHidden sets it to null.
            if (_editingListBox == null)
            {
                _editingListBox = new ListBox();
                _editingListBox.IsMultiSelectable = false;
                _editingListBox.DrawFocusBorderOnFocusedItem = false;
                _editingListBox.BorderStyle = BorderStyle.Fixed3d;
                _editingListBox.MouseUp += EditingListBox_MouseUp;
                _editingListBox.KeyDown += EditingListBox_KeyDown;
                _editingListBox.MouseMove += EditingListBox_MouseMove;
                SetDropDownControl(_editingListBox);
            }
            // The rows are rebuilt from ItemList each time, so row index matches item index.
            // GetListBoxItem relies on this.
            _editingListBox.Items.Clear();
            if(_itemList != null)
                _editingListBox.Items.AddRange(_itemList.Select(item => new ListBoxItem
                {
                    Text = item.Text,
                    Font = item.Font
                }));
            // Preselects the row that matches the current text. If no row matches, nothing is
            // selected.
            int indexOfText = _editingListBox.Items.IndexOf(this.Text);
            if (indexOfText != -1)
            {
                _editingListBox.SelectIndices(new[] {indexOfText});
            }

            _editingListBox.ForeColor = ForeColor;
            _editingListBox.BackColor = Utilities.Palette.White;

            base.OnBeforeDropDownShown();
        }

        /// <summary>
        /// Begins capturing the mouse in order to close popup when user clicks anywhere other than the control
        /// Also sets focus so a mouse click will unfocus this cell
        /// </summary>
        protected override void OnAfterDropDownShown()
        {
            base.OnAfterDropDownShown();
            // Focus moves to the list so it gets the arrow keys, Enter and Escape.
            _editingListBox.Focus();

            // Mouse capture is only used when not running on Qt. It lets a click outside the list
            // close it.
            if (!Application.IsUsingQt)
            {
                _editingListBox.IsMouseCaptured = true;
            }
        }

        /// <summary>
        /// Ends capturing mouse, and detaches event handlers from the drop down control
        /// </summary>
        protected override void OnBeforeDropDownHidden(bool userCancelled)
        {
            // Returns early if the list has already been released, which can happen when the drop
            // down is hidden again.
            if (_editingListBox == null) return;
            if (!Application.IsUsingQt)
                _editingListBox.IsMouseCaptured = false;

            GridViewCellEditEventArgs args = null;
            // The after-edit event is raised before the text is set, so handlers can cancel the
            // change by setting CancelEdit.
            if (!userCancelled && ListOperations.Count(_editingListBox.SelectedItems) != 0)
            {
                args = new GridViewAfterCellEditEventArgs(this, _editingListBox.SelectedItems[0].Text, EditEngine.EndEditReason.Unknown);
                ProcessAfterCellEdit(args);
            }

            // The handlers are detached here because a new list box with new handlers is made on
            // the next show.
            _editingListBox.MouseUp -= EditingListBox_MouseUp;
            _editingListBox.KeyDown -= EditingListBox_KeyDown;
            _editingListBox.MouseMove -= EditingListBox_MouseMove;

            // Set the value base on AfterCellEditEvent
            if (!userCancelled && (args == null || !args.CancelEdit) && ListOperations.Count(_editingListBox.SelectedItems) != 0)
            {
                this.Text = _editingListBox.SelectedItemTexts[0];
            }

            // This must come after the text is set: with _editingListBox null, the item setters
            // and GetListBoxItem stop updating rows.
            _editingListBox = null;
            base.OnBeforeDropDownHidden(userCancelled);
        }

        /// <summary>
        /// Changes the down-arrow blue highlight state back to regular
        /// </summary>
        protected override void OnAfterDropDownHidden()
        {
            base.OnAfterDropDownHidden();
            Depressed = false;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Shared by painting, hit testing and sizing. Changing it moves the button, the text area
        /// and the preferred width together.
        /// </summary>
        private static SizeF _buttonSize = new SizeF(16, 16);
        private static int PADDING_BETWEEN_TEXT_AND_DROPDOWN_BUTTON = 4;

        private ListBox _editingListBox;

        private bool _textEditable;
        private GridViewEditEngine _editEngine;

        internal static Padding DefaultPadding = new Padding(5, 0, 0, 0);

        private GridViewDropDownItem[] _itemList;
        private bool _useEllipsis;
        private bool _depressed;
        private Alignment _textAlignment;

        /// <summary>
        /// The bounds in which to draw this cell's text.
        /// </summary>
        protected internal virtual RectangleF TextBounds
        {
            get
            {
                RectangleF bounds = this.Bounds;
                float left = bounds.X + this.Padding.Left;
                // The text area stops before the button and the 4-pixel gap, so text never runs
                // under the triangle.
                float right = bounds.Right - this.Padding.Right - _buttonSize.Width - PADDING_BETWEEN_TEXT_AND_DROPDOWN_BUTTON;
                float top = bounds.Y + this.Padding.Top;
                float bottom = bounds.Bottom - this.Padding.Bottom;
                return new RectangleF(left, top, right - left, bottom - top);
            }
        }

        #region Drawing functions

        /// <summary>
        /// Draws the cell's text without wrapping in a bounding rectangle described by <c>TextBounds</c>. If
        /// the text is larger than this bounding rectangle, the cell is elided with the "..." string.
        /// </summary>
        /// <param name="graphics"></param>
        private void DrawText(Graphics graphics)
        {
            RectangleF textBounds = TextBounds;
            // Nothing is drawn when the cell is too narrow or short to hold readable text.
            if (textBounds.Width < 2 || textBounds.Height < 2)
                return;

            // The text is cut to 1 pixel wider than the bounds, which allows for the slack in the
            // measurement.
            string elidedText = UseEllipsis ?
                TextRenderer.GetStringWithEllipsis(graphics, this.Font, Text, textBounds.Width + 1) :
                Text;

            using (StringFormat sf = new StringFormat())
            {
                using (Pen textPen = new Pen(this.ForeColor))
                {
                    sf.ApplyAlignment(TextAlignment);
                    sf.Trimming = StringTrimming.None;
                    TextRenderer.DrawText(graphics, textPen, Font, textBounds, sf, elidedText);
                }
            }
        }

        /// <summary>
        /// Draws the pull-down triangle shown when this cell can be edited
        /// </summary>
        private void DrawTriangle(Graphics graphics)
        {
            Image triangleImageToUse = EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16;
            Image regularImageToUse = Depressed ? EmbeddedImageAndIconLibrary.DropDownButton_Depressed_16x16 :
                                                  EmbeddedImageAndIconLibrary.DropDownButton_16x16;
            // The button background is drawn first and the triangle on top, so the triangle stays
            // visible in both button states.
            graphics.DrawImage(regularImageToUse, Rectangle.Round(ButtonBounds));
            graphics.DrawImage(triangleImageToUse, Rectangle.Round(ButtonBounds));
        }

        #endregion

        private void EditingListBox_MouseMove(object sender, MouseEventArgs args)
        {
            if (_editingListBox == null) return;
            // The row under the mouse becomes the selection, so it is the row that will be
            // committed when the mouse is released.
            int index = _editingListBox.GetIndexFromPoint(args.Location);
            if (index == -1)
                return;
            _editingListBox.SelectIndices(new[] { index });
            _editingListBox.FocusedIndex = index;
        }

        private void EditingListBox_MouseUp(object sender, MouseEventArgs args)
        {
            // The list only closes with a commit when the mouse is released inside it. Outside the
            // list, closing is left to focus loss or mouse capture.
            if (args.Location.X >= 0 && args.Location.Y >= 0 && args.Location.X <= _editingListBox.Width && args.Location.Y <= _editingListBox.Height)
                HideDropDown(false);
        }

        private void EditingListBox_KeyDown(object sender, KeyEventArgs args)
        {
            switch (args.KeyCode)
            {
                case Keys.Escape:
                    HideDropDown(true);
                    break;
                case Keys.Enter:
                    // The list is hidden and committed before focus moves down, so the value is
                    // stored in this cell and not the next one.
                    HideDropDown(false);
                    if (this.ParentGridView != null)
                    {
                        GridViewCell nextAdjacentSelectableCell = this.ParentGridView.SelectionManager.FindAdjacentSelectableCell(this, GridViewCellSearchDirection.Down, true);
                        if (nextAdjacentSelectableCell != null)
                        {
                            // The cell is deselected without raising its usual selection handling,
                            // so only the cell below ends up selected.
                            this.InternalSetSelected(false, false);
                            nextAdjacentSelectableCell.Selected = true;
                            this.ParentGridView.FocusedCell = nextAdjacentSelectableCell;
                        }
                    }
                    break;
            }
        }

        #endregion

        private bool Depressed
        {
            get
            {
                return _depressed;
            }
            set
            {
                // Only a change of state repaints the cell, which redraws the button image.
                if (value != this.Depressed)
                {
                    _depressed = value;
                    this.MarkCellDirty();
                }
            }
        }

        #region IEditorHost Explicit Implementation

        object IEditorHost.CurrentValue
        {
            get
            {
                return Text;
            }
            set
            {
                // Any value that is not a string sets the text to an empty string, through the
                // null-to-empty rule.
                Text = value as string;
            }
        }

        UserControl IEditorHost.HostControl
        {
            get
            {
                return ParentGridView;
            }
        }

        object IEditorHost.Alignment
        {
            get
            {
                return Alignment.MiddleLeft;
            }
        }

        RectangleF IEditorHost.InPlaceEditingControlBounds
        {
            get
            {
                // Shifted 1 pixel right to line up with where DrawText puts the text.
                return RectangleF.Offset(TextBounds, 1, 0);
            }
        }

        bool IEditorHost.DynamicallyChangeEditingControlBounds
        {
            get
            {
                return false;
            }
        }

        RectangleF IEditorHost.InPlaceEditingControlMaximumBounds
        {
            get
            {
                // The maximum and the normal bounds are the same, so the editor never grows past
                // the text area.
                return ((IEditorHost)this).InPlaceEditingControlBounds;
            }
        }

        RectangleF IEditorHost.InPlaceEditingControlMinimumBounds
        {
            get
            {
                return RectangleF.Empty;
            }
        }

        void IEditorHost.ProcessInPlaceEditingControlBoundsChanged()
        {
        }

        #endregion

        #region IGridViewEditableItem

        public void BeginEdit()
        {
            _editEngine.BeginEdit();
        }

        public override void EndEdit()
        {
            _editEngine.EndEdit();
        }

        public override void EndEdit(bool cancelled)
        {
            _editEngine.EndEdit(cancelled);
        }

        #endregion
    }
}
