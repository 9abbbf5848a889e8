using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    /// <summary>
    /// Menu that holds other menu entities, with text, enabled and visible flags, a Disposed state,
    /// image, font and colors. Bounds and SelectedItem are read-only, and opening, opened and
    /// closed events go to an IMenuCallback. Items is an IMenuEntityCollection, and IMenuItem,
    /// IMenuSeparator and IMenu all extend IMenuEntity, so a menu can nest items, separators and
    /// submenus.
    /// </summary>
    public interface IMenu : IMenuEntity, ITag
    {
        string Text
        {
            get;
            set;
        }

        bool Enabled
        {
            get;
            set;
        }

        bool Visible
        {
            get;
            set;
        }

        bool Disposed
        {
            get;
        }

        IImage Image
        {
            get;
            set;
        }

        IMenuEntityCollection Items
        {
            get;
        }

        IFont Font
        {
            get;
            set;
        }

        Utilities.Color BackColor
        {
            get;
            set;
        }

        Utilities.Color ForeColor
        {
            get;
            set;
        }

        Rectangle Bounds
        {
            get;
        }

        IMenuEntity SelectedItem
        {
            get;
        }

        void SetCallbackObject(IMenuCallback obj);
    }
}
