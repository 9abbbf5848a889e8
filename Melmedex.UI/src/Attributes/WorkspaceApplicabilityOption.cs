namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Set workspace applicability for menu-related items.
    /// </summary>
    public enum WorkspaceApplicabilityOption
    {
        /// <summary>
        /// This menu item applies to the main GARDETRO workspace only.
        /// </summary>
        MainWorkspaceOnly = 0,
        /// <summary>
        /// This menu item applies only to the application workspace that has the foreground focus.
        /// This is true whether it is the GARDETRO workspace or an acfube.
        /// </summary>
        CurrentWorkspaceOnly = 1,
        /// <summary>
        /// The state of the menu item (enabled, checked, visible) should be the same in the main workspace and all other applicable workspaces.
        /// </summary>
        ConsistentInAllWorkspaces = 2,
        /// <summary>
        /// The state of the menu item (enabled, checked, visible) can be different in every applicable workspace.
        /// </summary>
        StatePerWorkspce = 3
    }
}
