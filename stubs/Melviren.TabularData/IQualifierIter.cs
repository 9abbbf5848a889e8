// Stands in for the outside Melviren.TabularData library.
namespace Melviren.TabularData
{
    public interface IQualifierIter
    {
        bool MoveNext();
        IQualifier Current { get; }
    }
}
