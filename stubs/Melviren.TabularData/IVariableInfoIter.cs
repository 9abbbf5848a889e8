// Stands in for the outside Melviren.TabularData library.
namespace Melviren.TabularData
{
    public interface IVariableInfoIter
    {
        bool MoveNext();
        IVariableInfo Current { get; }
    }
}
