/*
 * Describes display screens by index through native queries. Each Screen holds only a screen
 * number, and Bounds and WorkingArea look that number up on every read. NumberOfScreens,
 * PrimaryScreen and Screens ignore the stored number, so any instance can enumerate the screens,
 * including one made by the parameterless constructor. Screens and PrimaryScreen build new Screen
 * objects on each access.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.QT
{
    public class Screen : IScreen
    {
        /// <summary>
        /// Index passed to the native bounds and working-area queries; it is 0 when the
        /// parameterless constructor was used.
        /// </summary>
        private int _screenNumber;

        internal Screen()
        {
        }

        internal Screen(int screenNumber)
        {
            _screenNumber = screenNumber;
        }

        #region Screen
        public int NumberOfScreens
        {
            get
            {
                return QTC.Screen.melviren_qt_Screen_getNumberOfScreens();
            }
        }

        public IScreen PrimaryScreen
        {
            get 
            {
                return new Screen(QTC.Screen.melviren_qt_Screen_getPrimaryScreen());
            }
        }

        public Rectangle Bounds
        {
            get 
            {
                Rectangle bounds;
                QTC.Screen.melviren_qt_Screen_getScreenBounds(_screenNumber, out bounds);
                return bounds;
            }
        }

        public IScreen[] Screens
        {
            get
            {
                int numScreens = NumberOfScreens;
                IScreen[] toReturn = new IScreen[numScreens];
                // Indices run from 0 to NumberOfScreens minus 1, so a count of 0 yields an empty
                // array.
                for(int i=0;i<numScreens;i++)
                {
                    toReturn[i] = new Screen(i);
                }
                return toReturn;
            }
        }

        public Rectangle WorkingArea
        {
            get 
            {
                Rectangle workArea;
                QTC.Screen.melviren_qt_Screen_getWorkingArea(_screenNumber, out workArea);
                return workArea;
            }
        }
        #endregion
    }
}
