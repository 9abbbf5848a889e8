using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// An object that wishes to host DiagramLinks must implement IDiagramLinkable.
    /// This allows for objects that are not DiagramBlock to host links. 
    /// </summary>
    public interface IDiagramLinkable
    {
        PointF Location { get; }

        /// <summary>
        /// DiagramLinkMooringPoints names the same four sides as the anchor properties below.
        /// </summary>
        DiagramLinkMooringPoints AvailableAnchors { get; }

        PointF LeftAnchor { get; }

        PointF RightAnchor { get; }

        PointF TopAnchor { get; }

        PointF BottomAnchor { get; }

        /// <summary>
        /// If true, this indicates that any DiagramLink objects that involve
        /// objects hosted in the given DiagramLinkable object should not be
        /// drawn.
        /// 
        /// What this means is that while the link between two objects is defined
        /// the objects themselves might not be drawn in a Diagram. For example,
        /// when displaying a slideout, the block representing the image is not
        /// necessarily drawn in the Diagram, but the slideout is drawn. In this
        /// case, the link would be suppressed since the slideout will display the
        /// information.
        /// </summary>
        bool SuppressLinks { get; }

        /// <summary>
        /// A class implementing both this and IDiagramItem can satisfy both ParentDiagram members
        /// with one property.
        /// </summary>
        Diagram ParentDiagram { get; }
    }
}
