/*
 * A per-item boolean test on values of type T.
 */
namespace Melmedex.UI.Interfaces
{
    internal interface IUISelectionFilter<T>
    {
        bool filter(T item);
    }
}
