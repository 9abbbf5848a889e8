namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// This attribute is used to register a workspace.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class RegisterWorkspaceAttribute : System.Attribute
    {
        private string _workspaceName;

        /// <summary>
        /// Create a new attribute for workspace.
        /// </summary>
        /// <param name="workspaceName">Name of the workspace</param>
        public RegisterWorkspaceAttribute(string workspaceName)
        {
            // The name is stored as given; this attribute does not check for null or duplicate
            // names.
            _workspaceName = workspaceName;
        }

        /// <summary>
        /// Returns the name of the workspace
        /// </summary>
        public string Name
        {
            get { return _workspaceName; }
        }
    }

}
