// Stands in for the outside Melviren.TabularData library: one sheet of a table kept in memory.
using System.Collections.Generic;

namespace Melviren.TabularData
{
    public class SheetInfo : ISheetInfo
    {
        public SheetInfo(string name, string description = null)
        {
            Name = name;
            Description = description ?? name;
        }

        public string Name { get; }
        public string Description { get; set; }
        public List<Qualifier> Qualifiers { get; } = new List<Qualifier>();
        public List<VariableInfo> Variables { get; } = new List<VariableInfo>();
        public IQualifierIter QualifierList => new ListIter<Qualifier>(Qualifiers);

        public VariableInfo AddVariable(string name, DatamType type, bool dependent = false, string unit = null, string quantityType = null)
        {
            var v = new VariableInfo(name, type, dependent, unit, quantityType);
            Variables.Add(v);
            return v;
        }
    }
}
