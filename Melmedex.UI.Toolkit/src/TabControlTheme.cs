/*
 * Base class for tab control themes. It holds the owning control and declares the hooks a theme
 * supplies for hit testing, layout and painting. LayoutTabHeaders fixes the call order: header
 * offsets are assigned before CheckScrollButtons, so the button check sees placed headers.
 */
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    internal abstract class TabControlTheme
    {
        private TabControl2 _parentTabControl;

        internal TabControlTheme(TabControl2 parentTabControl)
        {
            _parentTabControl = parentTabControl;
        }

        protected TabControl2 ParentTabControl
        {
            get { return _parentTabControl; }
        }

        internal abstract Tab2 GetTabAtPoint(Drawing.Point pt);
        internal abstract Drawing.Rectangle TabChildControlBounds { get; }

        internal void LayoutTabHeaders()
        {
            GetTabHeaderOffsets(ParentTabControl.Tabs, true);
            CheckScrollButtons();
        }

        internal abstract void DrawControl(Drawing.Graphics graphics);
        internal abstract int[] GetTabHeaderOffsets(IList<Tab2> tabs, bool assignOffsets);
        internal abstract Drawing.GraphicsPath GetGraphicsPathForTab(Tab2 tab, out Drawing.Rectangle boundingRectangle);
        internal abstract void CheckScrollButtons();
    }
}
