// Stands in for the outside Melviren.TabularData library.
namespace Melviren.TabularData
{
    public interface IFilterTabularData
    {
        /// <summary>The table of the distinct rows of the sheet's independent variables.</summary>
        ITabularData GetUniqueData(ISheetInfo sheet);
        /// <summary>The sheet's rows that match a filter "Name : value;Name : value".</summary>
        ITabularData FilterSheet(ISheetInfo sheet, string filter);
    }
}
