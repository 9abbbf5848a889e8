using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Hosts the drop down logic for a GridView cell.
    /// </summary>
    internal class GridViewDropDownHost : DropDownHost
    {
        private GridViewDropDownCellBase _parentCell;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentCell">The GridView cell using this drop down host.</param>
        public GridViewDropDownHost(GridViewDropDownCellBase parentCell)
        {
            this.Style = DialogStyle.None;
            _parentCell = parentCell;
        }

        /// <summary>
        /// Gets the drop down host's parent control, which is necessary for the drop down
        /// behavior to function in heterogeneous applications.
        /// </summary>
        protected override Control ParentControl
        {
            // The grid is used as the owner so the popup belongs to the grid's window.
            get { return _parentCell.ParentGridView; }
        }

        /// <summary>
        /// Gets the button that triggers this drop down
        /// </summary>
        protected override Rectangle DropDownButtonBounds
        {
            get
            {
                // Converts the cell's world button bounds to screen coordinates, for example for
                // placing the popup under the button.
                RectangleF bounds = _parentCell.ParentGridView.WorldConverter.TransformFromWorldRect(_parentCell.ButtonBounds);
                return new Rectangle(_parentCell.ParentGridView.PointToGlobal(Point.Truncate(bounds.Location)), Size.Truncate(bounds.Size));
            }
        }

        /// <summary>
        /// Gets the bounds that this drop down host should take up
        /// </summary>
        protected override Rectangle DropDownBounds
        {
            get
            {
                Size controlSize = this.DropDownControl.PreferredSize;
                Rectangle dropDownButtonBounds = DropDownButtonBounds;
                Rectangle cellBounds = Rectangle.Truncate(_parentCell.ParentGridView.WorldConverter.TransformFromWorldRect(_parentCell.Bounds));
                int width;
                int height;
                using (var fm = new FontMetrics(this.ParentControl))
                {
                    fm.UseGdiOnSwf = true;  // we're doing a dotnet measuremeant here
                    // Starts from the width of one "X", so even an empty or blank list has some
                    // width.
                    float widthOfLongestString = fm.MeasureString("X", this.Font).Width;
                    GridViewDropDownCell gridViewDropDown = _parentCell as GridViewDropDownCell;
                    if(gridViewDropDown != null)
                    {
                        foreach(GridViewDropDownCell.GridViewDropDownItem item in gridViewDropDown.ItemList)
                        {
                            // Each item is measured in its own font, because items may have a font
                            // other than the cell's.
                            SizeF currentItemSize = fm.MeasureString(item.Text, item.Font);
                            if (currentItemSize.Width > widthOfLongestString)
                                widthOfLongestString = currentItemSize.Width;
                        }
                    }
                    // 2 pixels are added to the longest text. For example, a 120.7 wide text gives
                    // 122.
                    width = (int) widthOfLongestString + 2;
                }
                // The popup is never narrower than the cell.
                if (cellBounds.Width > width)
                    width = cellBounds.Width;
                width += 1;
                // The popup's right edge lines up with the cell's right edge, so a wide list grows
                // to the left.
                int x = _parentCell.ParentGridView.PointToGlobal(new Point(cellBounds.Right, 0)).X + 1 - width;
                height = controlSize.Height;
                if (Application.IsUsingQt)
                {
                    // On Qt, 4 pixels are added to each size to allow for the frame.
                    height += 4;
                    width += 4;
                }
                // The popup is placed 2 pixels below the button.
                int y = dropDownButtonBounds.Bottom + 2;
                return new Rectangle(x, y, width, height);
            }
        }
    }
}
