/*
 * Wraps a toolkit tooltip object from UIFactory: Show passes the parent's InternalControl rather
 * than the wrapper control, and Hide delegates directly.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class ToolTip
    {
        #region Delegate Declaration
        public delegate void ShowDelegate(string text, Control parent, Point pt);
        #endregion

        private IToolTip _toolTip;

        public ToolTip()
        {
            this._toolTip = UIFactory.newToolTip();
            // Tag points back to this wrapper, so code holding only the IToolTip can reach it.
            this._toolTip.Tag = this;
        }

        public void Show(string text, Control parent, Point pt)
        {
            this._toolTip.Show(text, parent.InternalControl, pt);
        }

        public void Hide()
        {
            this._toolTip.Hide();
        }
    }
}
