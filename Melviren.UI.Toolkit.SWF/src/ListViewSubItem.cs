using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents a subitem of a <see cref="ListViewItem"/> in a list view.
    /// A <see cref="ListView"/> item subitem contains text and can dispaly an icon.
    /// </summary>
    public class ListViewSubItem : IListViewSubItem
    {
        /// <summary>
        /// The native subitem's Tag holds this wrapper, so code that has only the native subitem
        /// can get back to it. The wrapper's own Tag property is a separate field.
        /// </summary>
        private System.Windows.Forms.ListViewItem.ListViewSubItem _subItem;
        private object _tag;
        internal ListViewSubItem(System.Windows.Forms.ListViewItem.ListViewSubItem subItem)
        {
            _subItem = subItem;
            // The native Tag points back to this wrapper; user data goes in the separate _tag
            // field, so overwriting the native Tag would break the link back.
            _subItem.Tag = this;
        }

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        public ListViewSubItem()
        {
            _subItem = new System.Windows.Forms.ListViewItem.ListViewSubItem();
            _subItem.Tag = this;
        }

        /// <summary>
        /// Gets or sets the text displayed on the <see cref="ListViewSubItem"/> object.  
        /// </summary>
        /// <returns>The text to display on the <see cref="ListViewSubItem"/>. The default value is an empty string ("").</returns>
        public string Text { get { return _subItem.Text; } set { _subItem.Text = value; } }

        /// <summary>
        /// Gets or sets the font of the <see cref="ListViewSubItem"/> object.  
        /// </summary>
        /// <returns>The <see cref="IFont"/> object used to set the font. The default is the <see cref="ListView.Font" />.</returns>
        public IFont Font
        {
            get
            {
                // A new wrapper is created on every read, so two reads give two different objects.
                return new SD.Font(_subItem.Font);
            }
            set
            {
                // Each IFont style flag becomes the matching System.Drawing.FontStyle bit. For
                // example, Bold and Underline together give Bold|Underline, and no flags gives
                // Regular (0).
                System.Drawing.FontStyle fStyle = (System.Drawing.FontStyle)((value.Bold ? (int)System.Drawing.FontStyle.Bold : 0) |
                (value.Italic ? (int)System.Drawing.FontStyle.Italic : 0) |
                (value.Strikeout ? (int)System.Drawing.FontStyle.Strikeout : 0) |
                (value.Underline ? (int)System.Drawing.FontStyle.Underline : 0));

                // A new System.Drawing.Font is built from the family, size and style, so other
                // IFont settings are not carried over. A null value throws NullReferenceException.
                System.Drawing.Font sdfont = new System.Drawing.Font(value.FamilyName, value.PointSize, fStyle);
                _subItem.Font = sdfont;
            }
        }

        /// <summary>
        /// Gets or sets the object that contains data about the <see cref="ListViewSubItem"/> object.
        /// </summary>
        /// <returns>An <see cref="object"/> that contains data to associate with a <see cref="ListViewSubItem"/>. The default value is null.</returns>
        public object Tag { get { return _tag; } set { _tag = value; } }

        /// <summary>
        /// Gets or sets the foreground color of the item's text.
        /// </summary>
        /// <returns>The foreground Color object. 
        /// The default Color object is SystemColors.WindowText.
        /// </returns>
        public Melmedex.Utilities.Color ForeColor
        {
            get { return DrawingFunctions.ConvertSDColor(_subItem.ForeColor); }
            set { _subItem.ForeColor = DrawingFunctions.ConvertMelvirenColor(value); }
        }

        /// <summary>
        /// Gets or sets the background color for the item.
        /// </summary>
        /// <returns>
        /// The Color that represents the background 
        /// color for the item.
        /// </returns>
        public Melmedex.Utilities.Color BackColor
        {
            get { return DrawingFunctions.ConvertSDColor( _subItem.BackColor); }
            set { _subItem.BackColor = DrawingFunctions.ConvertMelvirenColor(value); }
        }

        internal System.Windows.Forms.ListViewItem.ListViewSubItem InternalObject { get { return _subItem; } }
    }
}
