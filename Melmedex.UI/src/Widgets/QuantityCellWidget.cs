using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.Core.Units;
using Melmedex.UI.Toolkit;
using System;
using System.Globalization;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// This is Quantity Widget . Used to represent and validate a Quanitity type spec
    /// </summary>
    internal class QuantityCellWidget : Widget<GridViewTextCell>
    {
        /// <summary>
        /// Spec captured with its concrete type so QuantityName, Default and DataType can be read
        /// without casts; the base keeps only a DataSpec.
        /// </summary>
        protected QuantitySpec _spec;

        protected string _editText;

        protected string _unit;

        /// <summary>
        /// This is a contructor which takes 2 param spec and GridView Text object which takes values
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="uiObject"></param>
        public QuantityCellWidget(QuantitySpec spec, GridViewTextCell uiObject)
            : base(spec, uiObject)
        {
            _spec = spec;
            uiObject.Text = spec.Label;
            uiObject.ReadOnly = spec.IsReadOnly;
            uiObject.Tag = this;
            // Starts with no unit, so parsing falls back to the user unit of the spec's quantity,
            // or to a unitless quantity, until a typed value supplies a unit.
            Unit = String.Empty;
        }

        //Checks if the value can be accepted by the quantity spec, treating empty text as no value
        internal override bool CanAccept(string value)
        {
            if (value == String.Empty)
            {
                // Empty text becomes null so the base validates "no value" rather than applying
                // the empty-string default rule.
                value = null;
            }
            return CanAccept(_spec, value);
        }

        //can accept value is a function which is used to verify the type of the number if a double type is passed it verfies for the Quantity spec
        internal override bool CanAccept(DataSpec spec, string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                value = null;
                // Empty input skips number parsing entirely; the base validates null, so the spec
                // decides whether a missing value is allowed.
                return base.CanAccept(spec, null);
            }

            try
            {
                // Input is normalised before parsing; a failure is reported as a validation error
                // that carries the offending text on a new line.
                value = OptionsHelper.ConvertInputDoubleValueString(value);
            }
            catch (Exception ex)
            {
                throw new ValidationException(
                    Message.Format("Specified text was not recognized as a valid number.") + "\n" + value,
                    ex);
            }

            Quantity quantity = null;
            double number;
            // Parsing uses the invariant culture, so the normalised string must use '.' as the
            // decimal point; "1.5e3" parses here, "1,5" does not.
            if (value != null && double.TryParse(value, NumberStyles.AllowDecimalPoint
                    | NumberStyles.AllowExponent
                    | NumberStyles.AllowLeadingSign
                    | NumberStyles.AllowLeadingWhite
                    | NumberStyles.AllowTrailingSign
                    | NumberStyles.AllowTrailingWhite,
                    CultureInfo.InvariantCulture,
                    out number))
            {
                // Unit priority for a bare number: the unit remembered from an earlier value, then
                // the user unit for the spec's quantity, then none.
                if (!String.IsNullOrEmpty(Unit))
                {
                    quantity = new Quantity(number, Unit);
                }
                else if (!String.IsNullOrEmpty(_spec.QuantityName))
                {
                    string unit = UnitsManager.GetUserUnitForQuantity(_spec.QuantityName);
                    quantity = new Quantity(number, unit);
                }
                else
                {
                    quantity = new Quantity(number);
                }
            }
            else if (!Quantity.TryParse(value, out quantity))
            {
                return false;
            }

            // The spec validates the canonical string of the quantity, not the raw text, so a bare
            // number is checked together with its unit.
            return base.CanAccept(spec, quantity.ToString());
        }

        /// <summary>
        /// Handles when user sets value for the quantity cell
        /// </summary>
        /// <param name="displayText"></param>
        internal override void SetValue(string displayText)
        {
            // Null and empty text are shown and edited as given, without parsing.
            if (!String.IsNullOrEmpty(displayText))
            {
                double number;
                if (double.TryParse(displayText, NumberStyles.AllowDecimalPoint
                    | NumberStyles.AllowExponent
                    | NumberStyles.AllowLeadingSign
                    | NumberStyles.AllowLeadingWhite
                    | NumberStyles.AllowTrailingSign
                    | NumberStyles.AllowTrailingWhite,
                    CultureInfo.InvariantCulture, out number))
                {
                    // Display text and edit text come from separate formatting helpers, so the
                    // shown text and the text being edited can differ.
                    _uiObject.Text = OptionsHelper.GetDisplayString(number);
                    EditText = OptionsHelper.GetEditString(number);
                }
                else
                {
                    Quantity quantity;
                    if (Quantity.TryParse(displayText, out quantity))
                    {
                        // A parsed unit replaces the remembered one and is used later by CanAccept
                        // and GetValueFromDisplay.
                        Unit = quantity.Unit;
                        _uiObject.Text = OptionsHelper.GetDisplayString(quantity.Value);
                        EditText = OptionsHelper.GetEditString(quantity.Value);
                    }
                    else
                    {
                        // Unparseable text is kept as typed, so the user can still see and correct
                        // it.
                        _uiObject.Text = displayText;
                        EditText = displayText;
                    }
                }
            }
            else
            {
                _uiObject.Text = displayText;
                EditText = displayText;
            }
        }
        /// <summary>
        /// Handler for when the value is set to the constructed quantity cell. Validates the type with spec and sets value
        /// </summary>
        /// <param name="value"></param>
        internal override void SetValue(object value)
        {
            object displayText = DataSpec.ChangeType(value, typeof(string));
            SetValue(displayText as string);
        }
        /// <summary>
        /// Handler used when value is obtained from the cell. Converts the value used in the cell to the spec type keeping the oldValue if value is validated.
        /// </summary>
        /// <param name="oldValue"></param>
        /// <returns></returns>
        internal override object GetValue(object oldValue)
        {
            // Returns null when the text still matches the old value as a string, which signals
            // "unchanged" rather than "cleared".
            if ((oldValue != null &&
                    DataSpec.ChangeType(oldValue, typeof(string)) as string == _uiObject.Text))
            {
                return null;
            }
            return DataSpec.ChangeType(_uiObject.Text, _spec.DataType);
        }

        /// <summary>
        /// Handles the Displaytext by converting it to an expression if the value of it is an expression.
        /// </summary>
        /// <param name="displayText"></param>
        /// <returns></returns>
        internal override string GetValueFromDisplay(string displayText)
        {
            //default validation 
            if (String.IsNullOrEmpty(displayText) && _spec.HasDefault && _spec.Default is Quantity)
                displayText = (_spec.Default as Quantity).Value.ToString();

            // Normalisation runs after the default substitution, so the default value is
            // normalised like user input.
            displayText = OptionsHelper.ConvertInputDoubleValueString(displayText);

            double number;
            Quantity quantity = null;
            if (double.TryParse(displayText,
                NumberStyles.AllowDecimalPoint
                | NumberStyles.AllowExponent
                | NumberStyles.AllowLeadingSign
                | NumberStyles.AllowLeadingWhite
                | NumberStyles.AllowTrailingSign
                | NumberStyles.AllowTrailingWhite,
                CultureInfo.InvariantCulture,
                out number))
            {
                // A bare number is returned without a unit; no unit conversion applies to it.
                return displayText;
            }
            else if (Quantity.TryParse(displayText, out quantity))
            {
                // A quantity typed in another unit is converted into the remembered unit, so the
                // cell keeps one unit; e.g. typing 2 in a unit 1000 times the remembered one gives
                // 2000 in the remembered unit.
                if (!String.IsNullOrEmpty(Unit) && Unit != quantity.Unit)
                {
                    number = UnitsManager.ConvertUnit(quantity.Value, quantity.Unit, Unit);
                    quantity = new Quantity(number, Unit);
                }
                return quantity.ToString();
            }
            else
            {
                // Neither a number nor a quantity: the base may substitute the spec default for
                // empty text, otherwise the text passes through unchanged.
                return base.GetValueFromDisplay(displayText);
            }
        }

        //Returns the editing text, initially editText will be empty, if the user changes the value it changes to display the changed string
        protected string EditText
        {
            get { return _editText; }
            set 
            {
                _editText = value;
                // Writes to the cell only when the text differs, avoiding redundant updates of the
                // cell's edit text.
                if (_uiObject.EditText != value)
                {
                    _uiObject.EditText = value;
                }
            }
        }


        /// <summary>
        /// Getter orsetter to store the unit used for quantity in the cell 
        /// </summary>
        protected internal string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
    }
}
