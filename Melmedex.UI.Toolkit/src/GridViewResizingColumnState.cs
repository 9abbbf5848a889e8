/*
 * Active state while a column border is dragged. The constructor gives the resizing engine the
 * column and the starting cursor point, each move resizes from there, and a double click fits the
 * column to its contents.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit {
    internal class GridViewResizingColumnState : GridViewControlState {

        internal GridViewResizingColumnState(GridView gridView,GridViewColumn columnResizing,PointF currentCursorLoc) : base(gridView) {

            _gridView.ColumnResizingEngine.ColumnToResize = columnResizing;
            _gridView.ColumnResizingEngine.CursorLocationOfLastResizeOp = currentCursorLoc;
        }

        internal override void OnMouseMove(WorldMouseEventArgs args) {
            base.OnMouseMove(args);
            _gridView.ColumnResizingEngine.Resize(args.Location);
        }

        internal override void OnMouseUp(WorldMouseEventArgs args) {
            base.OnMouseUp(args);
            ResetCursor();
            _gridView.RevertToDefaultState();
            // After reverting, the same mouse event is replayed on the new current state so it can
            // pick the cursor or hover state for where the button was released.
            _gridView.CurrentControlState.OnMouseMove(args);
        }

        internal override void OnMouseDoubleClick(WorldMouseEventArgs args) {
            base.OnMouseDoubleClick(args);
            _gridView.ColumnResizingEngine.ResizeToContents();
        }

        private void ResetCursor() {
            _gridView.Cursor = null;
        }
    }
}
