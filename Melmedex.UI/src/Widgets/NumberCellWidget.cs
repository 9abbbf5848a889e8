/*
 * Base for numeric grid-cell widgets, where the cell holds a display text and a separate edit text
 * and subclasses override SetValue and GetValueFromDisplay to format and parse. Because SetValue
 * is virtual, SetValue(object) converts the value to a string and then runs the subclass's
 * formatting. CanAccept normalizes input through GetValueFromDisplay before the base check.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Number cell widget
    /// </summary>
    internal class NumberCellWidget<T> : Widget<GridViewTextCell>
        where T: struct, IComparable
    {
        protected NumberSpec<T> _spec;
        /// <summary>
        /// Mirror of the cell's edit text, written only through the EditText property so both stay
        /// in step.
        /// </summary>
        protected string _editText;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <NumberSpec>Number spec object</NumberSpec>
        /// <param name="uiObject"></param> <GridViewTextCell>Grid view text cell object</GridViewTextCell>
        public NumberCellWidget(NumberSpec<T> spec, GridViewTextCell uiObject)
            : base(spec, uiObject)
        {
            _spec = spec;
            uiObject.Text = spec.Label;
            uiObject.ReadOnly = spec.IsReadOnly;
            uiObject.Tag = this;
        }

        internal override bool CanAccept(string value)
        {
            return CanAccept(_spec, value);
        }

        internal override bool CanAccept(DataSpec spec, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // If normalization throws, the raw text goes to the base check unchanged; empty
                // text skips normalization, so no default is substituted here.
                try
                {
                    value = GetValueFromDisplay(value);
                }
                catch (Exception)
                {

                }
            }
            return base.CanAccept(spec, value);
        }

        internal override void SetValue(string displayText)
        {
            if (_uiObject.Text != displayText)
                _uiObject.Text = displayText;
            // The edit text starts equal to the display text; subclasses overwrite it after
            // calling this method.
            EditText = displayText;
        }

        internal override void SetValue(object value)
        {
            object displayText = DataSpec.ChangeType(value, typeof(string));
            SetValue(displayText as string);
        }

        internal override object GetValue(object oldValue)
        {
            if (oldValue != null && ((DataSpec.ChangeType(oldValue, typeof(string))) as string == _uiObject.Text))
                return null;

            return DataSpec.ChangeType(_uiObject.Text, _spec.DataType);
        }

        protected string EditText
        {
            get { return _editText; }
            set
            {
                _editText = value;
                // Writes to the cell only when the text differs, avoiding a redundant update of
                // the cell.
                if (_uiObject.EditText != value)
                    _uiObject.EditText = value;
            }
        }

    }
}
