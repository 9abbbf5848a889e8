/*
 * Active state while a row border is dragged. The constructor seeds the row resizing engine with
 * the row and the starting cursor point, each move resizes the row, and a double click fits it to
 * its contents.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit {

    internal class GridViewResizingRowState : GridViewControlState {

        internal GridViewResizingRowState(GridView gridView,GridViewRow resizingRow,PointF currentCursorLoc) : base(gridView) {

            _gridView.RowResizingEngine.RowToResize = resizingRow;
            _gridView.RowResizingEngine.CursorLocationOfLastResizeOp = currentCursorLoc;
        }

        internal override void OnMouseMove(WorldMouseEventArgs args) {
            base.OnMouseMove(args);
            _gridView.RowResizingEngine.Resize(args.Location);
        }

        internal override void OnMouseUp(WorldMouseEventArgs args) {
            base.OnMouseUp(args);
            ResetCursor();
            _gridView.RevertToDefaultState();
            // The release is replayed as a move on the restored state so hover and resize-region
            // detection resume at the release point.
            _gridView.CurrentControlState.OnMouseMove(args);
        }

        internal override void OnMouseDoubleClick(WorldMouseEventArgs args) {
            base.OnMouseDoubleClick(args);
            _gridView.RowResizingEngine.ResizeToContents();
        }

        private void ResetCursor() {
            _gridView.Cursor = null;
        }
    }
}
