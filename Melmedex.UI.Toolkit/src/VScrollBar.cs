namespace Melmedex.UI.Toolkit
{
    using Melmedex.Math;
    using IUIScrollBar = Melmedex.UI.Toolkit.Interfaces.IScrollBar;
    using Melmedex.UI.Toolkit.Drawing;

    /// <summary>
    /// Represents a vertical scroll bar.
    /// </summary>
    public class VScrollBar : ScrollBar
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Melmedex.UI.Toolkit.VScrollBar"/> class.
        /// </summary>
        public VScrollBar()
        {
            // Scroll-bar orientation is fixed at construction; false selects vertical.
            _scrollBar = UIFactory.newScrollBar(false/*NOT horizontal*/);
            // The callback is set before InitializeControl so events raised during initialization
            // reach this wrapper.
            _scrollBar.SetCallbackObject(new Callback(this));
            InitializeControl();
        }
    }
}
