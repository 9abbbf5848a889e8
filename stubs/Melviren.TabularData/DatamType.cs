// Stands in for the outside Melviren.TabularData library (the data type of a variable).
// The three naming families callers use name the same kinds.
namespace Melviren.TabularData
{
    public enum DatamType
    {
        Bool = 0, DMT_SWITCH = Bool, DatamBool = Bool,
        String = 1, DMT_STRING = String, DatamString = String,
        Quantity = 2, DMT_QUANTITY = Quantity,
        UnsignedInt = 3, DMT_COUNTER = UnsignedInt, DatamUInt = UnsignedInt,
        Int = 4, DMT_INTEGER = Int, DatamInt = Int,
        Float = 5,
        Double = 6, DMT_REAL = Double, DatamReal = Double, dtDouble = Double,
        DMT_DISCRETE = 7,
        DatamBinary = 8,
        DatamDateTime = 9
    }
}
