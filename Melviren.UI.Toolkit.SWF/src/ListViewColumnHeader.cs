/*
 * Presents one WinForms column header as a toolkit IListViewColumnHeader. It forwards text,
 * alignment and width to that header and converts alignment between the two enum types. Visibility
 * is emulated through width: hiding sets the width to 0 and showing sets a fixed 80 pixels, so a
 * width set before hiding is not restored.
 */
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class ListViewColumnHeader : IListViewColumnHeader
    {
        private ListView _owner;
        private System.Windows.Forms.ColumnHeader _internalColumnHeader;
        private bool _visible;
        /// <summary>
        /// _tag holds the caller's own data, because the WinForms header's Tag is taken by the
        /// back-reference set in the constructor.
        /// </summary>
        private object _tag;

        internal ListViewColumnHeader(ListView owner, System.Windows.Forms.ColumnHeader internalColumnHeader)
        {
            _owner = owner;
            _visible = true;
            _internalColumnHeader = internalColumnHeader;

            // Attach a reference to the object as Tag. This will be extracted
            // inside ListView class when generating Click event.
            _internalColumnHeader.Tag = this;
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public string Text
        {
            get { return _internalColumnHeader.Text; }
            set { _internalColumnHeader.Text = value; }
        }

        public HorizontalAlignment TextAlign
        {
            get
            {
                return
                    AlignmentFunctions.ConvertSWFHorizontalAlignmentToMelvirenHorizontalAlignment(
                        _internalColumnHeader.TextAlign);
            }
            set
            {
                _internalColumnHeader.TextAlign =
                    AlignmentFunctions.ConvertMelvirenHorizontalAlignmentToSWFHorizontalAlignment(
                        value);
            }
        }

        public int Width
        {
            get { return _internalColumnHeader.Width; }
            set { _internalColumnHeader.Width = value; }
        }

        public int VisibleIndex
        {
            // DisplayIndex is the on-screen position, which changes when the user reorders
            // columns, unlike the header's index in the collection.
            get { return _internalColumnHeader.DisplayIndex; }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value == false)
                {
                    _internalColumnHeader.Width = 0;
                }
                else
                {
                    _internalColumnHeader.Width = 80;
                }

                // Visible reports this flag, not the width, so setting Width directly does not
                // change it.
                _visible = value;
            }
        }
    }
}
