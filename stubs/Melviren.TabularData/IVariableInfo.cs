// Stands in for the outside Melviren.TabularData library.
namespace Melviren.TabularData
{
    public interface IVariableInfo
    {
        string Name { get; }
        DatamType DataType { get; }
        bool Dependent { get; }
        string Unit { get; }
        string QuantityType { get; }
        IQualifierIter QualifierList { get; }
    }
}
