using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.FlowControl.ControlStates
{
    /// <summary>
    /// The state where a ToolTip has been shown for a Block or Link
    /// </summary>
    class ToolTipState : ControlState
    {
        /// <summary>
        /// Kept so that a click while the tooltip shows can be passed on to the state it came from.
        /// </summary>
        private ControlState _previousState;
        private Block _block = null;
        private Link _link = null;
        private ToolTip _toolTip = null;

        protected delegate void ShowToolTipDelegate(string text);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="currentState">Current state</param>
        /// <param name="block">Block that the tooltip is shown for</param>
        internal ToolTipState(ControlState currentState, Block block)
            : base(currentState)
        {
            _previousState = currentState;
            _block = block;

            // Invoke runs ShowToolTip on the control's UI thread, because the tooltip must be
            // created and shown on that thread.
            this._parent.Invoke(new ShowToolTipDelegate(ShowToolTip), new object[] { block.ToolTipText });
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="currentState">Current state</param>
        /// <param name="link">Link that the tooltip is shown for</param>
        internal ToolTipState(ControlState currentState, Link link)
            : base(currentState)
        {
            _previousState = currentState;
            _link = link;

            this._parent.Invoke(new ShowToolTipDelegate(ShowToolTip), new object[] { link.ToolTipText });
        }

        /// <summary>
        /// Shows the tooltip at the current mouse postion
        /// </summary>
        /// <param name="text">Text to show in the tooltip</param>
        protected void ShowToolTip(string text)
        {
            _toolTip = new ToolTip();
            // Positions the tooltip at the current cursor position, turned from screen into client
            // coordinates.
            Point pt = this._parent.PointToClient(GlobalAPI.GetCursorPos());
            _toolTip.Show(text, this._parent, pt);
        }

        /// <summary>
        /// On Mouse move, close the tooltip if the mouse leaves the block or link
        /// </summary>
        /// <param name="e">WorldMouseEventArgs</param>
        internal override void OnMouseMove(WorldMouseEventArgs e)
        {
            // Exactly one of _block and _link is set, depending on which constructor was used.
            if (_block != null)
            {
                //Mouse left block
                if (!_block.HitDetect(e.Location))
                {
                    _toolTip.Hide();
                    _parent.RevertControlState();
                }
            }
            else //link
            {
                if (!_link.HitDetect(e.Location))
                {
                    _toolTip.Hide();
                    _parent.RevertControlState();
                }
            }
        }

        /// <summary>
        /// On Mouse down, close the tooltip and handle the down within the previous state
        /// </summary>
        /// <param name="e">WorldMouseEventArgs</param>
        internal override void OnMouseDown(WorldMouseEventArgs e)
        {
            // The tooltip is hidden and the state reverted before the previous state handles the
            // click, so that state's own state changes, such as starting a drag, are not
            // overwritten.
            _toolTip.Hide();
            _parent.RevertControlState();
            _previousState.OnMouseDown(e);
        }
    }
}
