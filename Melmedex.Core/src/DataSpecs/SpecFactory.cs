/*
 * Maps a CLR type to a new DataSpec of the matching class with default settings, which callers may
 * then configure.
 */
using System;
using Melmedex.Core.Units;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>Makes the plain spec for a value type.</summary>
    public static class SpecFactory
    {
        public class SpecFactoryException : Exception
        {
            public SpecFactoryException(string message) : base(message) { }
        }

        /// <summary>
        /// Only exact types match: int?, short or a subclass falls through to SpecFactoryException.
        /// </summary>
        public static DataSpec CreateDataSpec(Type type)
        {
            if (type == typeof(string)) return new StringSpec();
            if (type == typeof(bool)) return new BooleanSpec();
            if (type == typeof(int)) return new IntegerSpec<int>();
            if (type == typeof(uint)) return new IntegerSpec<uint>();
            if (type == typeof(long)) return new IntegerSpec<long>();
            if (type == typeof(double)) return new RealSpec<double>();
            if (type == typeof(float)) return new RealSpec<float>();
            if (type == typeof(DateTime)) return new DateTimeSpec();
            if (type == typeof(Quantity)) return new QuantitySpec();
            // string[] becomes a multi-select option spec that accepts any input, so any list of
            // strings passes CheckValue.
            if (type == typeof(string[])) return new OptionSpec { IsMultiSelect = true, AllowArbitraryInput = true };
            if (type == typeof(Melmedex.Utilities.Color)) return new RgbColorSpec();
            if (type == typeof(object)) return new AnySpec();
            throw new SpecFactoryException("No data spec for type " + type + ".");
        }
    }
}
