namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// Provides values to specify the selection behavior of a VisualRankedList
    /// </summary>
    public enum MessageDialogSelectRelation
    {
        /// <summary>
        /// Selecting an item will deselect the previous selected item
        /// </summary>
        MutualExclusive, // In this mode, user can only select one at a time
        /// <summary>
        /// Selecting an item will not deselect the previous selected item
        /// </summary>
        MutualInclusive  // In this mode, user can select multiple
    }
}
