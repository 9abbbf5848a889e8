// Stands in for the outside Melviren.TabularData library: a table of sheets held in memory, which can
// give the distinct rows of a sheet and the rows that match a filter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Melviren.TabularData
{
    public class MemoryTabularData : ITabularData, IFilterTabularData
    {
        private readonly Dictionary<ISheetInfo, IList<int>> _rowMaps = new Dictionary<ISheetInfo, IList<int>>();

        public MemoryTabularData(string name) { Name = name; }

        public string Name { get; }
        public List<SheetInfo> Sheets { get; } = new List<SheetInfo>();

        public SheetInfo AddSheet(string name, string description = null)
        {
            var sheet = new SheetInfo(name, description);
            Sheets.Add(sheet);
            return sheet;
        }

        public ISheetInfoIter GetSheetInfoIter() => new ListIter<SheetInfo>(Sheets);

        public IVariableInfoIter GetVariableInfoIter(ISheetInfo sheet) => new ListIter<VariableInfo>(FindSheet(sheet)?.Variables ?? new List<VariableInfo>());

        public IVariableInfo GetPrimaryVariableInfo(ISheetInfo sheet) => FindSheet(sheet)?.Variables.FirstOrDefault(v => !v.Dependent);

        public IVariableDataIter GetVariableDataIter(ISheetInfo sheet, IVariableInfo variable)
        {
            SheetInfo s = FindSheet(sheet);
            VariableInfo v = FindVariable(s, variable);
            if (v == null)
                return null;
            IList<int> rows;
            _rowMaps.TryGetValue(s, out rows);
            return new VariableDataIter(v, rows);
        }

        public ITabularData GetUniqueData(ISheetInfo sheet)
        {
            SheetInfo s = FindSheet(sheet);
            if (s == null)
                return null;
            var keys = s.Variables.Where(v => !v.Dependent).ToList();
            var result = new FilterDataSnapTabularData(Name);
            SheetInfo target = result.AddSheet(s.Name, s.Description);
            foreach (VariableInfo v in keys)
                target.AddVariable(v.Name, v.DataType, false, v.Unit, v.QuantityType);
            var index = new Dictionary<string, int>();
            foreach (int row in RowsOf(s))
            {
                string key = string.Join("\u0001", keys.Select(v => Convert.ToString(v.Values[row], CultureInfo.InvariantCulture) + "\u0002" + v.UnitAt(row)));
                int group;
                if (!index.TryGetValue(key, out group))
                {
                    group = index[key] = result.Groups.Count;
                    result.Groups.Add(new List<int>());
                    for (int i = 0; i < keys.Count; i++)
                        target.Variables[i].Add(keys[i].Values[row], keys[i].Units[row]);
                }
                result.Groups[group].Add(row);
            }
            return result;
        }

        public ITabularData FilterSheet(ISheetInfo sheet, string filter)
        {
            SheetInfo s = FindSheet(sheet);
            var result = new MemoryTabularData(Name);
            result.Sheets.AddRange(Sheets);
            if (s == null || string.IsNullOrEmpty(filter))
                return result;
            var tests = filter.Split(';').Select(p => p.Split(new[] { " : " }, 2, StringSplitOptions.None))
                .Where(p => p.Length == 2).Select(p => new { Variable = s.Variables.FirstOrDefault(v => v.Name == p[0].Trim()), Value = p[1].Trim() })
                .Where(t => t.Variable != null).ToList();
            result._rowMaps[s] = RowsOf(s).Where(row => tests.All(t => Matches(t.Variable, row, t.Value))).ToList();
            return result;
        }

        private static bool Matches(VariableInfo v, int row, string text)
        {
            object value = v.Values[row];
            if (value is double || value is float)
            {
                // A quantity reads "number unit"; the number is compared in the row's own unit.
                string[] parts = text.Split(new[] { ' ' }, 2);
                double d;
                if (!double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return false;
                double x = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return Math.Abs(x - d) <= 1e-9 * Math.Max(1.0, Math.Abs(x)) && (parts.Length < 2 || parts[1] == v.UnitAt(row));
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture) == text;
        }

        private IEnumerable<int> RowsOf(SheetInfo s)
        {
            IList<int> rows;
            if (_rowMaps.TryGetValue(s, out rows))
                return rows;
            return Enumerable.Range(0, s.Variables.Count == 0 ? 0 : s.Variables.Max(v => v.Values.Count));
        }

        private SheetInfo FindSheet(ISheetInfo sheet)
        {
            if (sheet == null)
                return null;
            return Sheets.FirstOrDefault(x => ReferenceEquals(x, sheet)) ?? Sheets.FirstOrDefault(x => x.Name == sheet.Name);
        }

        private static VariableInfo FindVariable(SheetInfo sheet, IVariableInfo variable)
        {
            if (sheet == null || variable == null)
                return null;
            return sheet.Variables.FirstOrDefault(x => ReferenceEquals(x, variable)) ?? sheet.Variables.FirstOrDefault(x => x.Name == variable.Name);
        }
    }
}
