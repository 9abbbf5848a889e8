using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies constants that define which mouse button was pressed.
    /// </summary>
    [Published]
    public enum MouseButton
    {
        /// <summary>
        /// No mouse button was pressed.
        /// </summary>
        [Published]
        NoButton = 0,
        /// <summary>
        /// The left mouse button was pressed.
        /// </summary>
        [Published]
        Left = 0x1,
        /// <summary>
        /// The right mouse button was pressed.
        /// </summary>
        [Published]
        Right = 0x2,
        /// <summary>
        /// The middle mouse button was pressed.
        /// </summary>
        [Published]
        Middle = 0x4,
        /// <summary>
        /// The first XButton mouse was pressed.
        /// </summary>
        XButton1 = 0x08,
        /// <summary>
        /// The second XButton mouse was pressed.
        /// </summary>
        XButton2 = 0x10,
        // Other names callers use for the same buttons.
        [Published] None = NoButton,
        [Published] MouseButton1 = Left,
        [Published] MouseButton2 = Right,
        Back = XButton1,
        Forward = XButton2
    }
}
