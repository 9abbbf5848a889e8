/*
 * Tooltip state entered after hovering over a cell. It shows the cell's tooltip text for the
 * point, or the cell's Text when there is none, at the cursor, and keeps that text current while
 * the pointer stays inside the cell. Any press or key event hides the tip, restores the state that
 * created this one and replays the event there. Leaving the cell or the grid returns to the
 * default state. Each Hide and Show call swallows exceptions, so a tooltip failure does not escape
 * the input handler.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit {

    internal class GridViewToolTipState : GridViewControlState {

        /// <summary>
        /// State restored before a press or key event is replayed on it.
        /// </summary>
        private GridViewControlState _prevState;
        private GridViewCell _cellToolTipIsFor;
        private ToolTip _toolTip;
        private string _currentToolTipText;

        public GridViewToolTipState(GridViewControlState prevState, GridViewCell cellToolTipIsFor, GridView owner)
            : base(owner) {
            _prevState = prevState;
            _cellToolTipIsFor = cellToolTipIsFor;
            _toolTip = new ToolTip();
            _currentToolTipText = string.Empty;

            ShowToolTip();
        }

        internal override void OnMouseMove(WorldMouseEventArgs args) {
            base.OnMouseMove(args);

            // Leaving the cell's bounds ends the tooltip. Inside them, the tip is refreshed only
            // when the text for the new point differs, and the cell still receives the move.
            if (!_cellToolTipIsFor.Bounds.Contains(args.Location)) {
                try {
                    _toolTip.Hide();
                }
                catch {
                }

                _gridView.RevertToDefaultState();
            }
            else {
                CheckToolTipTextForLocation(args.Location);
                _cellToolTipIsFor.ProcessMouseMove(args);
            }
        }

        internal override void OnMouseDown(WorldMouseEventArgs args) {

            try {
                _toolTip.Hide();
            }
            catch {
            }

            // The previous state is made current before it handles the press, so any state it
            // installs in turn is not overwritten.
            _gridView.CurrentControlState = _prevState;
            _prevState.OnMouseDown(args);
        }

        internal override void OnMouseLeave(EventArgs args) {
            try {
                _toolTip.Hide();
            }
            catch {
            }

            // Unlike presses and keys, the leave is not replayed; the previous state is reinstated
            // and the grid then reverts to its default state.
            _gridView.CurrentControlState = _prevState;
            _gridView.RevertToDefaultState();
        }

        internal override void OnKeyDown(KeyEventArgs args) {
            try {
                _toolTip.Hide();
            }
            catch {
            }

            _gridView.CurrentControlState = _prevState;
            _prevState.OnKeyDown(args);
        }

        internal override void OnKeyPress(KeyPressEventArgs args) {
            try {
                _toolTip.Hide();
            }
            catch {
            }

            _gridView.CurrentControlState = _prevState;
            _prevState.OnKeyPress(args);
        }

        internal override void OnKeyUp(KeyEventArgs args) {
            try {
                _toolTip.Hide();
            }
            catch {
            }

            _gridView.CurrentControlState = _prevState;
            _prevState.OnKeyUp(args);
        }

        private void ShowToolTip() {

            // Uses the live cursor position, not an event point. It converts that position to
            // client coordinates for Show and to world coordinates for the text lookup, and shows
            // nothing for null or empty text.
            Point drawPt = _gridView.PointToClient(Cursor.Position);
            _currentToolTipText = GetToolTipTextForPoint(_gridView.WorldConverter.TransformToWorldPoint((PointF)drawPt));

            if (!string.IsNullOrEmpty(_currentToolTipText)) {
                try {
                    _toolTip.Show(_currentToolTipText, _gridView, drawPt);
                }
                catch {
                }
            }
        }

        private void CheckToolTipTextForLocation(PointF pt) {

            // Comparing against the shown text avoids hiding and reshowing the tip on moves that
            // keep the same text.
            if (_currentToolTipText == GetToolTipTextForPoint(pt)) {
                return;
            }

            try {
                _toolTip.Hide();
            }
            catch {
            }

            ShowToolTip();
        }

        /// <summary>
        /// Point-specific text from the cell wins; otherwise the cell's Text is used, which may be
        /// empty, and then ShowToolTip shows nothing.
        /// </summary>
        private string GetToolTipTextForPoint(PointF pt) {
            string toolTipText = _cellToolTipIsFor.GetToolTipTextForPoint(pt);

            if (!string.IsNullOrEmpty(toolTipText)) {
                return toolTipText;
            }

            return _cellToolTipIsFor.Text;
        }
    }
}
