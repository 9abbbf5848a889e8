/*
 * An action that a preview applies to a diagram with Do and reverts with Undo.
 */
namespace Melmedex.UI.Toolkit
{
    public interface IDiagramPreviewOperation
    {
        void Do(Diagram diagram);
        /// <summary>
        /// Takes no diagram, so an implementation has to keep whatever Do changed in order to
        /// revert it.
        /// </summary>
        void Undo();
    }
}
