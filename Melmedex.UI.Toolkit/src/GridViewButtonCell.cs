/*
 * Extends a text cell with a row of buttons laid out right to left from the right edge of the
 * client area. The cell forwards paint and mouse events to each button's BasicButton. It reports
 * the input as handled when a button takes it, and otherwise falls back to text-cell behaviour.
 * Each button asks for its position through GetButtonLocation when its host needs it. Any change
 * to the collection invalidates the cell's cached size and marks it dirty.
 */
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A text cell with buttons along its right edge. It starts with one button, which callers
    /// configure through Buttons[0]; the last button sits at the right edge, the others to its left.
    /// </summary>
    public class GridViewButtonCell : GridViewTextCell
    {
        private const int PADDING_BETWEEN_BUTTONS = 2;
        /// <summary>
        /// The default is static and shared by all button cells. Each new cell copies it in its
        /// constructor, so changing it later leaves existing cells as they are.
        /// </summary>
        private static Padding _defaultPadding = GridViewTextCell.DefaultPadding;
        private readonly GridViewButtonCollection _buttons;

        public new static Padding DefaultPadding
        {
            get { return _defaultPadding; }
            set { _defaultPadding = value; }
        }

        public GridViewButtonCell()
        {
            Padding = DefaultPadding;
            _buttons = new GridViewButtonCollection(this);
            _buttons.Add(new GridViewButton());
        }

        public GridViewButtonCollection Buttons
        {
            get { return _buttons; }
        }

        private float ButtonsWidth
        {
            get
            {
                // Each visible button adds its width plus the 2-unit gap, so two visible 16-wide
                // buttons add 36 to the preferred width.
                float width = 0;
                foreach (GridViewButton button in _buttons)
                    if (button.Visible)
                        width += button.Button.Size.Width + PADDING_BETWEEN_BUTTONS;
                return width;
            }
        }

        internal PointF GetButtonLocation(GridViewButton target)
        {
            RectangleF client = ClientBounds;
            float x = client.Right;
            // The loop walks from the last button leftwards. Invisible buttons take no space,
            // except the target itself, so even a hidden button gets a position. Example: client
            // right edge 100 and buttons of widths 16 and 20, with the target first. The last
            // button takes 80-100, the gap brings x to 78, and the target gets x 62, centred
            // vertically.
            for (int i = _buttons.Count - 1; i >= 0; i--)
            {
                GridViewButton button = _buttons[i];
                if (!button.Visible && button != target)
                    continue;
                SizeF size = button.Button.Size;
                x -= size.Width;
                if (button == target)
                    return new PointF(x, client.Top + (client.Height - size.Height) / 2);
                x -= PADDING_BETWEEN_BUTTONS;
            }
            // This is reached only when the target is not in this cell. It returns the left end of
            // the laid-out buttons at the client top.
            return new PointF(x, client.Top);
        }

        private GridViewButton ButtonAt(PointF pt)
        {
            // The first visible button whose bounds contain the point wins, in collection order.
            foreach (GridViewButton button in _buttons)
                if (button.Visible && button.Bounds.Contains(pt))
                    return button;
            return null;
        }

        protected internal override string GetToolTipTextForPoint(PointF pt)
        {
            GridViewButton button = ButtonAt(pt);
            return button != null ? button.ToolTipText : base.GetToolTipTextForPoint(pt);
        }

        public override SizeF GetPreferredClientSize(bool forceUnwrappedText)
        {
            // The width grows by the buttons and the gaps. The height grows to the tallest visible
            // button when that is taller than the text.
            SizeF size = base.GetPreferredClientSize(forceUnwrappedText);
            size.Width += ButtonsWidth;
            foreach (GridViewButton button in _buttons)
                if (button.Visible && size.Height < button.Button.Size.Height)
                    size.Height = button.Button.Size.Height;
            return size;
        }

        protected override void OnPaint(Graphics graphics)
        {
            base.OnPaint(graphics);
            foreach (GridViewButton button in _buttons)
                button.Button.ProcessPaint(graphics);
        }

        protected override void OnMouseLeave(EventArgs args)
        {
            foreach (GridViewButton button in _buttons)
                if (button.Button.MouseOverButton)
                    button.Button.ProcessMouseLeave(args);
            base.OnMouseLeave(args);
        }

        protected override bool OnMouseMove(WorldMouseEventArgs args)
        {
            bool handled = false;
            foreach (GridViewButton button in _buttons)
            {
                // A button that saw the mouse go down keeps receiving moves even outside its
                // bounds. Any other button the pointer has left gets a leave. If any button took
                // the move, the base text handling is skipped.
                if (button.Bounds.Contains(args.Location) || button.Button.MouseDownOnButton)
                {
                    button.Button.ProcessMouseMove(args);
                    handled = true;
                }
                else if (button.Button.MouseOverButton)
                    button.Button.ProcessMouseLeave(args);
            }
            return handled || base.OnMouseMove(args);
        }

        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            // A press on a visible button is consumed and is not passed on to the base text cell.
            GridViewButton button = ButtonAt(args.Location);
            if (button == null)
                return base.OnMouseDown(args);
            button.Button.ProcessMouseDown(args);
            return true;
        }

        protected override bool OnMouseUp(WorldMouseEventArgs args)
        {
            // A copy, because a click handler may replace the buttons.
            foreach (GridViewButton button in new List<GridViewButton>(_buttons))
                if (button.Button.MouseDownOnButton)
                {
                    // Only the first button that saw the mouse go down receives the release.
                    button.Button.ProcessMouseUp(args);
                    return true;
                }
            return base.OnMouseUp(args);
        }

        protected override bool OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            // A double click over a visible button is swallowed and does not reach the base
            // handling.
            return ButtonAt(args.Location) != null || base.OnMouseDoubleClick(args);
        }

        /// <summary>
        /// The buttons of one cell; adding a button makes the cell its parent.
        /// </summary>
        public class GridViewButtonCollection : IEnumerable<GridViewButton>
        {
            private readonly GridViewButtonCell _owner;
            private readonly List<GridViewButton> _list = new List<GridViewButton>();

            internal GridViewButtonCollection(GridViewButtonCell owner)
            {
                _owner = owner;
            }

            public GridViewButton this[int index]
            {
                get { return _list[index]; }
            }

            public int Count
            {
                get { return _list.Count; }
            }

            public void Add(GridViewButton button)
            {
                // The parent is set before the button is stored, so its host members resolve to
                // this cell at once. Changed then invalidates the size and repaints.
                button.ParentGridViewCell = _owner;
                _list.Add(button);
                Changed();
            }

            public void Clear()
            {
                // Cleared buttons are detached, so their host members fall back to null and they
                // stop marking this cell dirty.
                foreach (GridViewButton button in _list)
                    button.ParentGridViewCell = null;
                _list.Clear();
                Changed();
            }

            public int IndexOf(object button)
            {
                // Anything that is not a GridViewButton becomes null. Null is never in the list,
                // because Add dereferences its argument, so the result is then -1.
                return _list.IndexOf(button as GridViewButton);
            }

            private void Changed()
            {
                _owner.MarkCachedSizeInvalid();
                _owner.MarkCellDirty();
            }

            public IEnumerator<GridViewButton> GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return _list.GetEnumerator();
            }
        }
    }
}
