using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Gridview widget class for Datareference widget cell
    /// </summary>
    internal class DataReferenceWidget : Widget<GridViewTextCell>
    {
        protected DataReferenceSpec _spec;

        protected DataReference _entity;

        /// <summary>
        /// Constructor for the widget takes dataspec for datareference cell , gridview widget and entity
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="uiObject"></param>
        /// <param name="entity"></param>
        public DataReferenceWidget(DataReferenceSpec spec, GridViewTextCell uiObject, DataReference entity)
            : base(spec, uiObject)
        {
            _spec = spec;
            _entity = entity;
            // The cell first shows the entity's Name, while SetValue later shows BaseName; the
            // entity must not be null here.
            uiObject.Text = entity.Name;
            uiObject.ReadOnly = spec.IsReadOnly;
            uiObject.Tag = this;
        }

        /// <summary>
        /// Sets the cell text with display value
        /// </summary>
        /// <param name="displayText"></param>
        internal override void SetValue(string displayText)
        {
            _uiObject.Text = displayText;
        }

        /// <summary>
        /// Sets the text of the cell widget with value set
        /// </summary>
        /// <param name="value"></param>
        internal override void SetValue(object value)
        {
            // A value that is not a DataReference clears both the stored entity and the cell text.
            _entity = value as DataReference;
            if (_entity != null)
            {
                _uiObject.Text = _entity.BaseName;
            }
            else
            {
                _uiObject.Text = string.Empty;
            }
        }

        /// <summary>
        /// Returns the value, if sucessfully validated with spec type from the cell widget
        /// </summary>
        /// <param name="oldValue"></param>
        /// <returns></returns>
        internal override object GetValue(object oldValue)
        {
            // Compared as strings directly: a non-string old value never matches, so the text is
            // always returned for it.
            if ((oldValue != null &&
                    oldValue as string == _uiObject.Text))
            {
                return null;
            }
            return _uiObject.Text;
        }

        /// <summary>
        /// Validates the spec against the empty string. This means that spec cannot be an empty string in this case
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        internal override bool CanAccept(DataSpec spec, string value)
        {
            // Any non-empty text is accepted; empty text is left to the base spec validation,
            // which reports failure by throwing.
            return !string.IsNullOrEmpty(value) ||
                base.CanAccept(spec, value);
        }
    }
}
