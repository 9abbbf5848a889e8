/*
 * Menu entry with text, image, font, enabled and visible flags, a keyboard shortcut, a
 * programmatic PerformClick and an IMenuItemCallback. Owner returns the IMenu holding it, Disposed
 * reports disposal, and Bounds is read-only.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IMenuItem : IMenuEntity, ITag
    {
        string Text
        {
            get;
            set;
        }

        object Tag
        {
            get;
            set;
        }

        IImage Image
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

        IFont Font
        {
            get;
            set;
        }

        IMenu Owner
        {
            get;
        }

        bool Disposed
        {
            get;
        }

        /// <summary>
        /// IsCheckable and Checked are two separately settable flags.
        /// </summary>
        bool IsCheckable
        {
            get;
            set;
        }

        bool Checked
        {
            get;
            set;
        }

        Rectangle Bounds
        {
            get;
        }

        void SetShortcut(Keys keys);

        void PerformClick();

        void SetCallbackObject(IMenuItemCallback obj);
    }
}
