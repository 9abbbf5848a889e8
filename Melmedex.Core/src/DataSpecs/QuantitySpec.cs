/*
 * Turns numbers and text into Quantity values, then checks that a unit belongs to the named
 * quantity.
 */
using System;
using System.Globalization;
using Melmedex.Core.Units;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>A value with a unit of the named quantity (e.g. "Length"); a bare number takes the user's unit.</summary>
    public class QuantitySpec : GenericDataSpec<Quantity>
    {
        public string QuantityName { get; set; }

        public override bool ExposedTypeHasUnit => true;

        public override bool TypeCanHandleExpressions => true;

        public override string GetQuantityName() => QuantityName;

        public override object ConvertToImplementationType(object value, IExecutionContext context)
        {
            if (value is Quantity || value == null)
                return value;
            var s = value as string;
            double d;
            if (s == null)
                d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            else if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return new Quantity(s);
            // A bare number such as "2.5" becomes Quantity(2.5) in the user's unit for
            // QuantityName, or with an empty unit when UnitsManager does not know that name.
            return new Quantity(d, UnitsManager.IsValidQuantityName(QuantityName) ? UnitsManager.GetUserUnitForQuantity(QuantityName) : string.Empty);
        }

        protected override void CheckValue(object value)
        {
            var q = value as Quantity;
            // A quantity with no unit, or a spec whose QuantityName is not valid, passes without a
            // unit check.
            if (q != null && !string.IsNullOrEmpty(q.Unit) && UnitsManager.IsValidQuantityName(QuantityName) && !UnitsManager.IsValidQuantityUnit(QuantityName, q.Unit))
                throw new ValidationException(string.Format("'{0}' is not a unit of {1}.", q.Unit, QuantityName));
        }
    }
}
