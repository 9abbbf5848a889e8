// Stands in for the outside Melviren.TabularData library.
namespace Melviren.TabularData
{
    public interface ISheetInfoIter
    {
        bool MoveNext();
        ISheetInfo Current { get; }
    }
}
