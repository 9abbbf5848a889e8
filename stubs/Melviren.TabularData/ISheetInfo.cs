// Stands in for the outside Melviren.TabularData library.
namespace Melviren.TabularData
{
    public interface ISheetInfo
    {
        string Name { get; }
        string Description { get; }
        IQualifierIter QualifierList { get; }
    }
}
