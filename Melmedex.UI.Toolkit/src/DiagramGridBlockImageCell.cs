/*
 * Marks a grid block cell that holds only an image as selectable. It adds no state or drawing of
 * its own, so all other behaviour comes from DiagramGridBlockCell.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Input;

#region Namespace UIToolkit

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a cell that contains only an image.
    /// </summary>
    public class DiagramGridBlockImageCell : DiagramGridBlockCell
    {
        #region Constructors and Destructors

        #endregion

        #region Public Properties

        #endregion

        #region Internal Methods

        /// <summary>
        /// Selectable is fixed at true, whatever the cell's state.
        /// </summary>
        protected internal override bool IsSelectable
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Event Handlers

        #endregion
    }
}

#endregion
