using System;

using Melmedex.Utilities.Sdk;


namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Specifies the operation is only applicable to a particular view.
    /// </summary>
    [Published]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class ApplicableViewAttribute : Attribute
    {
        private string _viewName;
        /// <summary>
        /// Specifies the view name it is applicable to.
        /// </summary>
        [Published]
        public ApplicableViewAttribute() { }

        /// <summary>
        /// Specifies the default view with the name of the specifed view.
        /// </summary>
        [Published]
        public ApplicableViewAttribute(string viewName)
        {
            _viewName = viewName;
        }

        /// <summary>
        /// Specifies the view name it is applicable to.
        /// </summary>
        [Published]
        public string ViewName
        {
            get { return _viewName; }
            set { _viewName = value; }
        }

        /// <summary>
        /// By default the state of the operation is tracked separately for each workspace.
        /// </summary>
        private WorkspaceApplicabilityOption _workspaceOption = WorkspaceApplicabilityOption.StatePerWorkspce;

        /// <summary>
        /// Specify the applicability of the GuiOperation in a workspace.
        /// </summary>
        public WorkspaceApplicabilityOption Workspace
        {
            get { return _workspaceOption; }
            set { _workspaceOption = value; }
        }

        /// <summary>
        /// Separator used to split TabSourceType into individual type names.
        /// </summary>
        internal static char[] TabSourceSeparator = new char[] { ';' };

        /// <summary>
        /// Holds fully qualified type names joined by ';', for example "A.B;C.D".
        /// </summary>
        private string _tabSourceType;

        /// <summary>
        /// The TabSourceType(s) [fully classifed type names separated by ';'] that enable visibility of operation.
        /// </summary>
        public string TabSourceType
        {
            get { return _tabSourceType; }
            set { _tabSourceType = value; }
        }
    }
}
