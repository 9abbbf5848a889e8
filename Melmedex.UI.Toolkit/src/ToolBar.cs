/*
 * Wraps a platform toolbar as a Control. The constructor registers a Callback derived from
 * Control.ControlCallback, so the base control callbacks still reach this object, and exposes the
 * backend's item list through a ToolBarItemCollection. On each theme style update, the font is set
 * to the theme's toolbar font after the base styles are applied.
 */
using System;
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    [PublishedAttribute]
    public class ToolBar : Control
    {
        private IToolBar _toolBar;
        private ToolBarItemCollection _items;

        internal ToolBar(IToolBar toolBar)
        {
            _toolBar = toolBar;
            _toolBar.SetCallbackObject(new Callback(this));
            _items = new ToolBarItemCollection(_toolBar.Items);
            InitializeControl();
        }

        [PublishedAttribute]
        public ToolBarItemCollection Items
        {
            get { return _items; }
        }

        internal override IControl InternalControl
        {
            get
            {
                return _toolBar;
            }
        }

        protected override void SetControlStylesForCurrentTheme()
        {
            base.SetControlStylesForCurrentTheme();
            this.Font = Theme.ToolBarFont;
        }

        private class Callback: Control.ControlCallback,
            IToolbarCallback
        {
            ToolBar _callback;

            internal Callback(ToolBar callback)
                : base(callback)
            {
                _callback = callback;
            }
        }

        /// <summary>
        /// Scans items in collection order and returns the first whose Bounds contain the point, so
        /// overlapping items resolve to the earlier one. Returns null when none match.
        /// </summary>
        public ToolBarItem GetItemAtPoint(Point point)
        {
            foreach (ToolBarItem item in this.Items)
            {
                if (item.Bounds.Contains(point))
                    return item;
            }

            return null;
        }
    }
}
