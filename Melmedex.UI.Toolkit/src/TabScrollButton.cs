/*
 * Shared base of the two tab scroll buttons: it holds the bounds assigned through SetBounds and a
 * pressed flag whose change repaints just the button area. Each subclass decides in ProcessClick
 * which way the tab strip scrolls.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    internal abstract class TabScrollButton
    {
        private Rectangle _bounds;
        private bool _isDepressed;

        protected TabControl2 _parentTabControl;

        public TabScrollButton(TabControl2 parentTabControl)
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
                // Invalidates only when the flag actually flips, avoiding repeated repaints while
                // the state holds.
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

        internal abstract void ProcessClick();

        /// <summary>
        /// Marks the scroll button location as dirty so that it gets repainted on the next tick.
        /// </summary>
        protected void MarkButtonDirty()
        {
            // Invalidates the bounds grown by 2 on each side rather than the whole control.
            _parentTabControl.Invalidate(Rectangle.Inflate(Bounds, 2, 2));
        }
    }
}
