using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using math = System.Math;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// List box
    /// </summary>
    [Published]
    public class ListBox : ScrollableControl
    {
        #region Fields (18)

        /// <summary>
        /// The collection reports every add and remove back to this control, so items are only laid
        /// out and parented through it.
        /// </summary>
        private ListBoxItemCollection _items;
        private bool _multiselect;
        private bool _integralHeight;
        private BorderStyle _borderStyle;
        private Melmedex.Utilities.Color _selectionColor;
        private Melmedex.Utilities.Color _unselectedColor;
        private int _focusedIndex;
        /// <summary>
        /// Holds indices into Items in the order they were chosen; every reader indexes Items with
        /// them, so each entry must stay within range.
        /// </summary>
        private List<int> _selectedIndices;
        private bool _shiftKeyDown;
        /// <summary>
        /// Index of the row under the mouse, or -1 when the mouse is over no row or outside the
        /// control.
        /// </summary>
        private int _indexCurosrIsOver = -1;
        /// <summary>
        /// Anchor of a Shift range selection; -1 means no anchor yet, and SelectItem then picks one
        /// from the last selection or the clicked row.
        /// </summary>
        private int _focusedIndexWhenShiftWentDown = -1;
        private bool _showItemFocus = true;

        ///<summary>
        /// Raised when the selection changes
        ///</summary>
        [Published]
        public event ListBoxSelectionChangedEventDelegate SelectionChanged;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="ListBox"/> class
        /// </summary>
        [Published]
        public ListBox()
        {
            // initialize the control to default theme colors
            Font = Theme.ControlFont;
            BackColor = Theme.WindowColor;
            // Both colors use a low alpha so the fill tints the rows and the text drawn after it
            // stays readable.
            this._selectionColor = new Melmedex.Utilities.Color(0, 50, 200, 45);
            this._unselectedColor = new Melmedex.Utilities.Color(212, 208, 200, 45);

            // set default styles
            this.BorderStyle = BorderStyle.Dotted;

            // create collection holders
            this._items = new ListBoxItemCollection(this);
            this._selectedIndices = new List<int>();
        }

        #endregion Constructors

        #region Properties (11)

        ///<summary>
        /// Gets or sets a value indicating whether or not a user is allowed to select more than one item at a time
        ///</summary>
        [Published]
        public virtual bool IsMultiSelectable
        {
            get { return this._multiselect; }
            set
            {
                if (value != this.IsMultiSelectable)
                {
                    this._multiselect = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the focused indexed is shown with a surrounding dotted rectangle.
        /// </summary>
        [Published]
        public bool DrawFocusBorderOnFocusedItem
        {
            get { return this._showItemFocus; }
            set
            {
                if (value != this.DrawFocusBorderOnFocusedItem)
                {
                    this._showItemFocus = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style
        /// </summary>
        [Published]
        public BorderStyle BorderStyle
        {
            get { return this._borderStyle; }
            set
            {
                if (value != BorderStyle)
                {
                    this._borderStyle = value;
                    switch (this._borderStyle)
                    {
                        case BorderStyle.FixedSingle:
                            // The scroll bar padding matches the border width, so the bars sit
                            // inside the 1-pixel border.
                            this.ScrollBarPadding = new Padding(1, 1, 1, 1);
                            break;

                        case BorderStyle.Dotted:
                            // The dotted border is 2 pixels wide, the same as the starting offset
                            // that DoLayout uses for it.
                            this.ScrollBarPadding = new Padding(2, 2, 2, 2);
                            break;

                        default:
                            this.ScrollBarPadding = Padding.Empty;
                            break;
                    }

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the collection of items
        /// </summary>
        [Published]
        public ListBoxItemCollection Items
        {
            get { return this._items; }
        }

        /// <summary>
        /// Gets an array of selected indices
        /// </summary>
        [Published]
        public ReadOnlyCollection<int> SelectedIndices
        {
            // A new wrapper is built on each read but shares the live list, so a caller holding it
            // sees later selection changes.
            get { return new ReadOnlyCollection<int>(this._selectedIndices); }
        }

        /// <summary>
        /// Selects multiple indices.  It is important to leave out the 'params' here so that the function
        ///  will not conflict with PropertyGridStandardValuesEditor.SetStandardValues which uses indices and
        /// is duck typed.
        /// </summary>
        /// <param name="selectedIndices"></param>
        [Published]
        public void SelectIndices(IEnumerable<int> selectedIndices)
        {
            bool itemsChanged = false;

            // Clearing a non-empty selection already counts as a change, so passing an empty
            // sequence still raises SelectionChanged.
            if (this._selectedIndices.Count != 0)
            {
                itemsChanged = true;
                this._selectedIndices.Clear();
            }

            // The indices are taken as given, with no range check, sort or removal of duplicates.
            foreach (int selectedIndex in selectedIndices)
            {
                itemsChanged = true;
                this._selectedIndices.Add(selectedIndex);

                // can't proceed if not multi-selectable
                if (!this.IsMultiSelectable)
                {
                    break;
                }
            }

            if (itemsChanged)
            {
                this.Invalidate();
                this.OnSelectionChanged(new ListBoxSelectionChangedEventArgs(this.SelectedIndices,
                                                                             this.SelectedItems,
                                                                             this.SelectedItemTexts));
            }
        }

        /// <summary>
        /// Gets an array of item texts corresponding to the selected indices
        /// </summary>
        [Published]
        public ReadOnlyCollection<string> SelectedItemTexts
        {
            get
            {
                var strings = new string[this._selectedIndices.Count];
                for (int i = 0; i < this._selectedIndices.Count; i++)
                {
                    // This throws if a stored index no longer points to an item.
                    strings[i] = this.Items[this._selectedIndices[i]].Text;
                }

                return new ReadOnlyCollection<string>(strings);
            }
        }

        /// <summary>
        /// Gets a ListBoxItem for each selected index
        /// </summary>
        [Published]
        public ReadOnlyCollection<ListBoxItem> SelectedItems
        {
            get
            {
                var items = new ListBoxItem[this._selectedIndices.Count];
                for (int i = 0; i < this._selectedIndices.Count; i++)
                {
                    items[i] = this.Items[this._selectedIndices[i]];
                }

                return new ReadOnlyCollection<ListBoxItem>(items);
            }
        }

        /// <summary>
        /// Gets the focused index
        /// </summary>
        [Published]
        public int FocusedIndex
        {
            get { return this._focusedIndex; }
            set
            {
                if (value != this.FocusedIndex)
                {
                    this._focusedIndex = value;
                    // Scrolls before invalidating, so the repaint already shows the focused row.
                    this.MakeItemVisible(this._focusedIndex);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets if gets or sets whether the control should be resized to display whole rows
        /// </summary>
        [Published]
        public bool IntegralHeight
        {
            get { return this._integralHeight; }
            set
            {
                if (value != this.IntegralHeight)
                {
                    this._integralHeight = value;
                }
            }
        }

        #endregion Properties

        #region Methods (20)

        /// <summary>
        /// Gets the item index that the given point is over
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        [Published]
        public int GetIndexFromPoint(Point point)
        {
            // Rows are stored in world coordinates, so the point is changed to world space before
            // comparing; only Y is tested, so any X across the row counts as a hit.
            Point convertedPoint = Point.Truncate(this.WorldConverter.TransformToWorldPoint(point));

            for (int i = 0; i < this.Items.Count; i++)
            {
                var item = this.Items[i];
                if (convertedPoint.Y >= item.YCoord &&
                    convertedPoint.Y < item.YCoord + item.Height)
                {
                    return i;
                }
            }

            // -1 means the point is above, between or below all rows.
            return -1;
        }

        /// <summary>
        /// Gets the location and size of the item at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        [Published]
        public Rectangle GetItemRectangle(int index)
        {
            return this.GetItemRectangle(this.Items[index]);
        }

        /// <summary>
        /// Gets the location and size of the given item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [Published]
        public Rectangle GetItemRectangle(ListBoxItem item)
        {
            // The rectangle spans the whole control width; YCoord and Height are valid only after
            // DoLayout has run.
            return new Rectangle(0, item.YCoord, this.Width, item.Height);
        }

        /// <summary>
        /// Make the item at the given index visible to the user
        /// </summary>
        /// <param name="index"></param>
        [Published]
        public void MakeItemVisible(int index)
        {
            var itemRectangle = this.GetItemRectangle(index);
            var testRect = Rectangle.Ceiling(this.WorldConverter.TransformFromWorldRect(itemRectangle));

            // Scrolls by the overflow plus one pixel. For example, with a bottom of 105 and a
            // porthole height of 100, the value grows by 6.
            if (testRect.Bottom > this.PortholeSize.Height)
            {
                this.VerticalScrollBarValue += testRect.Bottom - this.PortholeSize.Height + 1;
            }
            else if (testRect.Top < 0)
            {
                // Scrolls up by the overshoot plus one pixel. For example, a top of -8 lowers the
                // value by 9.
                this.VerticalScrollBarValue -= 0 - testRect.Top + 1;
            }
        }

        /// <summary>
        /// Clears the list of currently selected items.
        /// </summary>
        [Published]
        public void ClearSelectedItems()
        {
            // SelectionChanged is raised even when the selection was already empty.
            this._selectedIndices.Clear();
            this.OnSelectionChanged(new ListBoxSelectionChangedEventArgs(this.SelectedIndices, this.SelectedItems, this.SelectedItemTexts));
            this.Invalidate();
        }

        /// <summary>
        /// Gets the preferred size of the control, derived from the sizes of its items
        /// </summary>
        [Published]
        public override Size PreferredSize
        {
            get
            {
                // compute height
                int height;

                // if there are items then derive the height from the last item
                if (this.Items.Count > 0)
                {
                    var item = this.Items[this.Items.Count - 1];
                    // The last row's bottom edge already includes the top border offset that
                    // DoLayout adds.
                    height = item.YCoord + item.Height;
                }
                else
                {
                    height = 0;
                }

                // if we have a border then account for this in the height
                if (this.BorderStyle == BorderStyle.Dotted)
                {
                    // Adds the border on both edges: 2 pixels on each side for Dotted and 1 on
                    // each side for FixedSingle.
                    height += 4;
                }
                else if (this.BorderStyle == BorderStyle.FixedSingle)
                {
                    height += 2;
                }

                // compute width by iterating through and finding the largest string rendered in Font
                string largestString = string.Empty;
                foreach (var item in this.Items)
                {
                    // The longest string is picked by character count, not by measured width, so a
                    // shorter string of wide glyphs may be measured too narrow.
                    if (item.Text.Length > largestString.Length)
                    {
                        largestString = item.Text;
                    }
                }

                // now when we have the largest string, we want to compute its width in the current Font.
                int width = 0;

                // if we have a border then account for this in the width
                if (this.BorderStyle == BorderStyle.Dotted)
                {
                    width += 4;
                }
                else if (this.BorderStyle == BorderStyle.FixedSingle)
                {
                    width += 2;
                }

                if (largestString.Length == 0)
                {
                    // With no items, or only empty texts, the width falls back to
                    // MinimumSize.Width plus the border.
                    width += MinimumSize.Width;
                }
                else
                {
                    var fontMetrics = new FontMetrics(this);

                    // Measures with the control's font even when an item has its own font.
                    width += (int)math.Ceiling(fontMetrics.MeasureString(largestString, Font).Width);
                    fontMetrics.Dispose();
                }

                // if using qt, add a few extra pixels due to focus indicator being offset
                if (Application.IsUsingQt)
                {
                    width += 6;
                }

                return new Melmedex.UI.Toolkit.Drawing.Size(width, height);
            }
        }

        /// <summary>
        /// Called to process an added item
        /// </summary>
        /// <param name="args"></param>
        internal void ProcessItemAdded(ListBoxItemCollectionModifiedEventArgs args)
        {
            // Selected and focused rows after the insertion point move down with their items.
            for (int i = 0; i < this._selectedIndices.Count; i++)
            {
                if (this._selectedIndices[i] >= args.Index)
                {
                    this._selectedIndices[i]++;
                }
            }

            if (this._focusedIndex > args.Index)
            {
                this._focusedIndex++;
            }

            // let the item know that it has a parent
            args.Item.SetParentListBox(this);
            // The layout has to run before OnItemAdded so that a handler reads valid YCoord and
            // Height values.
            this.DoLayout();
            this.OnItemAdded(args);
        }

        /// <summary>
        /// Called to process multiple added items
        /// </summary>
        /// <param name="itemCountBeforeAdd">The number of items in the collection prior to adding any items</param>
        /// <param name="items">List of items being added</param>
        internal void ProcessItemsAdded(int itemCountBeforeAdd, List<ListBoxItem> items)
        {
            this.DoLayout();
            foreach (var item in items)
            {
                // let the item know that it has a parent
                item.SetParentListBox(this);
                // Each item gets the index it now has, counting up from the old item count.
                this.OnItemAdded(new ListBoxItemCollectionModifiedEventArgs(itemCountBeforeAdd++, item));
            }
        }

        /// <summary>
        /// Called to process a removed item
        /// </summary>
        /// <param name="args"></param>
        internal void ProcessItemRemoved(ListBoxItemCollectionModifiedEventArgs args)
        {
            // if the item is selected, remove it
            if (this.SelectedIndices.IndexOf(args.Index) > -1)
            {
                var newSelectedIndices = new List<int>(this.SelectedIndices);
                newSelectedIndices.Remove(args.Index);
                for (int i = 0; i < newSelectedIndices.Count; i++)
                {
                    if (newSelectedIndices[i] > args.Index)
                    {
                        newSelectedIndices[i]--;
                    }
                }

                // Goes through SelectIndices so that the change is redrawn and SelectionChanged is
                // raised.
                this.SelectIndices(newSelectedIndices);
            }
            else
            {
                for (int i = 0; i < this._selectedIndices.Count; i++)
                {
                    if (this._selectedIndices[i] > args.Index)
                    {
                        this._selectedIndices[i]--;
                    }
                }
            }

            if (this._focusedIndex > args.Index)
            {
                this._focusedIndex--;
            }

            if (this._focusedIndex > this.Items.Count - 1)
            {
                this._focusedIndex = this.Items.Count - 1;
            }

            // let the item know that it is no longer part of this listbox
            args.Item.SetParentListBox(null);

            this.DoLayout();
            this.OnItemRemoved(args);
        }

        /// <summary>
        /// Provides a horizontal text offset depending on border style
        /// </summary>
        [Published]
        protected virtual int TextOffset
        {
            get
            {
                if (this.BorderStyle == BorderStyle.Dotted)
                {
                    // The text is set in from the left border so it does not touch the border or
                    // the focus rectangle.
                    return 3;
                }
                else if (this.BorderStyle == BorderStyle.FixedSingle)
                {
                    return 2;
                }
                else
                {
                    // to line things up nice!
                    return 1;
                }
            }
        }

        /// <summary>
        /// Called when a key is pressed down
        /// </summary>
        /// <param name="args"></param>
        [Published]
        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            if (this.Items.Count == 0)
            {
                return;
            }

            if (args.KeyCode == Keys.Down) //arrow down
            {
                // Navigation stops at either end of the list and does not wrap around.
                if (this._focusedIndex != this.Items.Count - 1)
                {
                    // With Shift held, the range runs from the anchor recorded when Shift went
                    // down.
                    this.SelectItem(args.Shift ? Keys.Shift : Keys.None, this._focusedIndex + 1, true);
                }
            }
            else if (args.KeyCode == Keys.Up) //arrow up
            {
                if (this._focusedIndex != 0)
                {
                    this.SelectItem(args.Shift ? Keys.Shift : Keys.None, this._focusedIndex - 1, true);
                }
            }
            else if (args.KeyCode == Keys.ShiftKey && !this._shiftKeyDown)
            {
                this._shiftKeyDown = true;
                this._focusedIndexWhenShiftWentDown = this._focusedIndex;
            }
        }

        /// <summary>
        /// Called when a key is released
        /// </summary>
        /// <param name="args"></param>
        [Published]
        protected override void OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);

            if (args.KeyCode == Keys.ShiftKey)
            {
                this._shiftKeyDown = false;
            }
        }

        /// <summary>
        /// Called when the mouse goes down
        /// </summary>
        /// <param name="args"></param>
        [Published]
        protected override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);

            if (args.Button != MouseButton.Left)
            {
                return;
            }

            int indexSelected = this.GetIndexFromPoint(args.Location);
            if (indexSelected == -1)
            {
                // no items are selected
                return;
            }

            // Mouse modifiers go to SelectItem unchanged, so Ctrl toggles a row and Shift extends
            // the range.
            this.SelectItem(args.Modifiers, indexSelected, true);
        }

        /// <summary>
        /// Called when the mouse moves
        /// </summary>
        /// <param name="args"></param>
        [Published]
        protected override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);
            int i = this.GetIndexFromPoint(args.Location);
            // Repaints only when the hovered row changes, not on every mouse move.
            if (i != this._indexCurosrIsOver)
            {
                this._indexCurosrIsOver = i;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Called when the mouse leaves the panel
        /// </summary>
        /// <param name="args"></param>
        [Published]
        protected override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);

            if (this._indexCurosrIsOver != -1)
            {
                this._indexCurosrIsOver = -1;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Triggers SelectionChanged event
        /// </summary>
        /// <param name="args"></param>
        [Published]
        protected virtual void OnSelectionChanged(ListBoxSelectionChangedEventArgs args)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, args);
            }
        }

        /// <summary>
        /// Called when an item is added
        /// </summary>
        /// <param name="args"></param>
        [Published]
        protected virtual void OnItemAdded(ListBoxItemCollectionModifiedEventArgs args)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Called when an item has been removed
        /// </summary>
        [Published]
        protected virtual void OnItemRemoved(ListBoxItemCollectionModifiedEventArgs args)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Called when the control needs to be drawn
        /// </summary>
        /// <param name="args"></param>
        [Published]
        protected override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);

            // The layout runs again on every paint, so the row positions follow font changes made
            // since the last layout.
            this.DoLayout();
            this.CheckSize();
            // The selection is painted first so the item text is drawn on top of it.
            this.DrawSelection(args.Graphics);
            this.DrawItems(args.Graphics);
            if (this.DrawFocusBorderOnFocusedItem)
            {
                this.DrawFocusRectangle(args.Graphics);
            }

            this.FillScrollBarIntersection(args);

            // border style
            if (this.BorderStyle == BorderStyle.FixedSingle)
            {
                ClassicTheme.DrawBorderFixed(args.Graphics, Rectangle.Truncate(this.WorldConverter.TransformToWorldRect(new Rectangle(0, 0, this.Width - 1, this.Height - 1))));
            }
            else if (this.BorderStyle == BorderStyle.Dotted)
            {
                ClassicTheme.DrawBorder3D(args.Graphics, Rectangle.Truncate(this.WorldConverter.TransformToWorldRect(new Rectangle(0, 0, this.Width - 1, this.Height - 1))), true);
            }

            // When the control is disabled, a translucent wash over everything dims the whole
            // control.
            if (!this.Enabled)
            {
                // we're going to draw unselected colors as a transparent overlay that way the objects in the background are still visible
                Brush b = new SolidBrush(this._unselectedColor);
                args.Graphics.FillRectangle(b, 0, 0, this.Width, this.Height);
                b.Dispose();
            }
        }

        /// <summary>
        /// Draws the items
        /// </summary>
        /// <param name="graphics"></param>
        protected virtual void DrawItems(Graphics graphics)
        {
            var text = new Pen(this.ForeColor);

            for (int i = 0; i < this.Items.Count; i++)
            {
                var item = this.Items[i];

                graphics.DrawText(text,
                                  item.Font,
                                  Point.Offset(this.GetItemRectangle(i).Location, this.TextOffset, 0),
                                  item.Text);
            }

            text.Dispose();
        }

        /// <summary>
        /// Draws the selection
        /// </summary>
        /// <param name="graphics"></param>
        protected virtual void DrawSelection(Graphics graphics)
        {
            Brush b;

            if (this.Enabled)
            {
                b = new SolidBrush(this._selectionColor);
            }
            else
            {
                b = new SolidBrush(this._unselectedColor);
            }

            foreach (int i in this._selectedIndices)
            {
                graphics.FillRectangle(b, this.GetItemRectangle(i));
            }

            b.Dispose();
        }

        /// <summary>
        /// Draws the selection rectangle
        /// </summary>
        /// <param name="graphics"></param>
        protected virtual void DrawFocusRectangle(Graphics graphics)
        {
            // draw a focus rectangle around the current focused item
            if (!this.Focused || this._focusedIndex < 0 || this._focusedIndex > this.Items.Count - 1)
            {
                return;
            }

            var item = this.Items[this._focusedIndex];

            // first calculate the actual string width of the text
            var metrics = new FontMetrics(this);
            int width = (int)math.Ceiling(metrics.MeasureString(item.Text, item.Font).Width);
            metrics.Dispose();

            // if using qt, add a few extra pixels due to focus indicator being offset
            if (Application.IsUsingQt)
            {
                // Qt draws the dotted outline offset by one pixel, so the width is widened to
                // match.
                width++;
            }

            Rectangle itemRectangle = this.GetItemRectangle(item);

            // next build a rect for just the text itself
            var textRectangle = new Rectangle(Point.Offset(itemRectangle.Location, this.TextOffset, 0),
                                              new Size(width + 1, itemRectangle.Height));

            // draw a rect around it
            Pen focusPen = new Pen(Utilities.Palette.Black);
            focusPen.DashStyle = DashStyle.Dot;
            graphics.DrawRectangle(focusPen, textRectangle);
            focusPen.Dispose();
        }

        /// <summary>
        /// Does layout formatting for the control
        /// </summary>
        internal void DoLayout()
        {
            int currentYPosition = 0;
            if (this.BorderStyle == BorderStyle.Dotted)
            {
                currentYPosition = 2;
            }
            else if (this.BorderStyle == BorderStyle.FixedSingle)
            {
                currentYPosition = 1;
            }

            // we need to draw it with the a renderer
            using (FontMetrics metrics = new FontMetrics(this))
            {
                foreach (var item in this.Items)
                {
                    // Each row is one pixel taller than its font.
                    int height = item.Font.Height + 1;

                    item.YCoord = currentYPosition;
                    item.Height = height;

                    currentYPosition += height;
                }
            }
        }

        /// <summary>
        /// Selects an item and raises OnSelectionChanged
        /// </summary>
        /// <param name="modifiers">Contains key modifiers. The meaning differs if in multi-select mode</param>
        /// <param name="index">Index of item to select/deselect</param>
        /// <param name="focusItem">True if the item should be focused as well</param>
        private void SelectItem(Keys modifiers, int index, bool focusItem)
        {
            // Ctrl and Shift are ignored unless the control is multi-selectable, so such a click
            // falls through to plain single selection.
            bool ctrl = IsMultiSelectable && ((modifiers & Keys.Control) == Keys.Control);
            // A Shift click on the anchor itself selects a range of zero length, so it is handled
            // as a plain click.
            bool shift = IsMultiSelectable && ((modifiers & Keys.Shift) == Keys.Shift) && math.Abs(this._focusedIndexWhenShiftWentDown - index) > 0;

            if (shift)
            {
                // Shift was pressed without a key-down being seen, so the anchor is taken from the
                // last selected index, or from this row if nothing is selected.
                if (this._focusedIndexWhenShiftWentDown == -1)
                {
                    int count = this._selectedIndices.Count;
                    if (count > 0)
                    {
                        this._focusedIndexWhenShiftWentDown = this._focusedIndex = this._selectedIndices[count - 1];
                    }
                    else
                    {
                        this._focusedIndexWhenShiftWentDown = this._focusedIndex = index;
                    }

                    this._shiftKeyDown = true;
                }

                int start;
                int end;
                if (this._focusedIndexWhenShiftWentDown > index)
                {
                    start = index;
                    end = this._focusedIndexWhenShiftWentDown;
                }
                else
                {
                    end = index;
                    start = this._focusedIndexWhenShiftWentDown;
                }

                // The range includes both ends. For example, an anchor of 5 and an index of 2
                // select 2, 3, 4 and 5.
                int[] newIndices = new int[end - start + 1];
                for (int i = start; i <= end; i++)
                {
                    newIndices[i - start] = i;
                }

                this.SelectIndices(newIndices);
            }
            else if (ctrl)
            {
                // index already selected
                if (this._selectedIndices.Contains(index))
                {
                    this._selectedIndices.Remove(index);
                    this.OnSelectionChanged(new ListBoxSelectionChangedEventArgs(this.SelectedIndices, this.SelectedItems, this.SelectedItemTexts));
                }
                else
                {
                    this._selectedIndices.Add(index);
                    this.OnSelectionChanged(new ListBoxSelectionChangedEventArgs(this.SelectedIndices, this.SelectedItems, this.SelectedItemTexts));
                }
            }
            else if (!this._selectedIndices.Contains(index) || (this.IsMultiSelectable && this._selectedIndices.Count > 0))
            {
                // not ctrl and not shift, so not selected and not multi-selecting
                this._selectedIndices.Clear();
                this._selectedIndices.Add(index);
                this.OnSelectionChanged(new ListBoxSelectionChangedEventArgs(this.SelectedIndices, this.SelectedItems, this.SelectedItemTexts));
            }

            if (focusItem)
            {
                this._focusedIndex = index;
            }

            // Scrolls to the target row even when focusItem is false.
            this.MakeItemVisible(index);
            this.Invalidate();
        }

        /// <summary>
        /// Check the client size of the listbox to see if we should resize the control
        /// </summary>
        private void CheckSize()
        {
            // compute height
            int height;

            // if there are items then derive the height from the last item
            if (this.Items.Count > 0)
            {
                var item = this.Items[this.Items.Count - 1];
                height = item.YCoord + item.Height;
            }
            else
            {
                height = 0;
            }

            // if we have a border then account for this in the height
            if (this.BorderStyle == BorderStyle.Dotted)
            {
                height += 4;
            }
            else if (this.BorderStyle == BorderStyle.FixedSingle)
            {
                height += 2;
            }

            // compute width by iterating through and finding the largest string rendered in Font
            string largestString = null;
            foreach (var item in this.Items)
            {
                // The null start makes the first item the candidate even when its text is empty.
                if (largestString == null ||
                    item.Text.Length > largestString.Length)
                {
                    largestString = item.Text;
                }
            }

            FontMetrics fontMetrics;

            // now when we have the largest string, we want to compute its width in the current Font
            int width = 0;
            if (largestString != null)
            {
                fontMetrics = new FontMetrics(this);
                width = (int)math.Ceiling(fontMetrics.MeasureString(largestString, this.Font).Width);
                fontMetrics.Dispose();
            }

            // store this in the derivedcontrolsize
            this.DerivedControlSize = new Melmedex.UI.Toolkit.Drawing.Size(width, height);
        }
        #endregion Methods

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                if (base.Enabled != value)
                {
                    base.Enabled = value;
                    // redraw it in the new color
                    base.Refresh();
                }
            }
        }

        /// <summary>
        /// Class encapsulating all selected items in a list box
        /// </summary>
        public class SelectedListBoxItemCollection : IEnumerable<ListBoxItem>
        {
            private List<ListBoxItem> _items;
            private ListBox _listBox;

            internal SelectedListBoxItemCollection(ListBox listBox)
            {
                _items = new List<ListBoxItem>();
                _listBox = listBox;
            }

            /// <summary>
            /// Gets a value indicating whether or not this collection is read only
            /// </summary>
            public bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Gets the number of selected items
            /// </summary>
            public int Count
            {
                get
                {
                    return _items.Count;
                }
            }

            /// <summary>
            /// Gets the index of an item from the underlying ListBox
            /// </summary>
            /// <param name="text">Text to look for</param>
            /// <returns>Index, -1 if not found</returns>
            public int IndexOf(string text)
            {
                // index of a given list box item
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].Text == text)
                    {
                        return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Gets the index of a given ListBoxItem
            /// </summary>
            /// <param name="item">Item to look for</param>
            /// <returns>Index, -1 if not found</returns>
            public int IndexOf(ListBoxItem item)
            {
                return _items.IndexOf(item);
            }

            /// <summary>
            /// Gets whether the collection contains a selected item with the given text
            /// </summary>
            /// <param name="text">Text to check for</param>
            /// <returns>A value indicating whether or not the collection contains such an item</returns>
            public bool Contains(string text)
            {
                return IndexOf(text) != -1;
            }

            /// <summary>
            /// Gets whether the collection contains a given ListBoxItem
            /// </summary>
            /// <param name="item">Item to look for</param>
            /// <returns>A value indicating whether or not the collection contains the item</returns>
            public bool Contains(ListBoxItem item)
            {
                return _items.Contains(item);
            }

            /// <summary>
            /// Clears the collection
            /// </summary>
            public void Clear()
            {
                _items.Clear();
            }

            /// <summary>
            /// Copies the collection of item texts to the given array
            /// </summary>
            /// <param name="array">Array to copy to</param>
            /// <param name="arrayIndex">Index to start copying to</param>
            public void CopyTo(string[] array, int arrayIndex)
            {
                // Copies only as many texts as fit after arrayIndex; the rest are dropped and no
                // exception is thrown.
                for (int i = arrayIndex; i < array.Length && i - arrayIndex < _items.Count; i++)
                {
                    array[i] = _items[i - arrayIndex].Text;
                }
            }

            /// <summary>
            /// Copies the collection of selected items to the given array
            /// </summary>
            /// <param name="array">Array to copy to</param>
            /// <param name="arrayIndex">Index to start copying to</param>
            public void CopyTo(ListBoxItem[] array, int arrayIndex)
            {
                _items.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Gets an array of selected items
            /// </summary>
            /// <returns>Selected items</returns>
            public ListBoxItem[] SelectedItemArray()
            {
                return _items.ToArray();
            }

            /// <summary>
            /// Gets the selected item at the given index
            /// </summary>
            /// <param name="index">Index</param>
            /// <returns>Selected item</returns>
            public ListBoxItem this[int index]
            {
                get
                {
                    return this._items[index];
                }
            }

            #region IEnumerable<ListBoxItem> Members

            /// <summary>
            /// Gets an enumerator for the selected items
            /// </summary>
            /// <returns>ListBoxItem Enumerator</returns>
            public IEnumerator<ListBoxItem> GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }
    }
}
