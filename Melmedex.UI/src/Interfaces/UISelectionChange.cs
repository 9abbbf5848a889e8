/*
 * Kinds of selection change: items added or removed, cleared, multiple, or none.
 */
namespace Melmedex.UI.Interfaces
{
    public enum UISelectionChange
    {
        ItemsAdded,
        ItemsRemoved,
        Cleared,
        Multiple,
        None,
    }
}
