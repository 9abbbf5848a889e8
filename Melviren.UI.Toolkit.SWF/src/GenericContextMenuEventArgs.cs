using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    using SDI = System.Drawing;
    using Forms = System.Windows.Forms;

    /// <summary>
    /// Represents the additional information needed by a GenericContextMenu.
    /// </summary>
    public class GenericContextMenuEventArgs
    {
        #region Fields (2) 

            // Private Fields (2) 

        private int _globalX = 0;
        /// <summary>
        /// Both coordinates are fixed at construction and exposed read-only.
        /// </summary>
        private int _globalY = 0;

        #endregion Fields 

        #region Constructors (1)

        // Internal Constructors (1) 

        /// <summary>
        /// Constructor.
        /// </summary>
        internal GenericContextMenuEventArgs(int globalX, int globalY)
        {
            _globalX = globalX;
            _globalY = globalY;
        }

        #endregion Constructors 

        #region Properties (4)

        // Internal Properties (4) 

        /// <summary>
        /// The X-Coordinate relative to the application in global space.
        /// </summary>
        internal int GlobalX
        {
            get { return _globalX; }
        }

        /// <summary>
        /// The Y-Coordinate relative to the applications in global space.
        /// </summary>
        internal int GlobalY
        {
            get { return _globalY; }
        }

        internal Point GlobalPoint
        {
            // A new toolkit point is built on each read, so callers cannot alter the stored
            // coordinates through it.
            get { return new Point(_globalX, _globalY); }
        }

        internal SDI.Point GlobalSWFPoint
        {
            get 
            {
                // Same coordinates as GlobalPoint, in System.Drawing form for direct use with
                // Windows Forms calls.
                return new SDI.Point(_globalX, _globalY);
            }
        }

        #endregion Properties 
    }
}
