// Stands in for the outside Melviren.TabularData library.
namespace Melviren.TabularData
{
    public interface ITabularData
    {
        string Name { get; }
        ISheetInfoIter GetSheetInfoIter();
        IVariableInfoIter GetVariableInfoIter(ISheetInfo sheet);
        IVariableInfo GetPrimaryVariableInfo(ISheetInfo sheet);
        IVariableDataIter GetVariableDataIter(ISheetInfo sheet, IVariableInfo variable);
    }
}
