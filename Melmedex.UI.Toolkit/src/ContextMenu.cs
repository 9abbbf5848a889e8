using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
	/// A pop-up menu invoked by typically with a right mouse click.
	/// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class ContextMenu : Menu
        {
            /// <summary> Internal ContextMenu object required to interface with the ContextMenu </summary>
            private IContextMenu     _contextMenu;

            //Constructor
            /// <summary>
            /// Constructor
            /// </summary>
            [Melmedex.Utilities.Sdk.Published] public ContextMenu()
            {
            }

            //Show at the current Mouse-position

            /// <summary>
            /// Show the contextmenu
            /// </summary>
            [Melmedex.Utilities.Sdk.Published] public void Show()
            {
                // _contextMenu is only assigned in InstantiateMenu, so Show and Dispose rely on
                // the Menu base having called it first.
                _contextMenu.Show();
            }

            //Show the contextmenu at the given position

            /// <summary>
            /// Show the contextmenu at the given coordinates
            /// </summary>
            [Melmedex.Utilities.Sdk.Published] public void Show(Point point)
            {
                // Splits the point into the separate X and Y coordinates the created menu accepts.
                _contextMenu.Show(point.X, point.Y);
            }


            //Show the contextmenu at the given position
            /// <summary>
            /// Show the contextmenu at the given coordinates
            /// </summary>
            [Melmedex.Utilities.Sdk.Published] public void Show(int x, int y)
            {
                _contextMenu.Show(x, y);
            }
            
            /// <summary>
            /// Dispose the contextMenu
            /// </summary>
            [Melmedex.Utilities.Sdk.Published] public void Dispose()
            {
                _contextMenu.Dispose();
            }
            
            /// <summary>
            /// Function that returns the internal contextMenu.
            /// </summary>
            internal IContextMenu InternalObject
            {
                get
                {
                    return _contextMenu;
                }
            }
              
       
            /// <summary>
            /// Function that returns the internal Menu.
            /// This is an override applied to menu
            /// </summary>
            protected override IMenu InstantiateMenu()
            {
                // Keeps the typed reference in _contextMenu for the show methods and returns it as
                // IMenu for the base class.
                _contextMenu = UIFactory.newContextMenu();
                // Tag points back to this wrapper so code holding only the created menu can reach
                // it.
                _contextMenu.Tag = this;
                // Uses the shared Menu callback, so menu item events take the same route as in an
                // ordinary Menu.
                _contextMenu.SetCallbackObject(new Menu.Callback(this));
                
                return _contextMenu;
            }


        }
}
