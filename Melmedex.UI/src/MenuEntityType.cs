namespace Melmedex.UI
{
    /// <summary>
    /// Kinds of menu entities.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Extension)]
    public enum MenuEntityType
    {
        /// <summary>
        /// Explicit values; adding members should not renumber these.
        /// </summary>
        MenuEntry = 0,
        Menu = 1
    }
}
