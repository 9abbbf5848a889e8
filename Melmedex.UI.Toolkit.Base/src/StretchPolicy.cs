namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This enum is used for the StretchPolicy like stacked layout and item stretching.
    /// </summary>
    public enum StretchPolicy
    {
        /// <summary>
        /// This value is used to NoStretch.
        /// </summary>
        NoStretch = 0,
        /// <summary>
        /// This value is used to Stretch.
        /// </summary>
        Stretch = 1,
        // Other names callers use for the same policies.
        Fixed = NoStretch,
        GrowAndShrink = Stretch,
        Fill = Stretch,
        Always = Stretch
    }
}
