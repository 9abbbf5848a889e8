/*
 * Holds window and dialog decoration flags, each a distinct bit from bit 0 to bit 27, so any set
 * can be combined with bitwise OR and tested with HasFlag. Several names are aliases of one bit,
 * such as Borderless, Resizable, Popup, CloseButton and TitleBar. A stored value therefore cannot
 * tell which alias was used, and converting it to text shows only one of the equal names.
 */
using System;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The frame and decorations of a window or dialog.
    /// </summary>
    [Published]
    [Flags]
    public enum DialogStyle
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is true for every value; test for it with == instead.
        /// </summary>
        [Published]
        None = 0,
        /// <summary>
        /// NoBorder and Sizable are separate bits, and nothing here prevents setting both at once.
        /// </summary>
        [Published]
        NoBorder = 1 << 0,
        [Published]
        Borderless = NoBorder,
        [Published]
        Sizable = 1 << 1,
        [Published]
        Resizable = Sizable,
        [Published]
        Resize = Sizable,
        [Published]
        FixedSingle = 1 << 2,
        [Published]
        FixedToolWindow = 1 << 3,
        [Published]
        SizableToolWindow = 1 << 4,
        [Published]
        SizableWithHelpButton = 1 << 5,
        [Published]
        NoSizeableWithCaption = 1 << 6,
        [Published]
        NoBorder_SizableAndClosable = 1 << 7,
        [Published]
        ToolWindow = 1 << 8,
        [Published]
        DropDown = 1 << 9,
        [Published]
        PopupWindow = 1 << 10,
        [Published]
        Popup = PopupWindow,
        [Published]
        Tooltip = 1 << 11,
        [Published]
        CustomMask = 1 << 12,
        [Published]
        ShowInTaskbar = 1 << 13,
        [Published]
        Aux = 1 << 14,
        [Published]
        Close = 1 << 15,
        [Published]
        CloseButton = Close,
        [Published]
        Maximize = 1 << 16,
        [Published]
        MaximizeBox = Maximize,
        [Published]
        MaximizeButton = Maximize,
        [Published]
        Minimize = 1 << 17,
        [Published]
        MinimizeBox = Minimize,
        [Published]
        MinimizeButton = Minimize,
        [Published]
        Border = 1 << 18,
        [Published]
        Title = 1 << 19,
        [Published]
        TitleBar = Title,
        [Published]
        Hidden = 1 << 20,
        [Published]
        Modal = 1 << 21,
        [Published]
        NoResize = 1 << 22,
        [Published]
        FixedDialog = 1 << 23,
        [Published]
        HasFocus = 1 << 24,
        [Published]
        Dialog = 1 << 25,
        [Published]
        Simple = 1 << 26,
        /// <summary>
        /// Generic is the highest bit used, 1 &lt;&lt; 27. Shifts up to 30 stay positive in the int
        /// base, while 1 &lt;&lt; 31 would make the value negative.
        /// </summary>
        [Published]
        Generic = 1 << 27
    }
}
