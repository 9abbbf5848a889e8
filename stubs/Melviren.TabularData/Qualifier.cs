// Stands in for the outside Melviren.TabularData library: a name/value qualifier kept in memory.
namespace Melviren.TabularData
{
    public class Qualifier : IQualifier
    {
        public Qualifier(string name, string value) { Name = name; Value = value; }
        public string Name { get; }
        public string Value { get; }
    }
}
