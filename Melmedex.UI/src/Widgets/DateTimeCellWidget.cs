using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Gridview widget class for  Datetimecell . Takes care of gettiing the displaytext and real text value from and to the UI.
    /// </summary>
    internal class DateTimeCellWidget : Widget<GridViewTextCell>
    {
        /// <summary>
        /// Spec kept with its concrete type so DataType is available when converting the cell text
        /// back.
        /// </summary>
        protected DateTimeSpec _spec;

        /// <summary>
        /// Constructor takes Datatypespec for  datetimecell widget and GridViewTextCell which is a gridviewtextcell
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="uiObject"></param>
        public DateTimeCellWidget(DateTimeSpec spec, GridViewTextCell uiObject)
            : base(spec, uiObject)
        {
            _spec = spec;
            uiObject.Text = spec.Label;
            uiObject.ReadOnly = spec.IsReadOnly;
            uiObject.Tag = this;
        }

        /// <summary>
        /// Verifies if the value recieved in the datetime cell can be handled by the spec. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal override bool CanAccept(string value)
        {
            // No empty-to-null mapping here, so empty text reaches the base rule that validates
            // the spec default instead.
            return CanAccept(_spec, value);
        }

        /// <summary>
        /// Sets the display text  to the Datetime cell widget 
        /// </summary>
        /// <param name="displayText"></param>
        internal override void SetValue(string displayText)
        {
            _uiObject.Text = displayText;
        }

        /// <summary>
        /// Function to take real value from the widget and set it to the datetime cell widget 
        /// </summary>
        /// <param name="value"></param>
        internal override void SetValue(object value)
        {
            // The value is shown through the spec's string conversion, so the displayed text
            // matches what GetValue later compares against.
            object displayText = DataSpec.ChangeType(value, typeof(string));
            _uiObject.Text = displayText as string;
        }

        /// <summary>
        /// Returns the text value of the cell widget type if the value is valid with spec. If not it returns the displaytext itself
        /// </summary>
        /// <param name="oldValue"></param>
        /// <returns></returns>
        internal override object GetValue(object oldValue)
        {
            // Null means "unchanged": the text still equals the old value's string form; otherwise
            // the text is converted to the spec's data type.
            if ((oldValue != null &&
                    DataSpec.ChangeType(oldValue, typeof(string)) as string == _uiObject.Text))
            {
                return null;
            }
            return DataSpec.ChangeType(_uiObject.Text, _spec.DataType);
        }
    }
}
