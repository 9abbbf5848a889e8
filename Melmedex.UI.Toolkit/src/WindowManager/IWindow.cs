using Melmedex.Utilities;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit.WindowManager
{
    /// <summary>
    /// Interface that most common window(s) (frame or pane) layout(s) must implement. 
    /// This helps manage any existing window(s) easily when a new window(s) is created 
    /// and happens to be in the same active layout. 
    /// If the window(s) is not part of such a layout then they don't have to implement this interface.
    /// </summary>
    internal interface IWindow
    {
        /// <summary>
        /// Sets the window(s) rectangle. This will automatically move or resize the window(s).
        /// </summary>
        /// <param name="x">The new location for the top left corner.</param>
        /// <param name="y">The new location for the top right corner</param>
        /// <param name="width">The new width</param>
        /// <param name="height">The new height</param>
        void setRectangle(int x, int y, int width, int height);

        /// <summary>
        /// Gets the window(s) X location.
        /// </summary>
        int X { get; }
        /// <summary>
        /// Gets the window(s) Y location.
        /// </summary>
        int Y { get; }
        /// <summary>
        /// Gets the window(s) width.
        /// </summary>
        int Width { get; }
        /// <summary>
        /// Gets the window(s) height.
        /// </summary>
        int Height { get; }
        /// <summary>
        /// Gets the window(s) minimum width.
        /// </summary>
        int MinWidth { get; }
        /// <summary>
        /// Gets the window(s) minimum height.
        /// </summary>
        int MinHeight { get; }

        /// <summary>
        /// Gets and sets the window(s) visibility. 
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Requests the window(s) to behave as if it was just initialized. This will reset all states to their defaults. 
        /// It is up the window(s) to decide if this request is honored. 
        /// This request was implemented to facilitate new users(s) to start a new workflow with clean UI.
        /// </summary>
        void Restore();

        /// <summary>
        /// Indicate if the window(s) stretches horizontal when the parent holding the window(s) resizes.
        /// </summary>
        bool HorizontalScaleOnResize { get; }
        /// <summary>
        /// Indicate if the window(s) stretches vertical when the parent holding the window(s) resizes.
        /// </summary>
        bool VerticalScaleOnResize { get; }
        /// <summary>
        /// Indicate if the boundary of the window(s) participates in when managing layout and
        /// especially placing a new window.
        /// </summary>
        bool InActiveLayout { get; set; } // indicated if the window participates in the active layout.
    }
}
