// Stands in for the outside Melviren.TabularData library: walks one variable's values, optionally
// through a list of row indexes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Melviren.TabularData
{
    public class VariableDataIter : IVariableDataIter
    {
        private readonly VariableInfo _variable;
        private readonly IList<int> _rows;
        private int _index = -1;

        public VariableDataIter(VariableInfo variable, IList<int> rows = null)
        {
            _variable = variable;
            _rows = rows;
        }

        private int Count => _rows != null ? _rows.Count : _variable.Values.Count;
        private int Row => _rows != null ? _rows[_index] : _index;
        private object Value => _variable.Values[Row];

        public bool MoveNext() => ++_index < Count;
        public bool IsUndefinedValue() => Value == null;
        public string GetUnit() => _variable.UnitAt(Row);
        public double GetAsDouble() => Value == null ? double.NaN : Convert.ToDouble(Value, CultureInfo.InvariantCulture);
        public float GetAsFloat() => (float)GetAsDouble();
        public int GetAsInteger() => Value == null ? 0 : Convert.ToInt32(Value, CultureInfo.InvariantCulture);
        public uint GetAsUnsignedInteger() => Value == null ? 0u : Convert.ToUInt32(Value, CultureInfo.InvariantCulture);
        public bool GetAsBoolean() => Value != null && Convert.ToBoolean(Value, CultureInfo.InvariantCulture);
        public string GetAsString() => Value == null ? string.Empty : Convert.ToString(Value, CultureInfo.InvariantCulture);
    }
}
