/*
 * Drag state of a grid block. A mouse-up or a drop returns the block to its default state and
 * hands the event to that new current state, so the default logic handles it.
 */
namespace Melmedex.UI.Toolkit
{
    internal class DiagramGridBlockDragState : DiagramGridBlockControlState
    {
        internal DiagramGridBlockDragState(DiagramGridBlock owner)
            : base(owner)
        {

        }

        internal override void OnDragMove(WorldDragEventArgs args)
        {
            base.OnDragMove(args);
            DiagramGridBlockCell cellMouseIsOver = _owner.Cells.GetCellAtPoint(args.Location);
        }

        internal override bool OnMouseUp(WorldMouseEventArgs args)
        {
            // Reverts first, so CurrentControlState below is the replacement state and not this
            // one.
            _owner.RevertToDefaultState();
            return _owner.CurrentControlState.OnMouseUp(args);
        }

        internal override void OnDragDrop(WorldDragEventArgs args)
        {
            _owner.RevertToDefaultState();
            _owner.CurrentControlState.OnDragDrop(args);
        }
    }
}
