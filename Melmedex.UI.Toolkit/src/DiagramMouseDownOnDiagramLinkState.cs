/*
 * Adds nothing to DiagramControlState, so it only paints the diagram.
 */
namespace Melmedex.UI.Toolkit
{
    internal class DiagramMouseDownOnDiagramLinkState : DiagramControlState
    {
        internal DiagramMouseDownOnDiagramLinkState(Diagram owner) : base (owner)
        {
        }
    }
}
