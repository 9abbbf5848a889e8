using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Raised before a tab is removed; setting Cancel keeps the tab.
    /// </summary>
    public class TabControlTabClosedEventArgs : EventArgs
    {
        /// <summary>
        /// The tab that is being closed.
        /// </summary>
        public Tab2 Tab { get; private set; }
        /// <summary>
        /// A value indicating whether closing this tab should be cancelled.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="tab"></param>
        public TabControlTabClosedEventArgs(Tab2 tab)
        {
            Tab = tab;
            Cancel = false;
        }
    }
}
