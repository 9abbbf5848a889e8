/*
 * Twelve presentation kinds for a spec widget, explicitly numbered 0 to 11, so each keeps its
 * number if members are reordered.
 */
using System;

namespace Melmedex.UI.Widgets
{
    public enum SpecPresentation
    {
        Text = 0,
        Dropdown = 1,
        Checkbox = 2,
        Slider = 3,
        Spin = 4,
        Calendar = 5,
        Color = 6,
        Quantity = 7,
        Progress = 8,
        ToggleButton = 9,
        RadioGroup = 10,
        NestedCheckbox = 11
    }
}
