using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    ///<summary>
    /// A single selectable item in the ListBox
    ///</summary>
    [Published]
    public class ListBoxItem
    {
        #region Fields (4)

        private string _text;
        private Drawing.Font _font;
        private ListBox _parentListBox;

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the ListBoxItem class
        /// </summary>
        [Published]
        public ListBoxItem()
        {
            this._text = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the ListBoxItem class
        /// </summary>
        /// <param name="text">The text to be associated to the item</param>
        [Published]
        public ListBoxItem(string text)
        {
            this.Text = text;
        }

        #endregion Constructors

        #region Properties (4)

        /// <summary>
        /// Gets or sets the text
        /// </summary>
        [Published]
        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                // A null text is stored as empty, so Text never returns null and length
                // comparisons never fail.
                if (value == null) // we don't want null string values
                {
                    value = string.Empty;
                }

                if (value != this.Text)
                {
                    this._text = value;

                    // make sure it will be redrawn
                    if (this._parentListBox != null)
                    {
                        // A text change can alter the layout, so the parent is laid out again
                        // before it is redrawn.
                        this._parentListBox.DoLayout();
                        this._parentListBox.Invalidate();
                    }
                }
            }
        }

        ///<summary>
        /// Gets or sets the font of the text.  If this is set to null then Font will return the font from the underlying ListBox
        ///</summary>
        [Published]
        public Drawing.Font Font
        {
            get
            {
                // With no font of its own, the item follows the parent control's font, or the
                // theme font when it has no parent.
                if (this._font != null)
                {
                    return this._font;
                }

                if (this._parentListBox != null)
                {
                    return this._parentListBox.Font;
                }
                else
                {
                    return Theme.ControlFont;
                }
            }

            set
            {
                // The comparison uses the resolved font, so setting the inherited font explicitly
                // does nothing and the item keeps following the parent.
                if (value != this.Font)
                {
                    this._font = value;

                    // make sure it will be redrawn
                    if (this._parentListBox != null)
                    {
                        this._parentListBox.DoLayout();
                        this._parentListBox.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the y-coordinate location on the ListBox of this item
        /// </summary>
        internal int YCoord { get; set; }

        /// <summary>
        /// Gets and sets the height of this item
        /// </summary>
        internal int Height { get; set; }

        internal void SetParentListBox(ListBox listBox)
        {
            this._parentListBox = listBox;
        }

        #endregion Properties
    }
}
