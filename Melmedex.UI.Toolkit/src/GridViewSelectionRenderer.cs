using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a GridViewSelectionRenderer, which is used to paint the selected cells.
    /// </summary>
    public abstract class GridViewSelectionRenderer
    {
        /// <summary>
        /// Shared instances. The default renderer keeps the grid from its last call in a field, so
        /// its drawing calls must not overlap.
        /// </summary>
        internal static readonly GridViewSelectionRenderer Default = new GridViewDefaultSelectionRenderer();
        internal static readonly GridViewSelectionRenderer TreeStyle = new GridViewTreeStyleSelectionRenderer();

        /// <summary>
        /// Creates an instance of the <see cref="GridViewSelectionRenderer"/> object. 
        /// </summary> 
        protected GridViewSelectionRenderer()
        {
        }

        /// <summary>
        /// Draws selection in the <see cref="GridView"/> object passed in.
        /// </summary>
        /// <param name="gridView">The GridView in which to draw selection</param>
        /// <param name="graphics">The <see cref="Graphics"/> object used to paint selection.</param>
        /// <param name="clipBounds_WorldCoords">The clip bounds for the painting</param>
        public abstract void DrawSelection(GridView gridView,
                                     Graphics graphics,
                                     RectangleF clipBounds_WorldCoords);
    }
}
