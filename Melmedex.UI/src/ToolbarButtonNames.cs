namespace Melmedex.UI
{
    /// <summary>
    /// Fixed English captions for the standard toolbar buttons. Code that looks up buttons by
    /// caption depends on these exact strings, including the trailing "..." on the captions that
    /// open a dialog.
    /// </summary>
    public static class ToolbarButtonNames
    {
        /// <summary>
        /// Update all Design Points    
        /// </summary>
        public static string UpdateAllDesignPoints { get { return "Update All Design Points"; } }
        /// <summary>
        /// Update Project
        /// </summary>
        public static string UpdateProject { get { return "Update Project"; } }
        /// <summary>
        /// Refresh Project
        /// </summary>
        public static string RefreshProject { get { return "Refresh Project"; } }
        /// <summary>
        /// Import...
        /// </summary>
        public static string Import { get { return "Import..."; } }
        /// <summary>
        /// Reconnect
        /// </summary>
        public static string Reconnect { get { return "Reconnect"; } }
        /// <summary>
        /// Resume
        /// </summary>
        public static string Resume { get { return "Resume"; } }
        /// <summary>
        /// New
        /// </summary>
        public static string New { get { return "New"; } }
        /// <summary>
        /// Open
        /// </summary>
        public static string Open { get { return "Open..."; } }
        /// <summary>
        /// Save
        /// </summary>
        public static string Save { get { return "Save"; } }
        /// <summary>
        /// SaveAs
        /// </summary>
        public static string SaveAs { get { return "Save As..."; } }
    }
}
