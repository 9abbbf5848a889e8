namespace Melmedex.UI
{
    /// <summary>
    /// Classes of operations.
    /// </summary>
    public enum OpClass
    {
        /// <summary>
        /// Values are powers of two so they can be combined, for example Save | Close = 48.
        /// </summary>
        None = 0,
        Reserved = 1,
        Testing1 = 2,
        Testing2 = 4,
        Testing3 = 8,
        Save = 16,
        Close = 32,
        // Names the menu and toolbar managers give: entries without a state ID have no class, those
        // with one share the Multi bit.
        Regular = None, GOP = None, Multi = 64, Toggle = Multi, STATE_GOP = Multi
    }
}
