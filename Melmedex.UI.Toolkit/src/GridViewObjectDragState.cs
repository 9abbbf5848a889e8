/*
 * Input state used while something is dragged over the grid. It remembers the body cell under the
 * drag point and the latest drop effect, and after the normal grid paint draws a 3-wide gray
 * outline around that cell whenever the effect is not None. Header and top-left header cells never
 * become the target.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit {

    internal class GridViewObjectDragState : GridViewControlState {

        private GridViewCell _curCellMouseIsOver;
        private DragDropEffects _curEffect;

        internal GridViewObjectDragState(GridView gridView) : base(gridView) {
        }

        #region Painting

        internal override void OnPaint(PaintEventArgs args) {
            base.OnPaint(args);

            if (_curCellMouseIsOver!=null && _curEffect != DragDropEffects.None) {
                RectangleF bounds = _curCellMouseIsOver.Bounds;

                Pen highlightPen = new Pen(Utilities.Palette.Gray);
                highlightPen.Width = 3;
                args.Graphics.DrawRectangle(highlightPen, bounds);
                highlightPen.Dispose();
            }
        }

        #endregion

        #region Events

        internal override void OnDragMove(WorldDragEventArgs args) {
            base.OnDragMove(args);

            GridViewCell curCell = _gridView.Cells.GetCellAtPoint(args.Location);

            if (curCell is GridViewHeaderCell || curCell is GridViewTopLeftHeaderCell) {
                curCell = null;
            }

            //if cell changed, redraw it
            if (_curCellMouseIsOver != curCell) {
                if (_curCellMouseIsOver != null) {
                    _curCellMouseIsOver.MarkCellDirty(true);
                }

                _curCellMouseIsOver = curCell;

                //mark the new cell as dirty
                if (_curCellMouseIsOver != null) {
                    _curCellMouseIsOver.MarkCellDirty(true);
                }
            }

            // Stored on every drag move, so the next paint follows the effect set on the latest
            // drag event.
            _curEffect = args.DragEventArgs.Effect;
        }

        /// <summary>
        /// Drop and leave both mark the target dirty to erase the outline before the grid returns
        /// to its default state.
        /// </summary>
        internal override void OnDragDrop(WorldDragEventArgs args) {
            base.OnDragDrop(args);

            if (_curCellMouseIsOver != null) {
                _curCellMouseIsOver.MarkCellDirty(true);
            }

            _gridView.RevertToDefaultState();
        }

        internal override void OnDragLeave(EventArgs args) {
            base.OnDragLeave(args);
            
            if (_curCellMouseIsOver != null) {
                _curCellMouseIsOver.MarkCellDirty(true);
            }

            _gridView.RevertToDefaultState();
        }

        #endregion
    }
}
