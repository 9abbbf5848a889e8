using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The state while the tooltip of a tab header is shown. Leaving the header, a press or a key
    /// hides it and hands the event back to the previous state.
    /// </summary>
    internal class TabControlToolTipState : TabControlControlState
    {
        private TabControlControlState _prevState;
        private Tab2 _tabToolTipIsFor;
        private ToolTip _toolTip;

        internal TabControlToolTipState(TabControlControlState prevState, Tab2 tabToolTipIsFor, TabControl2 parentTabControl)
            : base(parentTabControl)
        {
            _prevState = prevState;
            _tabToolTipIsFor = tabToolTipIsFor;
            _toolTip = new ToolTip();

            // Tabs without a tooltip of their own show nothing.
            if (!string.IsNullOrEmpty(_tabToolTipIsFor.ToolTipText))
            {
                try
                {
                    _toolTip.Show(_tabToolTipIsFor.ToolTipText, ParentTabControl, ParentTabControl.PointToClient(Cursor.Position));
                }
                catch
                {
                }
            }
        }

        internal override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);
            if (ParentTabControl.GetTabAtPoint(args.Location) != _tabToolTipIsFor)
            {
                Leave();
                _prevState.OnMouseMove(args);
            }
        }

        internal override void OnMouseLeave(EventArgs args)
        {
            Leave();
            _prevState.OnMouseLeave(args);
        }

        internal override void OnMouseDown(MouseEventArgs args)
        {
            Leave();
            _prevState.OnMouseDown(args);
        }

        internal override void OnKeyDown(KeyEventArgs args)
        {
            Leave();
            _prevState.OnKeyDown(args);
        }

        private void Leave()
        {
            try
            {
                _toolTip.Hide();
            }
            catch
            {
            }
            ParentTabControl.CurrentControlState = _prevState;
        }
    }
}
