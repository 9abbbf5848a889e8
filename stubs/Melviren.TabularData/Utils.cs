// Stands in for the outside Melviren.TabularData library: helpers over any ITabularData.
using System.Collections.Generic;
using System.Linq;

namespace Melviren.TabularData
{
    public static class Utils
    {
        public static Dictionary<string, string> GetQualifiersDictionary(ISheetInfo sheet) => ToDictionary(sheet?.QualifierList);

        public static Dictionary<string, string> GetQualifiersDictionary(IVariableInfo variable) => ToDictionary(variable?.QualifierList);

        private static Dictionary<string, string> ToDictionary(IQualifierIter iter)
        {
            var result = new Dictionary<string, string>();
            if (iter != null)
                while (iter.MoveNext())
                    result[iter.Current.Name] = iter.Current.Value;
            return result;
        }

        /// <summary>The row count of a sheet: the longest of its variables.</summary>
        public static int GetRowCount(ITabularData data, ISheetInfo sheet)
        {
            int max = 0;
            IVariableInfoIter vars = data.GetVariableInfoIter(sheet);
            while (vars.MoveNext())
            {
                int n = 0;
                IVariableDataIter values = data.GetVariableDataIter(sheet, vars.Current);
                while (values != null && values.MoveNext())
                    n++;
                if (n > max)
                    max = n;
            }
            return max;
        }

        /// <summary>The variable's name, with its qualifiers where another variable of the sheet has the same name.</summary>
        public static string GetUniqueName(ITabularData data, ISheetInfo sheet, IVariableInfo variable)
        {
            int same = 0;
            IVariableInfoIter vars = data.GetVariableInfoIter(sheet);
            while (vars.MoveNext())
                if (vars.Current.Name == variable.Name)
                    same++;
            Dictionary<string, string> qualifiers = GetQualifiersDictionary(variable);
            if (same <= 1 || qualifiers.Count == 0)
                return variable.Name;
            return variable.Name + " [" + string.Join(", ", qualifiers.Select(q => q.Key + "=" + q.Value)) + "]";
        }
    }
}
