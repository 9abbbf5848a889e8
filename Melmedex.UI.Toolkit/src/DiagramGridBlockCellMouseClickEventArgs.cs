/*
 * Carries a mouse event together with the grid block cell it happened on. The constructor passes
 * the mouse data to the base MouseEventArgs and keeps the cell reference, which Cell then returns
 * unchanged.
 */
using Melmedex.UI.Toolkit.Input;

#region Namespace Melmedex.UI.Toolkit

namespace Melmedex.UI.Toolkit
{
    public class DiagramGridBlockCellMouseClickEventArgs : MouseEventArgs
    {
        #region Constructors, Destructor, Initialization...

        /// <summary>
        /// The constructor 
        /// </summary>
        public DiagramGridBlockCellMouseClickEventArgs(MouseEventArgs mouseEventArgs, DiagramGridBlockCell cell)
            :
            base(mouseEventArgs)
        {
            // The cell is stored exactly as given. A null cell is not rejected, so Cell can return
            // null.
            _cell = cell;
        }

        #endregion

        #region Public Methods/Properties
        /// <summary>
        /// Gets cell instance from which mouse is clicked
        /// </summary>
        public DiagramGridBlockCell Cell 
        {
            get 
            {
                return this._cell;
            }
        }
        #endregion

        #region Overridden Methods/Properties

        #endregion

        #region Implementation Methods/Properties
        
        DiagramGridBlockCell _cell;

        #endregion
    }
}

#endregion
