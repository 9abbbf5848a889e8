/*
 * Text-box widget for list values that shows the list as one formatted string and reads it back by
 * converting the box text to the spec's data type. It picks an input converter by the element
 * spec's type. The spec is kept as IListSpecProperties for its list members and cast to DataSpec
 * wherever the base API needs one.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class ListOfItemsWidget : Widget<TextBox>
    {
        protected IListSpecProperties _spec;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <ListSpec>List spec object</ListSpec>
        /// <param name="uiObject"></param> <TextBox>TextBox UI object</TextBox>
        public ListOfItemsWidget(IListSpecProperties spec, TextBox uiObject)
            : base(spec as DataSpec, uiObject)
        {
            // The base received the same object cast to DataSpec, which is null when the spec does
            // not derive from DataSpec.
            _spec = spec;
            uiObject.Text = spec.Label;
            uiObject.Enabled = !spec.IsReadOnly;
            uiObject.Tag = this;
        }

        internal override bool CanAccept(string value)
        {
            return CanAccept(_spec as DataSpec, value);
        }

        internal override bool CanAccept(DataSpec spec, string value)
        {
            return base.CanAccept(spec, value);
        }

        internal override void SetValue(string displayText)
        {
            if (String.IsNullOrEmpty(displayText))
            {
                base.SetValue(displayText);
                return;
            }

            _uiObject.Text = OptionsHelper.GetDisplayString(displayText, (_spec as DataSpec));
        }

        internal override void SetValue(object value)
        {
            if (value == null)
            {
                // Casting null to string calls the base string overload, so a null value clears
                // the box the same way as empty text.
                base.SetValue(null as string);
                return;
            }

            _uiObject.Text = OptionsHelper.GetDisplayString(value, (_spec as DataSpec));
        }

        internal override object GetValue(object oldValue)
        {
            // Returns null when the box text equals the old value's string form, which signals no
            // change; otherwise the text is converted to the spec's data type.
            if (oldValue != null && (DataSpec.ChangeType(oldValue, typeof(string))) as string == _uiObject.Text)
            {
                return null;
            }

            return (DataSpec.ChangeType(_uiObject.Text, (_spec as DataSpec).DataType));
        }

        internal override string GetValueFromDisplay(string displayText)
        {
            if (String.IsNullOrEmpty(displayText) && (_spec as DataSpec).HasDefault)
            {
                displayText = _spec.Default.ToString();
            }

            DataSpec elementspec = _spec.ElementSpec;
            // Six integer element types use the integer-list converter, and double or float use
            // the double-list converter. Any other element spec, including byte-sized integers,
            // falls back to the base conversion.
            if (elementspec is IntegerSpec<int>
                || elementspec is IntegerSpec<uint>
                || elementspec is IntegerSpec<long>
                || elementspec is IntegerSpec<ulong>
                || elementspec is IntegerSpec<short>
                || elementspec is IntegerSpec<ushort>)
            {
                return OptionsHelper.ConvertInputListOfIntegers(displayText);
            }
            else if (elementspec is RealSpec<double>
                || elementspec is RealSpec<float>)
            {
                return OptionsHelper.ConvertInputListOfDoubles(displayText);
            }
            else
            {
                return base.GetValueFromDisplay(displayText);
            }
        }
    }
}
