namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Stands for "nothing selected" among the selection types: SelectionMetaData marks it visible
    /// when no selected type matched, so an operation can be enabled through [ToggleEnabling] on it.
    /// </summary>
    public interface IGuiNoSelection
    {
    }
}
