/*
 * Tracks where the tab drop-down button sits and whether it is drawn pressed, and turns a click
 * into the owning control's TabDropDownButtonClicked event. Bounds start empty and change only
 * through SetBounds, and TabControl2.ResetButtons clears the pressed flag.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    internal class TabDropDownButton
    {
        private Rectangle _bounds;
        private bool _isDepressed;

        protected TabControl2 _parentTabControl;

        public TabDropDownButton(TabControl2 parentTabControl)
        {
            _parentTabControl = parentTabControl;
        }

        public Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
        }

        internal bool IsDepressed
        {
            get
            {
                return _isDepressed;
            }
            set
            {
                // Repaints only on a real change, so setting the same value again costs no
                // invalidation.
                if (value != this.IsDepressed)
                {
                    _isDepressed = value;
                    this.MarkButtonDirty();
                }
            }
        }

        internal void SetBounds(Rectangle bounds)
        {
            _bounds = bounds;
        }

        internal void ProcessClick()
        {
            // Anchors the event at the button's bottom-left corner, using Bottom - 1 as the last
            // row inside the button, and converts it to global coordinates before raising the
            // event through the parent.
            TabDropDownButtonClickedEventArgs args = new TabDropDownButtonClickedEventArgs(_parentTabControl.PointToGlobal(new Point(Bounds.Left, Bounds.Bottom - 1)));
            _parentTabControl.ProcessTabDropDownButtonClicked(args);
        }


        /// <summary>
        /// Marks the drop down button location as dirty so that it gets repainted on the next tick.
        /// </summary>
        protected void MarkButtonDirty()
        {
            _parentTabControl.Invalidate(Rectangle.Inflate(Bounds, 2, 2));
        }
    }
}
