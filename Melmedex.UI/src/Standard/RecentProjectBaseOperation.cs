using Melmedex.Core.FileManagement;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
namespace Melmedex.UI.Standard
{
    /// <summary>
    /// The base class of RecentProject Operations.  It is used to open the recent project using index.
    /// </summary>
    [GuiOperation("Recent project", AllowNestedOperations = true)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProjectBaseOperation: GuiOperation<GuiOperationArgs>
    {
        private string _filePath;
        private string _displayPath;
        private int _recentIndex;
        private string _fileType = FileTypesContainer.Project_FileType_Name;

        /// <summary>
        /// Create the recent project operation.
        /// </summary>
        public RecentProjectBaseOperation()
        {
        }
        /// <summary>
        /// Invokes the open file action.
        /// </summary>
        /// <param name="context"></param>
        public override void Invoke(GuiOperationContext context)
        {
            // GetPath validates and shows an error for missing files, returning null then.
            _filePath = GetPath();
            if (_filePath == null)
            {
                return;
            }

            // Not need validate the filePath again, because 1) GetPath has been validated. 2)this Invoke should only be called by RUF menu.
            ProcessInvoke(context, _filePath, false);
        }
        /// <summary>
        /// Executes an action with the given operation and a set of given arguments.  This
        /// is useful for performing the same operation but with slightly different
        /// related information as an argument.
        /// </summary>
        /// <param name="context">the operation context</param>
        /// <param name="args">A dictionary of key/object pairs that represent the different
        /// values this method should perform the operation on.  It is the responsibility
        /// of the caller to ensure the correct object type given the key and that the
        /// key function is consistent across callers.</param>
        public override void Invoke(GuiOperationContext context, GuiOperationArgs args)
        {
            string filePath = string.Empty;
            bool needValidated = true;
            // An explicit "File" argument overrides the indexed entry and is validated later,
            // since it did not come from the list.
            if (args.ContainsData("File"))
            {
                filePath = args["File"] as string;
                // Only refreshes the cached index path; the explicitly given filePath is what gets
                // opened.
                RefreshFilePath(); // the recent indexes may changed since then.
            }
            else
            {
                filePath = GetPath();
                if (filePath == null)
                {
                    return;
                }

                needValidated = false;
            }

            ProcessInvoke(context, filePath, needValidated);
        }

        private void ProcessInvoke(GuiOperationContext context, string filePath, bool needValidated)
        {
            // A null path is passed through unvalidated to the project open call.
            if (needValidated && filePath != null && !RecentlyUsedFilesOperation.ValidatePath(filePath, _fileType))
            {
                return;
            }

            // Lets the user save or cancel pending changes; cancelling stops the open.
            if (!ProjectOperationUtility.ModifiedProjectHandler(context, Message.Format("open recent project")))
            {
                return;
            }

            ProjectOperationUtility.ProjectOpen(filePath, false);
        }

        /// <summary>
        /// GuiItemCallBack.
        /// </summary>
        /// <param name="context"></param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Indexes beyond the configured maximum are hidden without consulting the list.
            if (_recentIndex > RecentlyUsedFilesManager.MaxEntries)
            {
                context.Visible = false;
                return;
            }

            RefreshFilePath();
            if (_filePath == null)
            {
                context.Visible = false;
                return;
            }

            // Shows index and display name, e.g. "2 b.prj"; no ampersand, so no access key.
            context.Text = _recentIndex.ToString() + ' ' + _displayPath;
            context.Visible = true;
        }

        /// <summary>
        /// Gets the path of the project.
        /// </summary>
        protected string GetPath()
        {
            RefreshFilePath();
            if (RecentlyUsedFilesOperation.ValidatePath(_filePath, _fileType))
            {
                return _filePath;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the display path of the project.
        /// </summary>
        protected string GetDisplayPath()
        {
            RefreshFilePath();
            return _displayPath;
        }
        /// <summary>
        /// Sets the index used to locate project.
        /// </summary>
        /// <param name="idx"></param>
        protected void SetIndex(int idx)
        {
            _recentIndex = idx;
        }
        private void RefreshFilePath()
        {
            // Indexes are 1-based here while the manager is 0-based, so index 1 reads entry 0.
            _filePath = RecentlyUsedFilesManager.GetFileAtIndex(_recentIndex - 1, _fileType);
            _displayPath = RecentlyUsedFilesManager.GetDisplayName(_filePath);
        }
        /// <summary>
        /// Sets the type of file to be opened.
        /// </summary>
        /// <param name="fileType"></param>
        protected void SetType(string fileType)
        {
            _fileType = fileType;
        }
    }

    /// <summary>
    /// GuiOperation to open recent project 1.
    /// </summary>
    [GuiOperation("Recent project 1", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.01f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject1Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Create the recent project 1 operation.
        /// </summary>
        public RecentProject1Operation()
        {
            // Priority 1000.01 places this entry just above Recent project 2 in the File menu.
            SetIndex(1);
        }
    }
    /// <summary>
    /// GuiOperation to open recent project 2.
    /// </summary>
    [GuiOperation("Recent project 2", AllowNestedOperations = true)]
    [MenuEntry("File", Priority = 1000.02f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecentProject2Operation : RecentProjectBaseOperation
    {
        /// <summary>
        /// Create the recent project 2 operation.
        /// </summary>
        public RecentProject2Operation()
        {
            SetIndex(2);
        }
    }
}
