using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A link layout engine is the mechanism responsible for 
    /// laying out links in a diagram. This includes determining
    /// the path for all visible links in a Diagram.
    /// </summary>
    public interface IDiagramLinkLayoutEngine
    {
        /// <summary>
        /// This property when set will disable bundling of links.
        /// This is useful in working around scenarios where the
        /// link layout is atypical. 
        /// </summary>
        bool DisableAllBundling { get; set;}

        /// <summary>
        /// This method is responsible for determining the layout of
        /// DiagramLinks in a Diagram. That includes determining the
        /// path to be followed by all links. 
        /// </summary>
        void DetermineLinkPaths(DiagramLinkPathCollection linkPaths);
    }
}
