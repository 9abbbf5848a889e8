using Melmedex.UI.Toolkit.Drawing;
using Graphics = Melmedex.UI.Toolkit.Drawing.Graphics;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A DiagramGridBlockColumn that is only meant to be used as the HeaderColumn
    /// in a DiagramGridBlockCellCollection.
    /// </summary>
    class DiagramGridBlockHeaderColumn : DiagramGridBlockColumn
    {
        /// <summary>
        /// Minimum width in pixels of the row-number header column.
        /// </summary>
        const int DEFAULT_ROW_HEADER_THICKNESS = 18;

        #region Constructors and Destructors; Initialization

        public DiagramGridBlockHeaderColumn(DiagramGridBlockCellCollection owner) :
            base(owner, false /* do not set default text */)
        {
            // Set the default width
            this.Width = DEFAULT_ROW_HEADER_THICKNESS;
        }

        #endregion

        #region Public Properties

        #endregion

        #region Internal Methods

        /// <summary>
        /// Sizes the row header to the widest row label in startRow..endRow plus 8, with a minimum
        /// of 18. Example: a label 30 wide gives 38; a label 5 wide gives 18. Cell contents are not
        /// considered. Returns true only if the width changed.
        /// </summary>
        internal override bool CheckWidth(int startRow, int endRow)
        {
            // Reject invalid cases
            if(_owner == null
                || _owner.Owner == null
                || _owner.Owner.Font == null)
            {
                return false;
            }

            float maxWidthSoFar = 0.0f;
            
            // An empty range (endRow < startRow, for example no rows) leaves the width at the 18
            // minimum.
            for(int i = startRow; i <= endRow; ++i)
            {
                SizeF cellSize = Graphics.MeasureStringWithNonspecificGraphics(_owner.Rows[i].Text, _owner.Owner.Font);
                float width = cellSize.Width + 8.0f;

                if(maxWidthSoFar < width)
                {
                    maxWidthSoFar = width;
                }
            }

            // Set the value
            if (maxWidthSoFar < DEFAULT_ROW_HEADER_THICKNESS)
            {
                maxWidthSoFar = DEFAULT_ROW_HEADER_THICKNESS;
            }

            if(Width != maxWidthSoFar)
            {
                Width = maxWidthSoFar;

                // The size was changed
                return true;
            }

            // No change to the size
            return false;
        }

        #endregion
    }
}
