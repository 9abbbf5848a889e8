/*
 * Three helpers test whether two values of the same flags enum (OperationProperty,
 * AttributeOptions or AttributePreferences) share at least one set bit.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Attributes
{
    internal static class EnumHelper
    {
        internal static bool CheckOperationPropertyEnumValue(OperationProperty srcEnum, OperationProperty value)
        {
            // True when any bit of value is also set in srcEnum: with bits 1 and 4 against 4 and 8
            // the AND leaves 4, giving true; a zero value always yields false.
            if ((srcEnum & value) > 0)
                return true;
            else
                return false;
        }

        internal static bool CheckAttributeOptionsEnumValue(AttributeOptions srcEnum, AttributeOptions value)
        {
            if ((srcEnum & value) > 0)
                return true;
            else
                return false;
        }

        internal static bool CheckAttributePreferencesEnumValue(AttributePreferences srcEnum, AttributePreferences value)
        {
            if ((srcEnum & value) > 0)
                return true;
            else
                return false;
        }
    }
}
