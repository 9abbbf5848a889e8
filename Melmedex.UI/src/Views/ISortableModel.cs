/*
 * Model contract for sorting by a named item and reading back its direction.
 */
namespace Melmedex.UI.Views
{
    internal interface ISortableModel
    {
        bool EnabledSort { get; }
        string[] SortableItems { get; }
        void Sort(string name, bool ascending);
        bool IsAscending(string name);
    }
}
