namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Why a grid cell edit began or ended, as handlers of the grid's edit events see it.
    /// </summary>
    public enum EditReason
    {
        Unknown,
        MouseClickEdit,
        ForcedEnd
    }
}
