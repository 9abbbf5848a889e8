using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Defines the kind of scroll events that could occur in a scroll bar.
    /// </summary>
    [Published]
    public enum ScrollBarScrollEventType
    {
        /// <summary>
        /// Scroll to a nearby value.
        /// </summary>
        [Published]
        SmallDecrement = 0,
        /// <summary>
        /// Scroll one step up or to the right, the counterpart of SmallDecrement.
        /// </summary>
        [Published]
        SmallIncrement = 1,

        /// <summary>
        /// Scroll by one page (the page-size) down or up.
        /// </summary>
        [Published]
        LargeDecrement = 2,
        /// <summary>
        /// Scroll by one page down or right. Paired with LargeDecrement, so the values 2 and 3 must
        /// stay together as one pair.
        /// </summary>
        [Published]
        LargeIncrement = 3,

        /// <summary>
        /// Drag of the thumb.
        /// </summary>
        [Published]
        Thumb = 4,

        /// <summary>
        /// The value is at the minimum.
        /// </summary>
        [Published]
        Minimum = 5,

        /// <summary>
        /// The value is at the maximum.
        /// </summary>
        [Published]
        Maximum = 6,

        // Other names callers use: a move or the release of the thumb, and a click in the track,
        // which pages.
        [Published] SliderMove = Thumb,
        [Published] ThumbPosition = Thumb,
        [Published] SliderClickDecrement = LargeDecrement,
        [Published] SliderClickIncrement = LargeIncrement
    }
}
