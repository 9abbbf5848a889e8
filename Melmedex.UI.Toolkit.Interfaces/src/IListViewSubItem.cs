/*
 * One sub-item of a list view item with text, font, foreground and background colors, and a Tag.
 */
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IListViewSubItem : ITag
    {
        string Text
        {
            get;
            set;
        }

        IFont Font
        {
            get;
            set;
        }

        Utilities.Color ForeColor
        {
            get;
            set;
        }

        Utilities.Color BackColor
        {
            get;
            set;
        }
    }
}
