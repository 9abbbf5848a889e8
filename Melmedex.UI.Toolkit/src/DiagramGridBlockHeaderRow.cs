using Melmedex.UI.Toolkit.Drawing;
using Graphics = Melmedex.UI.Toolkit.Drawing.Graphics;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A DiagramGridBlockRow that is only meant to be used as the HeaderRow
    /// in a DiagramGridBlockCellCollection.
    /// </summary>
    class DiagramGridBlockHeaderRow : DiagramGridBlockRow
    {
        /// <summary>
        /// Minimum height in pixels of the column-letter header row.
        /// </summary>
        const int DEFAULT_COLUMN_HEADER_THICKNESS = 18;

        #region Constructors and Destructors; Initialization

        public DiagramGridBlockHeaderRow(DiagramGridBlockCellCollection owner) :
            base(owner, false /* do not set default text */)
        {
            // Set the default height
            this.Height = DEFAULT_COLUMN_HEADER_THICKNESS;
        }

        #endregion

        #region Public Properties

        #endregion

        #region Internal Methods

        /// <summary>
        /// Sizes the header row to the tallest column label in startCol..endCol plus 2, with a
        /// minimum of 18. Example: text 13 high gives 18; text 20 high gives 22. Returns true only
        /// if the height changed.
        /// </summary>
        internal override bool CheckHeight(int startCol, int endCol)
        {
            // Reject invalid cases
            if (_owner == null
                || _owner.Owner == null
                || _owner.Owner.Font == null)
            {
                return false;
            }

            float maxHeightSoFar = 0.0f;

            // With no columns, the loop does nothing and the minimum of 18 applies.
            for (int i = startCol; i <= endCol; ++i)
            {
                SizeF cellSize = Graphics.MeasureStringWithNonspecificGraphics(_owner.Columns[i].Text, _owner.Owner.Font);
                float height = cellSize.Height + 2.0f;

                if (maxHeightSoFar < height)
                {
                    maxHeightSoFar = height;
                }
            }

            // Set the value
            if (maxHeightSoFar < DEFAULT_COLUMN_HEADER_THICKNESS)
            {
                maxHeightSoFar = DEFAULT_COLUMN_HEADER_THICKNESS;
            }

            if (Height != maxHeightSoFar)
            {
                Height = maxHeightSoFar;

                // The size was changed
                return true;
            }

            // No change to the size
            return false;
        }
    
        #endregion
    }
}
