// Stands in for the outside Melviren.TabularData library.
namespace Melviren.TabularData
{
    public interface IVariableDataIter
    {
        bool MoveNext();
        bool IsUndefinedValue();
        string GetUnit();
        double GetAsDouble();
        float GetAsFloat();
        int GetAsInteger();
        uint GetAsUnsignedInteger();
        bool GetAsBoolean();
        string GetAsString();
    }
}
