/*
 * One list view entry with text, font, image, selected and checked state, plus BeginEdit,
 * EnsureVisible and its own Dispose method.
 */
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IListViewItem : ITag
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

        /// <summary>
        /// An IListViewSubItemCollection in which each sub-item has its own text, font and both
        /// colors.
        /// </summary>
        IListViewSubItemCollection SubItems
        {
            get;
        }

        IImage Image
        {
            get;
            set;
        }

        bool Selected
        {
            get;
            set;
        }

        bool Checked
        {
            get;
            set;
        }

        void BeginEdit();

        void EnsureVisible();

        void Dispose();
    }
}
