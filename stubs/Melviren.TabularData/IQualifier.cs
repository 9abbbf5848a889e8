// Stands in for the outside Melviren.TabularData library.
namespace Melviren.TabularData
{
    public interface IQualifier
    {
        string Name { get; }
        string Value { get; }
    }
}
