/*
 * An immutable value with a unit string that can be parsed from "number unit" text, converted
 * through UnitsManager and printed back. Two instances are equal only when they have the same unit
 * text and the same value.
 */
using System;
using System.Globalization;

namespace Melmedex.Core.Units
{
    /// <summary>
    /// A value with its unit, e.g. "2.5 mm". The unit may be compound ("m/s^2") or empty.
    /// </summary>
    public class Quantity
    {
        public Quantity(double value) : this(value, string.Empty) { }

        public Quantity(double value, string unit)
        {
            Value = value;
            // Null becomes empty, so Equals, GetHashCode and ToString never see a null unit.
            Unit = unit ?? string.Empty;
        }

        /// <summary>Parses "number [unit]"; throws FormatException on anything else.</summary>
        public Quantity(string text)
        {
            Quantity q;
            if (!TryParse(text, out q))
                throw new FormatException("'" + text + "' is not a quantity.");
            Value = q.Value;
            Unit = q.Unit;
        }

        public double Value { get; }
        public string Unit { get; }

        /// <summary>
        /// The result carries the target unit exactly as given, and UnitsManager throws on an
        /// unknown or mismatched unit.
        /// </summary>
        public Quantity ConvertUnit(string unit) => new Quantity(UnitsManager.ConvertUnit(Value, Unit, unit), unit);

        public Quantity ConvertUnit(string unit, string quantityName) => new Quantity(UnitsManager.ConvertUnit(Value, Unit, unit, quantityName), unit);

        public static bool TryParse(string text, out Quantity quantity)
        {
            quantity = null;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            text = text.Trim();
            // The number is the longest prefix that parses; what follows is the unit.
            for (int end = text.Length; end > 0; end--)
            {
                double value;
                if (double.TryParse(text.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    string unit = text.Substring(end).Trim();
                    if (unit.Length > 0 && !UnitsManager.IsValidUnit(unit))
                        return false;
                    quantity = new Quantity(value, unit);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// G15 drops the last digits of binary noise, so 0.1 + 0.2 prints as "0.3".
        /// </summary>
        public override string ToString() => ToString("G15");

        public string ToString(string format)
        {
            string number = Value.ToString(format, CultureInfo.InvariantCulture);
            return string.IsNullOrEmpty(Unit) ? number : number + " " + Unit;
        }

        public override bool Equals(object obj)
        {
            var q = obj as Quantity;
            // The comparison is exact: "1000 mm" does not equal "1 m", and the case of the unit
            // matters.
            return q != null && q.Unit == Unit && q.Value.Equals(Value);
        }

        public override int GetHashCode() => Value.GetHashCode() ^ Unit.GetHashCode();
    }
}
