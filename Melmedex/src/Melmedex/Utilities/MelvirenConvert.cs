using System;
using System.Globalization;
using System.Numerics;

namespace Melmedex.Utilities
{
    public static class MelvirenConvert
    {
        /// <summary>
        /// Convert one type to another using defined type convertions and fallback to .NET convert if none available.
        /// </summary>
        /// <remarks>Beware this api should not be <c>Melmedex.Conversion</c>, because this library should be a low attatchment collection of utility classes.</remarks>
        /// <remarks>See http://stackoverflow.com/questions/3531318/convert-int-to-string-with-precision </remarks>
        /// <remarks>See http://stackoverflow.com/questions/3311002/what-does-systemglobalization-cultureinfoinvariantculture-mean</remarks>
        /// <param name="source">Source Value.</param>
        /// <param name="targetType">Target Type.</param>
        /// <param name="target">Target </param>
        /// <returns>Conversion sucessful or not (note this is not as straightforward as it seems)</returns>
        public static bool TryChangeType(object source, Type targetType, out object target)
        {
            // Preset so the early exits return the source unchanged, including null for a nullable
            // target.
            target = source;

            // Skip further convert if type already matches
            if (targetType.IsInstanceOfType(source))
            {
                return true;
            }
            // Handle this case:
            // https://msdn.microsoft.com/en-us/library/wtxbf3hh.aspx
            // https://msdn.microsoft.com/en-us/library/ms366789.aspx
            if (source == null && targetType.IsGenericType
                && targetType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // return the (target) null value, as exactly type-casting null is unnecessary
                return true;
            }

            // Conversions run against the underlying type, so int? is handled as int. A null
            // source with a non-nullable target ends in Convert.ChangeType, which returns null for
            // reference types and throws for value types, giving false.
            var actualType = Nullable.GetUnderlyingType(targetType) ?? targetType;

            // BigInteger doesn't have conversion mechanism, if it's the source, use this helper.
            if (source is System.Numerics.BigInteger)
            {
                // Checked before the string cases, since Convert.ChangeType cannot take a
                // BigInteger as its source.
                return TryConvertBigInteger((BigInteger)source, actualType, out target);
            }

            // Convert double to / from string
            if (Type.GetTypeCode(actualType) == TypeCode.Double && source is string)
            {
                // This is what we printed to prefs
                double result;
                if (TryConvertStringToDouble(source as string, CultureInfo.InvariantCulture, out result))
                {
                    target = result;
                    return true;
                }

                return false;
            }

            // Convert single to / from string
            if (Type.GetTypeCode(actualType) == TypeCode.Single && source is string)
            {
                // This is what we printed to prefs
                float result;
                if (TryConvertStringToSingle(source as string, CultureInfo.InvariantCulture, out result))
                {
                    target = result;
                    return true;
                }

                return false;
            }

            try
            {
                // Only these four exception types are turned into false; any other still
                // propagates.
                target = Convert.ChangeType(source, actualType, CultureInfo.InvariantCulture);
                return true;
            }
            catch (FormatException) { }
            catch (ArgumentException) { }
            catch (InvalidCastException) { }
            catch (OverflowException) { }

            return false;
        }

        // http://stackoverflow.com/questions/3531318/convert-int-to-string-with-precision
        public static double ConvertStringToDouble(string source, IFormatProvider provider)
        {
            var d = 0.0;
            if (!TryConvertStringToDouble(source, provider, out d))
            {
                throw new InvalidOperationException(string.Format("Cannot convert '{0}' to a valid double number", source));
            }

            return d;
        }

        public static bool TryConvertStringToDouble(string source, IFormatProvider provider, out double result)
        {
            // NumberStyles.Float accepts leading and trailing white space, a leading sign, a
            // decimal point and an exponent, such as " -1.5e3 ". It does not accept thousands
            // separators, so "1,000" fails.
            return double.TryParse(source, NumberStyles.Float, provider, out result);
        }

        // This is basic text to number so we don't need to scale based on units,
        // in any case, the unit info needs to be handled before if neccesary.
        // http://stackoverflow.com/questions/3531318/convert-int-to-string-with-precision
        public static float ConvertStringToSingle(string source, IFormatProvider provider)
        {
            var s = 0.0f;
            if (!TryConvertStringToSingle(source, provider, out s))
            {
                throw new InvalidOperationException(string.Format("Cannot convert '{0}' to a valid single number", source));
            }

            return s;
        }

        public static bool TryConvertStringToSingle(string source, IFormatProvider provider, out float result)
        {
            // Same number styles as the double parse. Values beyond the float range do not fail
            // here, they come back as infinity.
            return float.TryParse(source, NumberStyles.Float, provider, out result);
        }

        /// <summary>
        /// The existing BigInteger.From(integral type)() will throw a OverflowException when the BigInteger is 
        /// out of the target type range.
        /// 
        /// This function acts as a wrapper to make it default behavor of BigInteger.From(integral type)() for 
        /// all its callers (such as (u)int conversion).
        /// </summary>
        /// <param name="source">The BigInteger to convert</param>
        /// <param name="type">The target type</param>
        /// <param name="target">The conversion result</param>
        /// <returns>If succeeded</returns>
        private static bool TryConvertBigInteger(BigInteger source, Type type, out object target)
        {
            // Null on failure, unlike the other paths of TryChangeType, which leave the source in
            // target.
            target = null;
            try
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Byte:
                        target = (byte)source;
                        break;
                    case TypeCode.Decimal:
                        target = (decimal)source;
                        break;
                    case TypeCode.Double:
                        target = (double)source;
                        break;
                    case TypeCode.Int16:
                        target = (short)source;
                        break;
                    case TypeCode.Int32:
                        target = (int)source;
                        break;
                    case TypeCode.Int64:
                        target = (long)source;
                        break;
                    case TypeCode.SByte:
                        target = (sbyte)source;
                        break;
                    case TypeCode.Single:
                        target = (float)source;
                        break;
                    case TypeCode.UInt16:
                        target = (ushort)source;
                        break;
                    case TypeCode.UInt32:
                        target = (uint)source;
                        break;
                    case TypeCode.UInt64:
                        target = (ulong)source;
                        break;
                    // Types such as string or bool are refused here and never passed on to
                    // Convert.ChangeType.
                    default: // Not a numeric type
                        return false;
                }

                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
        }
    }
}
