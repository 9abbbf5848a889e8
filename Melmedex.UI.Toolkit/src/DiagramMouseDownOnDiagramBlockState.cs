/*
 * Adds nothing to DiagramControlState, so it only paints the diagram.
 */
namespace Melmedex.UI.Toolkit
{
    internal class DiagramMouseDownOnDiagramBlockState: DiagramControlState
    {
        internal DiagramMouseDownOnDiagramBlockState(Diagram owner) : base(owner)
        {
        }
    }
}
