namespace Melmedex.UI
{
    /// <summary>
    /// Kinds of toolbar entities.
    /// </summary>
    public enum ToolBarEntityType
    {
        /// <summary>
        /// Explicit values; keep them stable when adding kinds.
        /// </summary>
        Toolbar = 0,
        Button = 1,
        ComboBox = 2,
        DropDown = 3,
        Menu = 4,
        MenuItem = 5
    }
}
