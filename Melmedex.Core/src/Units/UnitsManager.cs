/*
 * Holds a static table of unit symbols, each with a factor to SI, an offset and six dimension
 * exponents, filled once by the static constructor along with named quantities and three unit
 * systems. TryParseUnit turns any '*', '/' and '^' combination of known symbols into one factor
 * and one exponent vector, and conversion, validation and SI naming all build on it. Two units
 * convert only when their exponent vectors are equal: the value goes to SI by the source factor
 * and back by the target factor. Quantity names ignore case; unit symbols and system names do not.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Melmedex.Core.Units
{
    /// <summary>
    /// The known units, the quantities they measure and the unit systems that pick one unit per
    /// quantity. Units may be combined with '*', '/' and '^' ("kg*m/s^2"); a value converts between
    /// any two units of the same dimension.
    /// </summary>
    public static class UnitsManager
    {
        // Dimension exponents: length, mass, time, temperature, current, angle.
        private const int Dims = 6;

        /// <summary>
        /// Factor times a value in this unit gives SI, and then Offset is added; among the
        /// registered units, only C and F have a nonzero Offset. Dim holds the exponents in the
        /// order given above.
        /// </summary>
        private class UnitDef
        {
            public double Factor, Offset;
            public int[] Dim;
        }

        /// <summary>
        /// Keys compare case-sensitively, so "mm" and "MM" are different symbols.
        /// </summary>
        private static readonly Dictionary<string, UnitDef> _units = new Dictionary<string, UnitDef>();
        /// <summary>
        /// The first unit in each list defines the quantity's dimension for IsValidQuantityUnit.
        /// </summary>
        private static readonly Dictionary<string, List<string>> _quantities = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps a system name to a map from quantity name, matched in any case, to that system's
        /// unit.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> _systems = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// No member of this class assigns this field, so it stays "SI".
        /// </summary>
        private static string _userUnitSystem = "SI";

        static UnitsManager()
        {
            // A base unit gets factor 1 and a single exponent of 1 at its index, so kg is
            // [0,1,0,0,0,0].
            Base("m", 0); Base("kg", 1); Base("s", 2); Base("K", 3); Base("A", 4); Base("rad", 5);
            // Each Unit call parses its reference against the units registered so far. A unit
            // therefore has to come after every symbol it is defined by, as kN comes after N, and
            // N after kg, m and s.
            Unit("mm", 1e-3, "m"); Unit("cm", 1e-2, "m"); Unit("km", 1e3, "m"); Unit("um", 1e-6, "m");
            Unit("in", 0.0254, "m"); Unit("ft", 0.3048, "m");
            Unit("g", 1e-3, "kg"); Unit("t", 1e3, "kg"); Unit("lb", 0.45359237, "kg");
            Unit("ms", 1e-3, "s"); Unit("min", 60, "s"); Unit("h", 3600, "s");
            // The temperature offsets are in kelvin: 0 C is 273.15 K, and 32 F is 32*5/9 +
            // 459.67*5/9 = 273.15 K.
            Unit("C", 1, "K", 273.15); Unit("F", 5.0 / 9.0, "K", 459.67 * 5.0 / 9.0);
            Unit("mA", 1e-3, "A"); Unit("deg", Math.PI / 180, "rad");
            // L is factor 1e-3 with length exponent 3. Hz is written "1/s", where the token "1"
            // contributes nothing.
            Unit("L", 1e-3, "m^3"); Unit("Hz", 1, "1/s");
            Unit("N", 1, "kg*m/s^2"); Unit("kN", 1e3, "N"); Unit("lbf", 4.4482216152605, "N");
            Unit("Pa", 1, "N/m^2"); Unit("kPa", 1e3, "Pa"); Unit("MPa", 1e6, "Pa"); Unit("bar", 1e5, "Pa"); Unit("psi", 6894.757293168, "Pa");
            Unit("J", 1, "N*m"); Unit("kJ", 1e3, "J"); Unit("W", 1, "J/s"); Unit("kW", 1e3, "W");

            Quantity("Length", "m", "mm", "cm", "km", "um", "in", "ft");
            Quantity("Mass", "kg", "g", "t", "lb");
            Quantity("Time", "s", "ms", "min", "h");
            Quantity("Temperature", "K", "C", "F");
            Quantity("Current", "A", "mA");
            Quantity("Angle", "rad", "deg");
            Quantity("Area", "m^2", "mm^2", "cm^2", "in^2", "ft^2");
            Quantity("Volume", "m^3", "L", "mm^3", "in^3");
            Quantity("Velocity", "m/s", "mm/s", "km/h", "ft/s");
            Quantity("Acceleration", "m/s^2", "mm/s^2", "ft/s^2");
            Quantity("Force", "N", "kN", "lbf");
            Quantity("Pressure", "Pa", "kPa", "MPa", "bar", "psi");
            Quantity("Energy", "J", "kJ");
            Quantity("Power", "W", "kW");
            Quantity("Frequency", "Hz");
            Quantity("Density", "kg/m^3", "g/cm^3", "lb/ft^3");

            // Each system lists one unit per quantity, in the order of the Quantity calls above,
            // because System pairs the two by position.
            System("SI", "m", "kg", "s", "K", "A", "rad", "m^2", "m^3", "m/s", "m/s^2", "N", "Pa", "J", "W", "Hz", "kg/m^3");
            System("Metric (mm)", "mm", "kg", "s", "C", "A", "deg", "mm^2", "mm^3", "mm/s", "mm/s^2", "N", "MPa", "J", "W", "Hz", "g/cm^3");
            System("US Customary", "in", "lb", "s", "F", "A", "deg", "in^2", "in^3", "ft/s", "ft/s^2", "lbf", "psi", "J", "W", "Hz", "lb/ft^3");
        }

        private static void Base(string symbol, int index)
        {
            var dim = new int[Dims];
            dim[index] = 1;
            _units[symbol] = new UnitDef { Factor = 1, Dim = dim };
        }

        private static void Unit(string symbol, double factor, string of, double offset = 0)
        {
            double f; int[] dim;
            TryParseUnit(of, out f, out dim);
            // The new factor multiplies through the reference's factor, so kN is 1e3 * 1 and kPa
            // is 1e3 * 1.
            _units[symbol] = new UnitDef { Factor = factor * f, Offset = offset, Dim = dim };
        }

        private static void Quantity(string name, params string[] units) => _quantities[name] = units.ToList();

        private static void System(string name, params string[] units)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int i = 0;
            // The i-th unit goes to the i-th quantity name the dictionary yields. A list shorter
            // than the number of quantities throws IndexOutOfRangeException.
            foreach (string q in _quantities.Keys)
                map[q] = units[i++];
            _systems[name] = map;
        }

        /// <summary>Reads a unit string into its factor to SI and its dimension; false if any part is unknown.</summary>
        internal static bool TryParseUnit(string unit, out double factor, out int[] dim)
        {
            // A null or blank unit is dimensionless: the method returns true with factor 1 and all
            // exponents 0.
            factor = 1;
            dim = new int[Dims];
            if (string.IsNullOrWhiteSpace(unit))
                return true;
            int sign = 1;
            int start = 0;
            // Spaces are removed so that "kg * m" reads the same as "kg*m".
            string text = unit.Replace(" ", "");
            // The loop runs one step past the end so that the last token is closed. A '*', a '/'
            // or the end of the text closes each token.
            for (int i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && text[i] != '*' && text[i] != '/')
                    continue;
                string token = text.Substring(start, i - start);
                int power = 1;
                // An exponent follows '^' and may be negative, as in "s^-1". If the exponent is
                // not an integer, the whole unit is unknown.
                int caret = token.IndexOf('^');
                if (caret >= 0)
                {
                    if (!int.TryParse(token.Substring(caret + 1), out power))
                        return false;
                    token = token.Substring(0, caret);
                }
                UnitDef def;
                // Skipping "1" lets "1/s" stand for a reciprocal, whereas "/s" fails because its
                // first token is empty.
                if (token != "1")
                {
                    if (!_units.TryGetValue(token, out def))
                        return false;
                    // For "kg*m/s^2", kg and m add +1 to mass and length, then s^2 after the '/'
                    // adds -2 to time, giving [1,1,-2,0,0,0] with factor 1. "mm^2" gives 0.001^2 =
                    // 1e-6.
                    factor *= Math.Pow(def.Factor, sign * power);
                    for (int d = 0; d < Dims; d++)
                        dim[d] += def.Dim[d] * sign * power;
                }
                // The separator sets the sign of the next token only: '/' divides just the token
                // after it, so "N/m*s" means N*s/m.
                if (i < text.Length)
                    sign = text[i] == '/' ? -1 : 1;
                start = i + 1;
            }
            return true;
        }

        /// <summary>The SI unit for a dimension: a named one of the SI system where there is one (e.g. "N"), else built from base units.</summary>
        internal static string SiUnit(int[] dim)
        {
            // An all-zero dimension maps to the empty unit string.
            if (dim.All(d => d == 0))
                return string.Empty;
            // The first SI-system unit with a factor of exactly 1 and the same dimension is
            // returned, so [1,1,-2,0,0,0] gives "N".
            foreach (string unit in _systems["SI"].Values)
            {
                double f; int[] d;
                if (TryParseUnit(unit, out f, out d) && f == 1 && SameDimension(d, dim))
                    return unit;
            }
            // Otherwise the unit is built from base symbols: [2,0,-3,0,0,0] gives "m^2/s^3", and
            // [0,0,-2,0,0,0], with nothing above the line, gives "1/s^2".
            string[] symbols = { "m", "kg", "s", "K", "A", "rad" };
            var up = new List<string>();
            string down = string.Empty;
            for (int i = 0; i < Dims; i++)
            {
                string sym = symbols[i] + (Math.Abs(dim[i]) > 1 ? "^" + Math.Abs(dim[i]) : string.Empty);
                if (dim[i] > 0) up.Add(sym);
                else if (dim[i] < 0) down += "/" + sym;
            }
            return (up.Count == 0 ? "1" : string.Join("*", up)) + down;
        }

        internal static bool IsValidUnit(string unit)
        {
            double f; int[] d;
            return TryParseUnit(unit, out f, out d);
        }

        internal static bool SameDimension(int[] a, int[] b) => a.SequenceEqual(b);

        private static double Offset(string unit)
        {
            UnitDef def;
            // Only a single registered symbol has an offset, so a compound string such as "C/s"
            // gets 0.
            return unit != null && _units.TryGetValue(unit.Trim(), out def) ? def.Offset : 0;
        }

        public static double ConvertUnit(double value, string fromUnit, string toUnit)
        {
            // Equal strings, with null counting as empty, return the value unchanged without being
            // parsed, even when the unit is unknown.
            if ((fromUnit ?? "") == (toUnit ?? ""))
                return value;
            double f1, f2; int[] d1, d2;
            if (!TryParseUnit(fromUnit, out f1, out d1))
                throw new UnitsManagerException("Unknown unit '" + fromUnit + "'.");
            if (!TryParseUnit(toUnit, out f2, out d2))
                throw new UnitsManagerException("Unknown unit '" + toUnit + "'.");
            if (!SameDimension(d1, d2))
                throw new UnitsManagerException("Cannot convert '" + fromUnit + "' to '" + toUnit + "'.");
            // The value goes to SI and back, so 25 C to F is (25 + 273.15 - 255.372...) / (5/9) =
            // 77.
            return (value * f1 + Offset(fromUnit) - Offset(toUnit)) / f2;
        }

        public static double ConvertUnit(double value, string fromUnit, string toUnit, string quantityName)
        {
            // The check is skipped when the quantity name is empty or unknown, or when toUnit is
            // empty, which leaves plain conversion.
            if (!string.IsNullOrEmpty(quantityName) && IsValidQuantityName(quantityName) && !string.IsNullOrEmpty(toUnit) && !IsValidQuantityUnit(quantityName, toUnit))
                throw new UnitsManagerException("'" + toUnit + "' is not a unit of " + quantityName + ".");
            return ConvertUnit(value, fromUnit, toUnit);
        }

        /// <summary>True when two values differ by no more than rounding noise.</summary>
        public static bool AreValuesVirtuallyEqual(double a, double b) => a == b || Math.Abs(a - b) <= 1e-12 * Math.Max(Math.Abs(a), Math.Abs(b));

        public static bool IsValidQuantityName(string quantityName) => !string.IsNullOrEmpty(quantityName) && _quantities.ContainsKey(quantityName);

        /// <summary>True when the unit measures the quantity (a listed unit or any combination of the same dimension).</summary>
        public static bool IsValidQuantityUnit(string quantityName, string unit)
        {
            if (!IsValidQuantityName(quantityName))
                return false;
            double f1, f2; int[] d1, d2;
            // The dimension is compared with the quantity's first listed unit, so "kg*m/s^2"
            // counts as a Force unit even though it is not listed.
            return TryParseUnit(unit, out f1, out d1) && TryParseUnit(_quantities[quantityName][0], out f2, out d2) && SameDimension(d1, d2);
        }

        public static ReadOnlyCollection<string> GetQuantityUnits(string quantityName)
        {
            List<string> units;
            // An unknown or null name gives an empty list; a known name gives a read-only wrapper
            // over the stored list.
            return (quantityName != null && _quantities.TryGetValue(quantityName, out units) ? units : new List<string>()).AsReadOnly();
        }

        public static string GetUserUnitSystem() => _userUnitSystem;

        public static string GetQuantityUnitForUnitSystem(string unitSystem, string quantityName)
        {
            Dictionary<string, string> map;
            string unit;
            // The system name must match in case, while the quantity name may differ in case. A
            // missing system or quantity throws UnitsManagerException.
            if (unitSystem != null && _systems.TryGetValue(unitSystem, out map) && quantityName != null && map.TryGetValue(quantityName, out unit))
                return unit;
            throw new UnitsManagerException("No unit for '" + quantityName + "' in unit system '" + unitSystem + "'.");
        }

        public static string GetUserUnitForQuantity(string quantityName) => GetQuantityUnitForUnitSystem(_userUnitSystem, quantityName);

        /// <summary>
        /// A compound unit that is not one of the quantity's units (e.g. "N*m/m" for Force) becomes
        /// the unit system's unit for that quantity; any other unit stays as given.
        /// </summary>
        public static string ReduceUnitStringForUnitSystem(string unit, string quantityName, string unitSystem)
        {
            // The unit is kept as given when it is empty, when the quantity name is unknown, when
            // the unit is listed for the quantity (such as "kN" for Force) and when it has another
            // dimension. So "N*m/m" for Force in "US Customary" becomes "lbf", while "m" for Force
            // stays "m".
            if (string.IsNullOrEmpty(unit) || !IsValidQuantityName(quantityName) || GetQuantityUnits(quantityName).Contains(unit) || !IsValidQuantityUnit(quantityName, unit))
                return unit;
            return GetQuantityUnitForUnitSystem(unitSystem, quantityName);
        }
    }
}
