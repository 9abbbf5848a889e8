/*
 * Horizontal scroll bar: asks UIFactory for a scroll bar with the flag true and attaches the
 * shared ScrollBar callback before initializing the base control.
 */
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    public class HScrollBar : ScrollBar
    {
        public HScrollBar()
        {
            _scrollBar = UIFactory.newScrollBar(true);
            _scrollBar.SetCallbackObject( new ScrollBar.Callback(this) );
            InitializeControl();
        }
    } // class HScrollBar
} // namespace Melmedex.UI.Toolkit
