namespace Melmedex.UI.Toolkit.WindowManager
{
    /// <summary>
    /// Event hander delegate for pane events.
    /// </summary>
    public delegate void PaneEventDelegate(object sender, PaneEventArgs args);

    /// <summary>
    /// An enumeration for panes and frames. The frame/pane implementation uses this enum to 
    /// render itself in the appropriate manner. In addition, the internal API uses it
    /// to detect UI issues that might arise when attempting to display incompatible
    /// windows in a frame/pane (for example, no reason to display a pane and frame at
    /// the same time).
    /// </summary>
    public enum Style
    {
        /// <summary>
        /// An enum that represents the standard/normal look used prior to CR3. This
        /// is typically used in frames.
        /// </summary>
        Normal,

        /// <summary>
        /// An enum that represents the enhanced CR3 theme used in panes.
        /// </summary>
        Enhanced
    }

    /// <summary>
    /// An enumeration for splitters. The splitter uses this internal 
    /// configuration to display the splitter as per the style required by a Pane.
    /// </summary>
    internal enum SplitterStyle
    {
        /// <summary>
        /// Pre-CR3 themes of the splitter.
        /// </summary>
        Normal,

        /// <summary>
        /// A flat splitter for pods.
        /// </summary>
        Flat
    }

    /// <summary>
    /// An enumeration that identifies the various locations that a window can be 
    /// docked to within another window.
    /// </summary>
    public enum WindowDockLocation
    {
        /// <summary>
        /// The new window is placed on top of the prior window.
        /// </summary>
        Top, // place new window at top of layout (replace everything with childWindow).

        /// <summary>
        /// The new window is placed below the prior window.
        /// </summary>
        Bottom, // place at bottom of window

        /// <summary>
        /// The new window is placed to the left of the prior window.
        /// </summary>
        Left, // place at left of window

        /// <summary>
        /// The new window is placed to the right of the prior window.
        /// </summary>
        Right, // place at right of window

        /// <summary>
        /// The new window takes up all the space in the window. Any existing child
        /// is removed.
        /// </summary>
        Fill //replace the child window with the new childLayout
    }
}
