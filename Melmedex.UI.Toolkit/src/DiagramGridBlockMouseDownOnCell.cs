/*
 * Pressed-on-cell state. It waits for the pointer to move past a small threshold, which starts a
 * drag of the selected cells, or for the release, which returns to the default state.
 */
using Melmedex.UI.Toolkit.Drawing;
using System.Linq;

namespace Melmedex.UI.Toolkit
{
    internal class DiagramGridBlockMouseDownOnCell : DiagramGridBlockControlState
    {
        DiagramGridBlockCell _cellMouseIsDownOn;
        MouseButton _downButton;
        PointF _startPoint;

        internal DiagramGridBlockMouseDownOnCell(DiagramGridBlock owner,
                                                 DiagramGridBlockCell cellMouseIsDownOn,
                                                 MouseButton downButton,
                                                 PointF startPoint)
            : base(owner)
        {
            _cellMouseIsDownOn = cellMouseIsDownOn;
            _downButton = downButton;
            _startPoint = startPoint;
        }

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            base.OnMouseMove(args);

            // Only left or right presses can start a drag.
            if (_downButton != MouseButton.Left && _downButton != MouseButton.Right)
            {
                return;
            }

            // Manhattan threshold of 5. With a start at (10,10), a pointer at (13,13) gives 6 and
            // starts a drag, while (12,13) gives 5 and does not.
            if (PointF.CalculateManhattanDistance(args.Location, _startPoint) > 5)
            {
              if (_owner.SelectedCells.Count == 0)
              {
                return;
              }

              DataObject data = new DataObject();
              DiagramGridBlockCell[] selCells = _owner.SelectedCells.SelectedCellArray();
              data.SetData(selCells);
              _owner.ParentDiagram.DoDragDrop(data, DragDropEffects.All);
              data.Dispose();
              // The state reverts after DoDragDrop returns and the data object is disposed.
              _owner.RevertToDefaultState();
            }
        }

        internal override bool OnMouseUp(WorldMouseEventArgs args)
        {
            base.OnMouseUp(args);

            // Releasing a different button is swallowed and the state is kept.
            if (args.Button != _downButton)
            {
                return true;
            }

            _owner.RevertToDefaultState();
            return _owner.CurrentControlState.OnMouseUp(args);
        }

        internal override bool OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            _owner.RevertToDefaultState();
            return _owner.CurrentControlState.OnMouseDoubleClick(args);
        }
    }
}
