using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents the different tick styles used when specifying the tick marks of a control.
    /// </summary>
    [Published]
    public enum TickStyle
    {
        /// <summary>
        /// No tick marks will be drawn.
        /// </summary>
        [Published]
        None = 0,
        /// <summary>
        /// A tick mark is drawn on top or left of the slider. For a vertical slider, the tick marks are on the left of the slider.
        /// For a horizontal slider, the tick marks are on the top of the slider.
        /// </summary>
        [Published]
        TopLeft = 1,
        /// <summary>
        /// A tick mark is drawn on bottom or right of the slider. For a vertical slider, the tick marks are on the right of the slider.
        /// For a horizontal slider, the tick marks are on the bottom of the slider.
        /// </summary>
        [Published]
        BottomRight = 2,
        /// <summary>
        /// A tick mark is drawn on both sides of the slider.
        /// </summary>
        [Published]
        Both = 3,
        /// <summary>
        /// Same as None.
        /// </summary>
        [Published]
        NoTicks = None
    }
}
