/*
 * Text grid-cell widget for string specs: the constructor fills the cell from the spec, and values
 * pass in and out as the cell's raw text with no formatting.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Text widget for the grid view text cell object.
    /// </summary>
    internal class TextCellWidget : Widget<GridViewTextCell>
    {
        protected StringSpec _spec;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <StringSpec>String spec</StringSpec>
        /// <param name="uiObject"></param> <GridViewTextCell>Grid view text cell object</GridViewTextCell>
        public TextCellWidget(StringSpec spec, GridViewTextCell uiObject)
            : base(spec, uiObject)
        {
            _spec = spec;
            // A null cell skips all cell setup; hyperlink cells keep their own ReadOnly setting.
            if (uiObject != null)
            {
                uiObject.Text = spec.Label;

                if (!(uiObject is GridViewHyperlinkCell))
                    uiObject.ReadOnly = spec.IsReadOnly;
                    
                uiObject.Tag = this;
            }
        }

        internal override void SetValue(string displayText)
        {
            if (_uiObject.Text != displayText)
                _uiObject.Text = displayText;
        }

        internal override void SetValue(object value)
        {
            // A non-string value becomes null through the cast.
            SetValue(value as string);
        }

        internal override object GetValue(object oldValue)
        {
            // Null means unchanged. A non-string old value casts to null and so matches only when
            // the cell text is null.
            if (oldValue != null && (oldValue as string == _uiObject.Text))
                return null;

            return _uiObject.Text;
        }
    }
}
