/*
 * Hover state entered while the pointer rests on a column's resize border. It shows a horizontal
 * split cursor and drops back to the default state once the border under the pointer changes or
 * the pointer leaves. On a left press it hands the column and press point to
 * GridViewResizingColumnState.
 */
using System;

namespace Melmedex.UI.Toolkit {

    internal class GridViewCursorInColumnResizingRegionState : GridViewDefaultState {

        private GridViewColumn _columnCursorIsOver;

        internal GridViewCursorInColumnResizingRegionState(GridView gridView,GridViewColumn columnCursorIsOver) : base(gridView) {
            _columnCursorIsOver = columnCursorIsOver;

            SetCursor();
        }

        internal override void OnMouseLeave(EventArgs args) {
            ResetCursor();
            _gridView.RevertToDefaultState();
            base.OnMouseLeave(args);
            // Base handlers can start the hover timer, which this object inherits, so it is
            // stopped after them to keep this state from switching to a tooltip.
            _hoverTimer.Stop();
        }

        internal override void OnMouseMove(WorldMouseEventArgs args) {

            //if we aren't in the resizing region anymore, revert to default state
            if (_gridView.ColumnResizingEngine.InResizingRegion(args.Location) != _columnCursorIsOver) {
                ResetCursor();
                _gridView.RevertToDefaultState();
            }

            base.OnMouseMove(args);
            _hoverTimer.Stop();
        }

        internal override void OnMouseDown(WorldMouseEventArgs args) {


            GridViewColumn curColumnResizingRegionCursorIsIn = _gridView.ColumnResizingEngine.InResizingRegion(args.Location);

            //if not left button or null, just base
            if (args.Button != MouseButton.Left || curColumnResizingRegionCursorIsIn == null) {
                base.OnMouseDown(args);
                _hoverTimer.Stop();
                return;
            }

            //otherwise, go to resizing state
            _gridView.CurrentControlState = new GridViewResizingColumnState(_gridView, curColumnResizingRegionCursorIsIn, args.Location);
        }


        private void SetCursor() {
            _gridView.Cursor = Cursors.SplitHorizontal;
        }

        private void ResetCursor() {
            _gridView.Cursor = null;
        }
    }
}
