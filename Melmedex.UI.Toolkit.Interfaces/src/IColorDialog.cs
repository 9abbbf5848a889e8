/*
 * Color picker shown modally over an IWindow, with a selected color, a custom color array and a
 * Tag.
 */
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IColorDialog
    {
        object Tag { get; set; }

        Utilities.Color SelectedColor { get; set; }

        DialogResult ShowDialog(IWindow parent);

        Utilities.Color[] CustomColors { get; set; }
    }
}
