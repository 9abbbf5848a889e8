using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.InPlaceEditing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Interface that must be implemented by items placed 
    /// within a Diagram.
    /// </summary>
    public interface IDiagramItem
    {
        /// <summary>
        /// Same signature as IDiagramLinkable.ParentDiagram, so one property can serve both
        /// interfaces.
        /// </summary>
        Diagram ParentDiagram { get; }

        /// <summary>
        /// Given as RectangleF, so item bounds may hold fractional coordinates.
        /// </summary>
        RectangleF Bounds { get; }
    }

    /// <summary>
    /// Extension of IDiagramItem. This interface is to be implemented by items that
    /// are also editable. This allows them to be entered when the CurrentTool
    /// in the Diagram is a Selection tool.
    /// </summary>
    public interface IDiagramEditableItem : IEditorHost, IDiagramItem
    {
        /// <summary>
        /// Indicates if the item is currently in edit mode or not.
        /// </summary>
        bool IsEditing { get; }

        /// <summary>
        /// This method allows items to update themselves without being edited.
        /// </summary>
        void MarkDirty();
    }
}
