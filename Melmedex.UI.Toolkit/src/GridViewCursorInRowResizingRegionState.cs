/*
 * Hover state for a row's resize border, matching the column version: it shows a vertical split
 * cursor, reverts when the border under the pointer changes or the pointer leaves, and on a left
 * press starts GridViewResizingRowState.
 */
using System;

namespace Melmedex.UI.Toolkit {

    internal class GridViewCursorInRowResizingRegionState : GridViewDefaultState {

        private GridViewRow _rowCursorIsOver;

        internal GridViewCursorInRowResizingRegionState(GridView gridView,GridViewRow rowCursorIsOver) : base(gridView) {
            _rowCursorIsOver = rowCursorIsOver;

            SetCursor();
        }

        internal override void OnMouseLeave(EventArgs args) {
            ResetCursor();
            _gridView.RevertToDefaultState();
            base.OnMouseLeave(args);
            _hoverTimer.Stop();
        }

        internal override void OnMouseMove(WorldMouseEventArgs args) {

            //if we aren't in the resizing region anymore, revert to default state
            if (_gridView.RowResizingEngine.InResizingRegion(args.Location) != _rowCursorIsOver) {
                ResetCursor();
                _gridView.RevertToDefaultState();
            }

            base.OnMouseMove(args);
            _hoverTimer.Stop();
        }

        internal override void OnMouseDown(WorldMouseEventArgs args) {


            GridViewRow curRowResizingRegionCursorIsIn = _gridView.RowResizingEngine.InResizingRegion(args.Location);

            //if not left button or null, just base
            if (args.Button != MouseButton.Left || curRowResizingRegionCursorIsIn == null) {
                base.OnMouseDown(args);
                _hoverTimer.Stop();
                return;
            }

            //otherwise, go to resizing state
            _gridView.CurrentControlState = new GridViewResizingRowState(_gridView,curRowResizingRegionCursorIsIn, args.Location);
        }

        private void SetCursor() {
            _gridView.Cursor = Cursors.SplitVertical;
        }

        private void ResetCursor() {
            _gridView.Cursor = null;
        }
    }
}
