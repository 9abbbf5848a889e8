// Stands in for the outside Melviren.TabularData library: one column (variable) with its values in memory.
using System.Collections.Generic;

namespace Melviren.TabularData
{
    public class VariableInfo : IVariableInfo
    {
        public VariableInfo(string name, DatamType type, bool dependent, string unit, string quantityType)
        {
            Name = name; DataType = type; Dependent = dependent; Unit = unit ?? string.Empty; QuantityType = quantityType ?? string.Empty;
        }

        public string Name { get; }
        public DatamType DataType { get; }
        public bool Dependent { get; }
        public string Unit { get; }
        public string QuantityType { get; }
        public List<Qualifier> Qualifiers { get; } = new List<Qualifier>();
        public IQualifierIter QualifierList => new ListIter<Qualifier>(Qualifiers);

        /// <summary>The values, one a row; null is an undefined value.</summary>
        public List<object> Values { get; } = new List<object>();
        /// <summary>The unit of each value where it differs from <see cref="Unit"/>; null keeps the variable's unit.</summary>
        public List<string> Units { get; } = new List<string>();

        public void Add(object value, string unit = null)
        {
            Values.Add(value);
            Units.Add(unit);
        }

        public string UnitAt(int row) => row < Units.Count && Units[row] != null ? Units[row] : Unit;
    }
}
