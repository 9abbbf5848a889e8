using System.Collections.Generic;

using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A list box that has checkboxes next to each item, allowing the user to "check" items.
    /// This could technically be implemented using a list box with a custom renderer that renders
    /// the checkbox for each item and custom input handling that toggles the check state of the 
    /// item when the checkbox is clicked or the space key is pressed, but for convenience that
    /// generic functionality has been combined int this control.
    /// 
    /// <para>Example code:</para>
    /// 
    /// \snippet ControlExamples.cs %CheckedListBox Example
    /// </summary>
    /// \ingroup InputControls
    /// \sa InputControls
    public class CheckedListBox : ListBox
    {
        /// <summary>
        /// Check states run parallel to Items, index for index. They are kept in step only through
        /// OnItemAdded and OnItemRemoved.
        /// </summary>
        private List<CheckState> _checkStates;

        /// <summary>
        /// Happens when the user checks or unchecks an item in the list box.
        /// </summary>
        public event CheckedListBoxItemCheckedEventDelegate ItemChecked;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CheckedListBox()
        {
            _checkStates = new List<CheckState>();
        }

        /// <summary>
        /// Gets or sets a flag indicating if multi-selection is supported. 
        /// In the case of this class, it is not supported, so always returns false.
        /// </summary>
        public override bool IsMultiSelectable
        {
            get
            {
                return false;
            }

            set
            {
                // Any assignment throws, even false, so callers must not set this property.
                throw new System.ArgumentException("Multi-selection is not supported on CheckedListBox.");
            }
        }

        /// <summary>
        /// Returns an array of indexes that contains the indexes of every item in the list that is checked
        /// </summary>
        public int[] CheckedIndices
        {
            get
            {
                List<int> checkedIndices = new List<int>();

                for (int i = 0; i < _checkStates.Count; i++)
                {
                    // Indeterminate items are included in the result, the same as checked ones.
                    if (_checkStates[i] != CheckState.Unchecked)
                        checkedIndices.Add(i);
                }

                return checkedIndices.ToArray();
            }
        }

        /// <summary>
        /// Sets the check state of the item at the specified index to the specified value
        /// Acceptable values are Checked, Unchecked & Indeterminite
        /// This checkbox functions exactly the same as a CheckBox in terms of the three possible values.
        /// </summary>
        /// <param name="index">index of the item whose checkstate is to be set</param>
        /// <param name="value">the value to which the item indetified at the index is to be set</param>
        public void SetItemCheckState(int index, CheckState value)
        {
            // The index is not range-checked, and no ItemChecked event or repaint happens here.
            _checkStates[index] = value;
        }

        /// <summary>
        /// Gets the check state of the item at the specified index.
        /// Values are Checked, Unchecked & Indeterminite
        /// This checkbox functions exactly the same as a CheckBox in terms of the three possible values.
        /// </summary>
        /// <param name="index">index of the item whose checkstate is to be retrieved</param>
        /// <returns>the value of the item identified at the given index</returns>
        public CheckState GetItemCheckedState(int index)
        {
            return _checkStates[index];
        }

        /// <summary>
        /// This property overrides the TextOffset in ListBox to take into account
        /// the width of the check box. This ensures that each item is drawn at the correct
        /// location and works with the keyboard indexing as well.
        /// </summary>
        protected override int TextOffset
        {
            get
            {
                // Add extra offset for the checkbox and the space after it
                return base.TextOffset + 16;
            }
        }

        /// <summary>
        /// Overrides the DrawItems in ListBox.
        /// This method draws the checkbox for each item and the text of each item to the 
        /// right of the checkbox for the specified Graphics object.
        /// This drawing is a parallel to the CheckBox draw method.
        /// </summary>
        /// <param name="graphics">the graphics device acceptable to the UI Toolkit</param>
        protected override void DrawItems(Graphics graphics)
        {
            Pen pen = new Pen(ForeColor);
            StringFormat format = new StringFormat();
            format.HorizontalAlignment = StringAlignment.Near;
            format.VerticalAlignment = StringAlignment.Center;

            for (int index = 0; index < Items.Count; index++)
            {
                Rectangle itemRectangle = GetItemRectangle(index);
                // The box is 3 pixels in and centred vertically in the item row, using the same
                // 13x13 size as CheckBox.
                Rectangle checkboxRectangle = new Rectangle(
                        Point.Offset(itemRectangle.Location, 3, (itemRectangle.Height - 13) / 2),
                        new Size(13, 13));

                ClassicTheme.DrawCheckBox(graphics, checkboxRectangle.Location, this.GetItemCheckedState(index), this.Enabled);
                
                int textLeft = checkboxRectangle.Right + 3;
                graphics.DrawText(pen, this.Font, 
                    new Rectangle(textLeft, 
                    itemRectangle.Y, 
                    itemRectangle.Right - textLeft, 
                    itemRectangle.Height), format, this.Items[index].Text);
            }

            format.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the mouse button event data</param>
        protected override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);

            if (args.Button != MouseButton.Left)
                return;

            // Any left click on an item toggles it, not only a click on its box.
            int index = this.GetIndexFromPoint(args.Location);
            if (index == -1)
                return;

            ToggleCheckStateOfItem(index);
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">the key data</param>
        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            if (args.KeyCode == Keys.Space && this.FocusedIndex != -1)
            {
                // With no focused item, FocusedIndex is -1 and nothing is toggled.
                ToggleCheckStateOfItem(this.FocusedIndex);
            }
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">arguments describing which index had an item added to it.</param>
        protected override void OnItemAdded(ListBoxItemCollectionModifiedEventArgs args)
        {
            base.OnItemAdded(args);

            // An insert in the middle shifts later states. An index at or past the end appends.
            if (args.Index < _checkStates.Count)
                _checkStates.Insert(args.Index, CheckState.Unchecked);
            else
                _checkStates.Add(CheckState.Unchecked);
        }

        /// <summary>
        /// Event handler for the base class event
        /// </summary>
        /// <param name="args">arguments describing which index had an item removed from it.</param>
        protected override void OnItemRemoved(ListBoxItemCollectionModifiedEventArgs args)
        {
            base.OnItemRemoved(args);

            _checkStates.RemoveAt(args.Index);
        }

        /// <summary>
        /// Event handler for the ItemChecked event that is called when an item is checked.
        /// </summary>
        /// <param name="args">arguments describing which index had an item checked or 
        /// unchecked and to what new value</param>
        protected virtual void OnItemChecked(CheckedListBoxItemCheckedEventArgs args)
        {
            if (ItemChecked != null)
            {
                ItemChecked(this, args);
            }
        }

        private void ToggleCheckStateOfItem(int index)
        {
            // A user toggle never enters Indeterminate. That state comes only from
            // SetItemCheckState.
            if (_checkStates[index] == CheckState.Checked || _checkStates[index] == CheckState.Indeterminate)
            {
                _checkStates[index] = CheckState.Unchecked;
            }
            else if (_checkStates[index] == CheckState.Unchecked)
            {
                _checkStates[index] = CheckState.Checked;
            }

            // The event fires after the state is stored, carrying the new value.
            OnItemChecked(new CheckedListBoxItemCheckedEventArgs(index, _checkStates[index]));

            Invalidate();
        }
    }
}
