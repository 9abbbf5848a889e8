using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The direction in which a FlowLayoutPanel lays out its controls.
    /// </summary>
    [Published]
    public enum FlowDirection
    {
        [Published]
        LeftToRight = 0,
        [Published]
        TopDown = 1,
        [Published]
        RightToLeft = 2,
        [Published]
        BottomUp = 3
    }
}
