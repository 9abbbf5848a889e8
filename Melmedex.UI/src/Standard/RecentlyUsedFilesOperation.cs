using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.ObjectModel;

using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Interfaces;
using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// An abstract class representing a GuiOperation that can behave as a Recently Used File list when declarated with <see cref="Melmedex.UI.Attributes.RecentlyUsedFilesAttribute"/>.
    /// </summary>
    /// <remarks>
    /// Class for helping manage a \"RecentFiles-like\" behavior to your applications file menu.  On demand, it will take the given
    /// file type and file filter and generate a list of operations to show on the context menu.  Any invocation through the returned operation
    /// will invoke <see cref="RecentlyUsedFilesOperation.Invoke(GuiOperationContext)"/> on the operation instance given.  You can override
    /// the <see cref="RecentlyUsedFilesOperation.Invoke(GuiOperationContext)"/> method, use <see cref="RecentlyUsedFilesOperation.GetPath" />, and open the file
    /// the way you like.  This method will only be called if the entry gui is enabled and visible.  On demand it will update the
    /// file list by consulting if the path is still valid and will update its display indicies.
    /// </remarks>
    [Published]
    public class RecentlyUsedFilesOperation : GuiOperation
    {
        #region Const Strings

        internal static string UseBuiltInBrowse = @"UseRecentlyUsedFilesOperationBuiltInBrowse";
        internal static string UseBuiltInRepository = @"UseRecentlyUsedFilesOperationBuiltInRepository";

        #endregion Private Members

        #region Private Member

        /// <summary>
        /// Shared by every recently-used-files operation and keyed by file type plus the
        /// operation's ToString, so two operations with the same type and string overwrite one
        /// another.
        /// </summary>
        private static Dictionary<string, RUFMenuInfo> _rufListOperations = new Dictionary<string, RUFMenuInfo>();

        private string _filePath;
        private string _recentFileType;
        private static bool _isInitialized = false;

        private string _fileType = FileTypesContainer.Project_FileType_Name;
        private string _fileFilter = "All Files(*)|*";
        private string _imageName;

        private DataReference _repositoryFile;

        private bool _displayIndex = true;

        #endregion Private Members

        #region Public

        /// <summary>
        /// Creates a new instance of the <see cref="RecentlyUsedFilesOperation" />
        /// </summary>
        [Published]
        public RecentlyUsedFilesOperation()
        {
        }

        /// <summary>
        /// Hooks up the Recently Used File list to be used with the attribute.
        /// </summary>
        [Published]
        public static void Initialize()
        {
            // Guards against registering the attribute handlers twice; the flag is static and not
            // synchronized, so calls are expected from the UI thread.
            if (_isInitialized == false)
            {
                DynamicGuiAttributesManager.Instance.RegisterAttribute(typeof(Melmedex.UI.Attributes.RecentlyUsedFilesAttribute),
                                                                       AddRUFListType,
                                                                       PopulateRUFList,
                                                                       UnpopulateRUFList,
                                                                       RemoveRUFListType);
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Gets the file path to use when the Recently Used Files Entry for the GuiOperation is browsed.
        /// </summary>
        [Published]
        public virtual string GetBrowseFilePath(GuiOperationContext context)
        {
            // Returning this sentinel tells BrowseDynamicOperation to show its own open dialog;
            // any other non-null value is opened directly, and null cancels.
            return UseBuiltInBrowse;
        }

        /// <summary>
        /// Gets the file path to use when the Recently Used Files Entry for the GuiOperation is browsed.
        /// </summary>
        public virtual string GetRepositoryFilePath(GuiOperationContext context)
        {
            // Returning this sentinel tells BrowseRepositoryOperation to show the repository
            // browser; any other value is resolved as a repository path.
            return UseBuiltInRepository;
        }

        /// <summary>
        /// Gets the set of file types to look for to put into the Recently Used Files List.  If not defined, instead
        /// use the file type given from the <see cref="RecentlyUsedFilesOperation.GetFileType" /> to look for
        /// to place in the Recently Used Files List.
        /// </summary>
        /// <returns>
        /// <see cref="Melmedex.UI.Standard.RecentlyUsedFilesOperation.GetFileType"/>
        /// </returns>
        [Published]
        public virtual ReadOnlyCollection<string> GetFileTypes()
        {
            // Null means the list holds a single type, taken from GetFileType; callers test for
            // null rather than an empty collection.
            return null;
        }

        /// <summary>
        /// Gets the string representing the file type to list as the Recently Used Files List.  This will be given to
        /// <see cref="Melmedex.UI.Standard.RecentlyUsedFilesOperation.GetImageName"/> upon creating or updating the Recently
        /// Used Files List when attempting to find the image name for the file in the list.
        /// </summary>
        /// <returns>
        /// The file type.<see cref="Melmedex.UI.Standard.RecentlyUsedFilesOperation.GetImageName"/>
        /// </returns>
        [Published]
        public virtual string GetFileType()
        {
            return _fileType;
        }

        /// <summary>
        /// Gets the string representing the file filter to use for prompting the user for opening a file.
        /// </summary>
        /// <param name="context">Given current context</param>
        /// <returns>The built in action will use this to launch the open file dialogs.  If not defined, will use all file masks.</returns>
        [Published]
        public virtual string GetFileFilter(GuiOperationContext context)
        {
            return _fileFilter;
        }

        /// <summary>
        /// Gets the string representing the file filter to use for prompting the user for opening a file.
        /// </summary>
        /// <param name="context">Given current context</param>
        /// <param name="defaultIndex">The index of the file type in the file filter corresponding to the default file type.</param>
        /// <returns>The built in action will use this to launch the open file dialogs.  If not defined, will use all file masks.</returns>
        [Published]
        public virtual string GetFileFilter(GuiOperationContext context, out int defaultIndex)
        {
            // Zero selects the first filter entry when an override does not pick a default.
            defaultIndex = 0;
            return GetFileFilter(context);
        }

        /// <summary>
        /// Gets the icon name represnting the file in the list.  This will be called per each item added to
        /// the Recently Used File list.  This will be given the file path in the list and the given file type.  If the RUFList
        /// is container for multipled types, <see cref="RecentlyUsedFilesOperation.GetFileTypes"/> is defined, and this method
        /// will be call per given list entry with the file entry.
        /// </summary>
        /// <param name="filePath">the given path of the list item</param>
        /// <param name="fileType">the given file type the item to be added is of</param>
        /// <returns>
        /// <see cref="RecentlyUsedFilesOperation.GetFileTypes"/>
        /// </returns>
        [Published]
        public virtual string GetImageName(string filePath, string fileType)
        {
            return _imageName;
        }

        /// <summary>
        /// Gets the icon name represnting the file in the list.  This will be called per each item added to
        /// the Recently Used File list.  This will be given the file path in the list and the given file type.  If the RUFList
        /// is container for multipled types, <see cref="RecentlyUsedFilesOperation.GetFileTypes"/> is defined, and this method
        /// will be call per given list entry with the file entry.
        /// </summary>
        /// <param name="filePath">the given path of the list item</param>
        /// <param name="fileType">the given file type the item to be added is of</param>
        /// <param name="inRepository">indication of whether the item is from repository</param>
        /// <returns>
        /// <see cref="RecentlyUsedFilesOperation.GetFileTypes"/>
        /// </returns>
        [Published(SupportLevel.EDT)]
        public virtual string GetImageName(string filePath, string fileType, bool inRepository)
        {
            return GetImageName(filePath, fileType);
        }

        /// <summary>
        /// Gets the ImageLibrary the GuiEntry for the Recently Used File List will use.  If not defined, uses the UI's default ImageLibrary.
        /// </summary>
        /// <returns>the ImageLibrary object to use for look up</returns>
        [Published]
        public virtual ImageLibrary GetImageLibrary()
        {
            return UIManager.Instance.ImageLibrary;
        }

        /// <summary>
        /// Get the initial directory used for a browse operation
        /// </summary>
        /// <param name="context">the command context when the click happens</param>
        /// <returns>the initial directory</returns>
        [Published]
        public virtual string GetInitialDirectory(IQueryContext context)
        {
            // A multi-type list takes its last directory from the whole set; otherwise only the
            // single file type is consulted.
            if (GetFileTypes() != null)
            {
                return RecentlyUsedFilesManager.GetLastDirectory(GetFileTypes());
            }
 
            return RecentlyUsedFilesManager.GetLastDirectory(GetFileType());
        }

        /// <summary>
        /// Gets the inital reposiory infomation used for a repository browse operation
        /// </summary>
        /// <returns>the inital repository infomation</returns>
        virtual public string GetInitialRepositoryInfo()
        {
            // Only the most recent repository entry, index 0, seeds the browser location.
            RecentFileInfo fileInfo = GetFileTypes() == null ?
                                      RecentlyUsedFilesManager.GetRecentRepositoryFile(0, GetFileType()) :
                                      RecentlyUsedFilesManager.GetRecentRepositoryFile(0, GetFileTypes());
            // Null when there is no recent repository entry, leaving the browser at its own
            // default.
            return (fileInfo != null) ? CreateInitialRepositoryInfo(fileInfo.RepositoryFile) : null;
        }

        #endregion Public

        #region Protected Accessors

        /// <summary>
        /// Gets the file path chosen from the Recently Used Files List or the browse entry.
        /// </summary>
        /// <returns>the file path</returns>
        protected string GetPath()
        {
            return _filePath;
        }

        /// <summary>
        /// Sets the file path.
        /// </summary>
        /// <param name="filePath">the file path</param>
        protected void SetPath(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// Gets the file type of the chosen Recently Used Files entry.
        /// </summary>
        /// <returns>the file type</returns>
        protected string GetRecentFileType()
        {
            return _recentFileType;
        }

        /// <summary>
        /// Sets the file type of the chosen Recently Used Files entry.
        /// </summary>
        /// <param name="fileType">the file type</param>
        protected void SetRecentFileType(string fileType)
        {
            // Goes through the property setter so that a null type falls back to GetFileType for
            // single-type lists.
            RecentFileType = fileType;
        }

        /// <summary>
        /// Gets the repository file chosen from the Recently Used Files List or the repository browse entry.
        /// </summary>
        /// <returns>the repository file reference</returns>
        protected DataReference GetRepositoryFile()
        {
            return _repositoryFile;
        }

        /// <summary>
        /// Sets the repository file.
        /// </summary>
        /// <param name="repositoryFile">the repository file reference</param>
        protected void SetRepositoryFile(DataReference repositoryFile)
        {
            // Stored through the property, which also holds the value later read by
            // GetRepositoryFile.
            RepositoryFile = repositoryFile;
        }

        #endregion Protected Accessors

        #region Overridable Callbacks

        /// <summary>
        /// Gets the display text for the Recently Used Files entry for the given index.  This will be called per entry added to the Recently Used Files List
        /// </summary>
        /// <param name="filePath">the full file path for the RUF entry</param>
        /// <param name="fileType">the fileType of the RUF entry.</param>
        /// <param name="indexToDisplay">the display index to use if wishing to create your own display name for the entry.</param>
        /// <returns>the text for the display item. If null, will use default text.</returns>
        protected virtual string GetDisplayText(string filePath, string fileType, int indexToDisplay)
        {
            return null;
        }

        /// <summary>
        /// Gets the display text for the Recently Used Files entry for the given index.  This will be called per entry added to the Recently Used Files List
        /// </summary>
        /// <param name="filePath">the full file path for the RUF entry</param>
        /// <param name="fileType">the fileType of the RUF entry.</param>
        /// <param name="indexToDisplay">the display index to use if wishing to create your own display name for the entry.</param>
        /// <param name="inRepository">indication of whether the entry is from repository</param>
        /// <returns>the text for the display item. If null, will use default text.</returns>
        protected virtual string GetDisplayText(string filePath, string fileType, int indexToDisplay, bool inRepository)
        {
            return GetDisplayText(filePath, fileType, indexToDisplay);
        }

        #endregion Overridable Callbacks

        #region Private Implementation

        /// <summary>
        /// Sets the display index option.
        /// </summary>
        protected bool DisplayIndex
        {
            get
            {
                return _displayIndex;
            }

            set
            {
                _displayIndex = value;
            }
        }

        internal static RUFMenuInfo GetRUFMenuInfo(string rufType)
        {
            RUFMenuInfo result;
            // Returns null for an unknown key, for example after RemoveRUFListType dropped the
            // entry while a menu item still referred to it.
            if (_rufListOperations.TryGetValue(rufType, out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Shows the error dialog itself on failure, so callers only need to stop on false.
        /// </summary>
        internal static bool ValidatePath(string filePath, string fileType)
        {
            if (RecentlyUsedFilesManager.ValidatePath(filePath, fileType))
            {
                return true;
            }

            MessageDialog mDialog = new MessageDialog(
                MessageType.Error,
                null,
                Message.Format("{0} does not exist, and has been removed from the recently used files list.", filePath),
                MessageDialogButtons.OK);

            mDialog.ShowDialog();
            return false;
        }

        internal static DataReference GetValidatedRepository(IProtectedContext context, RepositoryFileInfo reposInfo, string fileType)
        {
            string errMsg = null;
            try
            {
                // Any exception from the download is caught and reported; success returns the
                // reference straight away.
                return Melmedex.Core.FileManagement.Commands.DownloadRepositoryFileCommand.InvokeAndWait(context, reposInfo);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message + '\n';
            }

            // Without a file type the failing entry cannot be removed from the list, so no dialog
            // is shown either and the caller just gets null.
            if (errMsg != null && fileType != null)
			{
				RecentlyUsedFilesManager.DeleteFile(reposInfo, fileType);

				MessageDialog mDialog = new MessageDialog(
					MessageType.Error,
					null,
					errMsg + Message.Format("The entry has been removed from the recently used files list."),
					MessageDialogButtons.OK);

				mDialog.ShowDialog();
			}

			return null;
        }

        internal static string CreateInitialRepositoryInfo(RepositoryFileInfo reposFileInfo)
        {
            if (reposFileInfo == null)
            {
                return null;
            }

            // Keeps server and workspace but uses the file's parent folder, so the browser opens
            // where the last file lived, e.g. "a/b/c.prj" gives "a/b".
            reposFileInfo = new RepositoryFileInfo(
                reposFileInfo.Server, reposFileInfo.Workspace,
                System.IO.Path.GetDirectoryName(reposFileInfo.FilePath));

            return RepositoryHelper.CreateInitialBrowserLocation(reposFileInfo);
        }

        internal static string LocalizeMenuLocation(Assembly contextAssembly, string menulocation)
        {
            if (menulocation != null)
            {
                string localizedStr = Message.FormatWithContext(contextAssembly, menulocation);
                // A result starting with "[" is taken as a failed lookup, so the unlocalized name
                // is kept.
                if (!localizedStr.StartsWith("["))
                {
                    return localizedStr;
                }
                return menulocation;
            }
            return null;
        }

        internal string FilePath
        {
            set { _filePath = value; }
        }

        internal string RecentFileType
        {
            set 
            { 
                _recentFileType = value;
                // A browse clears the type to null; single-type lists then fall back to their one
                // file type, while multi-type lists keep null.
                if (_recentFileType == null && GetFileTypes() == null)
                {
                    _recentFileType = GetFileType();
                }
            }
        }

        internal string FileType
        {
            set { _fileType = value; }
        }

        internal string FileFilter
        {
            set { _fileFilter = value; }
        }

        internal string ImageName
        {
            set { _imageName = value; }
        }

        internal DataReference RepositoryFile
        {
            set { _repositoryFile = value; }
        }

        /// <summary>
        /// Invokes the operation.  Replace this function to react to user requesting an action from the Recently Used File Menu
        /// </summary>
        /// <param name="context">the current gui context of when the request made. </param>
        [Published]
        public override void Invoke(GuiOperationContext context)
        {
            // This invoke is never used for a RUF.  The RUFDynamicOps handle the processing instead.
        }

        /// <summary>
        /// Gets gui information.  The operation itself is never shown; it only stores the information for the entries of the Recently Used Files List.
        /// </summary>
        /// <param name="context">the current gui context of when the request to populate the gui was made. </param>
        [Published]
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // This item is never directly visible and set to be visible.  This item is used for
            // storing the information of the callback GUI Operation only and never perform an action.
            context.Visible = false;
            context.Enabled = false;
        }
        
        private static void AddRUFListType(object guiOpTypeOrMetaData, string guiOpName, List<string> menuLocation, object attribute)
        {
            // The handler receives the attribute as object; a direct cast throws if some other
            // attribute type is passed, and null skips registration.
            Attributes.RecentlyUsedFilesAttribute rufAttribute = (Attributes.RecentlyUsedFilesAttribute)attribute;

            if (rufAttribute != null)
            {
                object guiDescriptor = null;
                Type guiDescriptorType = null;
                // The registration source may be operation metadata, a bare type, or an operation
                // instance; each path yields a type and, if possible, an instance.
                if (guiOpTypeOrMetaData is GuiOperationMetaData)
                {
                    guiDescriptorType = (guiOpTypeOrMetaData as GuiOperationMetaData).OpType;
                    guiDescriptor = (guiOpTypeOrMetaData as GuiOperationMetaData).InnerOperation;
                }
                else if (guiOpTypeOrMetaData is Type)
                {
                    guiDescriptorType = (guiOpTypeOrMetaData as Type);
                    if (typeof(RecentlyUsedFilesOperation).IsAssignableFrom(guiDescriptorType))
                    {
                        // Only types derived from RecentlyUsedFilesOperation are instantiated; for
                        // other types the descriptor stays null and nothing is registered.
                        guiDescriptor = Activator.CreateInstance(guiDescriptorType);
                    }
                }
                else
                {
                    guiDescriptor = guiOpTypeOrMetaData;
                    guiDescriptorType = guiOpTypeOrMetaData.GetType();
                }

                RecentlyUsedFilesOperation parentGuiOp = guiDescriptor as RecentlyUsedFilesOperation;

                if (parentGuiOp != null)
                {
                    // Attribute values replace the defaults on the instance that later serves as
                    // the menu parent.
                    parentGuiOp.FileType = rufAttribute.FileType;
                    parentGuiOp.FileFilter = rufAttribute.FileFilter;
                    parentGuiOp.ImageName = rufAttribute.ImageName;

                    if (menuLocation == null)
                    {
                        menuLocation = new List<string>();
                    }

                    // Defaults used when neither metadata nor a single ContextMenu attribute
                    // supplies priority or menu name.
                    float priority = 50f;
                    string contextMenu = "Standard";

                    if (guiOpTypeOrMetaData is GuiOperationMetaData)
                    {
                        GuiOperationMetaData metadata = guiOpTypeOrMetaData as GuiOperationMetaData;
                        priority = metadata.ContextMenuPriorityValue;
                        if (!string.IsNullOrEmpty(metadata.ContextMenuName))
                        {
                            contextMenu = metadata.ContextMenuName;
                        }

                        // Each menu path segment carries its priority after a "$$" separator, e.g.
                        // "Open$$50".
                        menuLocation.Add(guiOpName + "$$" + priority);
                    }
                    else
                    {
                        object[] attr = guiDescriptorType.GetCustomAttributes(typeof(Attributes.ContextMenuAttribute), false);
                        // Zero or several ContextMenu attributes leave the defaults in place.
                        if (attr != null && attr.Length == 1)
                        {
                            priority = (attr[0] as Attributes.ContextMenuAttribute).Priority;
                            if (!string.IsNullOrEmpty((attr[0] as Attributes.ContextMenuAttribute).ContextMenuName))
                            {
                                contextMenu = (attr[0] as Attributes.ContextMenuAttribute).ContextMenuName;
                            }
                        }
                        // Unlike the metadata path, the name from a type is localized against the
                        // type's own assembly.
                        menuLocation.Add(LocalizeMenuLocation(guiDescriptorType.Assembly, guiOpName) + "$$" + priority);
                    }

                    AddRUFList(parentGuiOp, contextMenu, menuLocation, rufAttribute);
                }
            }
        }

        private static void RemoveRUFListType(object guiOp, string guiOpName, List<string> menuLocation)
        {
            object guiObj = null;
            if (guiOp is Type)
            {
                Type guiType = guiOp as Type;
                if (typeof(RecentlyUsedFilesOperation).IsAssignableFrom(guiType))
                {
                    guiObj = Activator.CreateInstance(guiType);
                }
            }
            else
            {
                guiObj = guiOp;
            }

            RecentlyUsedFilesOperation parentGuiOp = guiObj as RecentlyUsedFilesOperation;

            if (parentGuiOp != null)
            {
                // Must build the key exactly as AddRUFList does, or the entry is never removed.
                string dictionaryKey = parentGuiOp.GetFileType() + ":" + parentGuiOp.ToString();
                if (_rufListOperations.ContainsKey(dictionaryKey))
                {
                    _rufListOperations.Remove(dictionaryKey);
                }
            }
        }

        private static void PopulateRUFList(Views.View view, string contextMenu, object source)
        {
            GuiInformationContext guiInfo = null;

            // If the passed in context menu is empty (from MenuBar) we should use the 'Standard' context menu
	        if (string.IsNullOrEmpty(contextMenu))
	        {
		        contextMenu = "Standard";
	        }

            foreach (KeyValuePair<string, RUFMenuInfo> kvp in _rufListOperations)
            {
                RUFMenuInfo info = kvp.Value;

                if (info.MenuParent != null && info.ContextMenu.Contains(contextMenu))
                {
                    // The file list is refreshed and the info context built lazily, once per
                    // populate call and only if some entry matches.
                    if (guiInfo == null)
                    {
                        RecentlyUsedFilesManager.UpdateFileList();

                        guiInfo = new GuiInformationContext(view.Workspace, view);
                        if (source != null)
                        {
                            guiInfo.Source = source;
                        }
                    }

                    // Reset before each callback so one parent's answer does not carry over to the
                    // next.
                    guiInfo.Visible = true;
                    guiInfo.Enabled = true;

                    info.MenuParent.GuiItemCallBack(guiInfo);

                    bool enableContent = guiInfo.Enabled;
                    // A visible list with nothing to show, neither browse entry nor files, is
                    // reported as hidden.
                    if (guiInfo.Visible && PopulateContextMenu(kvp.Key, info, enableContent) == 0)
                    {
                        guiInfo.Visible = false;
                    }
                }
            }
        }

        private static void UnpopulateRUFList()
        {
        }

        private static void AddRUFList(RecentlyUsedFilesOperation parentGuiOp,
                                       string contextMenu,
                                       List<string> menuLocation,
                                       Melmedex.UI.Attributes.RecentlyUsedFilesAttribute rufAttr)
        {
            RUFMenuInfo info = new RUFMenuInfo();
            // Same key format as RemoveRUFListType and the dynamic operations use to find this
            // entry again.
            string rufType = parentGuiOp.GetFileType() + ":" + parentGuiOp.ToString();

            info.MenuParent = parentGuiOp;
            info.ImageLibrary = parentGuiOp.GetImageLibrary();
            info.ContextMenu = contextMenu;
            info.MenuLocation = menuLocation;
            info.MenuPriority = rufAttr.Priority;
            info.FileType = parentGuiOp.GetFileType();
            info.FileTypes = parentGuiOp.GetFileTypes();
            info.HasBrowse = rufAttr.HasBrowse;
            info.HasRepository = rufAttr.HasRepository;
            info.IsFolder = rufAttr.IsFolder;
            info.FileFilter = rufAttr.FileFilter;

            // Indexer assignment, so registering the same key again replaces the earlier entry
            // rather than throwing.
            _rufListOperations[rufType] = info;
        }

        private static int PopulateContextMenu(string rufType, RUFMenuInfo info, bool enabled)
        {
            int totalPopulated = 0;
            List<string> menuLocation = info.MenuLocation;
            float priority = info.MenuPriority;
            RecentlyUsedFilesOperation parentGuiOp = info.MenuParent;

            // Assumes the parent type is registered; a missing metadata entry would fail on the
            // first property access below.
            GuiOperationMetaData parentMetaData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(parentGuiOp.GetType());

            if (info.HasBrowse)
            {
                BrowseDynamicOperation browseOp = new BrowseDynamicOperation(rufType, info.IsFolder);

                // Non-regular operation classes mark the dynamic entries as reserved so they
                // follow the parent's state rules.
                string opClass = (parentMetaData.OpClass == OpClass.Regular) ? null : "Reserved";
                UIManager.Instance.ContextMenuManager.AddDynamicEntity(MenuEntityType.MenuEntry,
                                                                       Message.Format("&Browse..."),
                                                                       false,
                                                                       "import",
                                                                       UIManager.Instance.ImageLibrary,
                                                                       priority,
                                                                       menuLocation,
                                                                       browseOp,
                                                                       parentMetaData.AllowNestedOperations,
                                                                       parentMetaData.IsNestableOperation,
                                                                       opClass,
                                                                       enabled);
                totalPopulated++;
            }

            // Local files start two priority steps after Browse, so Browse stays above them.
            priority += 2;
            totalPopulated += PopulateDynamicRUFList(rufType, info, enabled, parentMetaData, priority, false);

            // Repository entries need a repository browser and never apply to folder lists.
            if (info.HasRepository && !info.IsFolder && RepositoryBrowseUtilities.GetRepositoryBrowser() != null)
            {
                priority += 1;
                BrowseRepositoryOperation reposBrowseOp = new BrowseRepositoryOperation(rufType, info.IsFolder);
                string displayTxt = Message.Format("Browse from Repository...");
                string opClass = (parentMetaData.OpClass == OpClass.Regular) ? null : "Reserved";
                UIManager.Instance.ContextMenuManager.AddDynamicEntity(
                    MenuEntityType.MenuEntry,
                    displayTxt,
                    false,
                    "openFromRepository",
                    UIManager.Instance.ImageLibrary,
                    priority,
                    menuLocation,
                    reposBrowseOp,
                    parentMetaData.AllowNestedOperations,
                    parentMetaData.IsNestableOperation,
                    opClass,
                    enabled);

                // Repository files follow their browse entry one step later; with many local files
                // at 0.0001 each, the ranges can still interleave.
                priority += 1;
                totalPopulated++;
                totalPopulated += PopulateDynamicRUFList(rufType, info, enabled, parentMetaData, priority, true);
            }

            return totalPopulated;
        }

        private static int PopulateDynamicRUFList(string rufType, RUFMenuInfo info, bool enabled, GuiOperationMetaData parentMetaData, float priority, bool repository)
        {
            int totalPopulated = 0;
            List<string> menuLocation = info.MenuLocation;
            RecentlyUsedFilesOperation parentGuiOp = info.MenuParent;
            string filetype = null;
            ReadOnlyCollection<string> filetypes = info.FileTypes;
            if (filetypes == null)
            {
                filetype = info.FileType;
            }
            // Caps entries counted across the whole list, including repository ones, once
            // matching; non-matching items do not use up slots.
            int maxEntries = RecentlyUsedFilesManager.MaxEntries;
            IEnumerable<RecentFileInfo> rufInfoList = RecentlyUsedFilesManager.GetRecentList(repository);

            int curIndex = 0;
            foreach (RecentFileInfo curRUFItem in rufInfoList)
            {
                if (curIndex < maxEntries)
                {
                    string curFileType = curRUFItem.Type;

                    // Multi-type lists match any listed type; single-type lists match only their
                    // one type.
                    if (filetypes != null ? filetypes.Contains(curFileType) : curFileType == filetype)
                    {
                        RepositoryFileInfo reposFileInfo = curRUFItem.RepositoryFile;
                        bool inRepository = (reposFileInfo != null);
                        // Repository entries show the repository file path rather than the local
                        // path.
                        string curFilePath = inRepository ? reposFileInfo.FilePath : curRUFItem.Path;

                        string imgname = parentGuiOp.GetImageName(curFilePath, curFileType, inRepository);
                        ImageLibrary imgLib = null;
                        if (!string.IsNullOrEmpty(imgname))
                        {
                            // No library is passed when there is no image name, so the entry is
                            // shown without an icon.
                            imgLib = info.ImageLibrary;
                        }

                        // The index is incremented before use, so displayed numbering starts at 1.
                        RUFDynamicOperation rufOp = new RUFDynamicOperation(++curIndex, rufType, curFileType, curFilePath, reposFileInfo);

                        string displayText = parentGuiOp.GetDisplayText(curFilePath, curFileType, curIndex, inRepository);

                        if (displayText == null)
                        {
                            displayText = RecentlyUsedFilesManager.GetDisplayName(curFilePath, reposFileInfo);

                            if (parentGuiOp.DisplayIndex)
                            {
                                // Numbering is added only to default text; a custom GetDisplayText
                                // result is used as given.
                                displayText = curIndex + " " + displayText;
                            }
                        }

                        // mnemonic is applicable to the first 9 menu entries
                        if (curIndex < 10)
                        {
                            // Ampersand makes the first character the access key; "1 a.prj"
                            // becomes "&1 a.prj", pressed with 1.
                            displayText = '&' + displayText;
                        }

                        string opClass = (parentMetaData.OpClass == OpClass.Regular) ? null : "Reserved";
                        UIManager.Instance.ContextMenuManager.AddDynamicEntity(MenuEntityType.MenuEntry,
                                                                               displayText,
                                                                               false,
                                                                               imgname,
                                                                               imgLib,
                                                                               priority,
                                                                               menuLocation,
                                                                               rufOp,
                                                                               parentMetaData.AllowNestedOperations,
                                                                               parentMetaData.IsNestableOperation,
                                                                               opClass,
                                                                               enabled);

                        // We need to keep the priority fractional, however, we can't make it small enough to see
                        // any distinction after the hundreds.  So, we just go up 1/10,000 for each entry being added.
                        priority += 0.0001f;
                        totalPopulated++;
                    }
                }
            }

            return totalPopulated;
        }

        #endregion Private Implementation
    }

    internal class RUFDynamicOperation : GuiOperation
    {
        private int _recentIndex;
        private string _filePath;
        private string _fileType;
        private RepositoryFileInfo _repositoryFile;
        /// <summary>
        /// Default key is only replaced by the constructor; the private constructor leaves a key
        /// that no registration builds.
        /// </summary>
        private string _rufType = typeof(RecentlyUsedFilesOperation).Name;

        private RUFDynamicOperation()
        {
        }

        internal RUFDynamicOperation(int idx, string rufType, string fileType, string filePath, RepositoryFileInfo repositoryFile)
        {
            _recentIndex = idx;
            _rufType = rufType;
            _filePath = filePath;
            _fileType = fileType;
            _repositoryFile = repositoryFile;
        }

        /// <summary>
        /// Invokes the actual method, which will call RecentlyUsedFilesOperation.Invoke
        /// with the correct RUF file.
        /// </summary>
        /// <param name="context">The current context</param>
        public override void Invoke(GuiOperationContext context)
        {
            RUFMenuInfo info = RecentlyUsedFilesOperation.GetRUFMenuInfo(_rufType);
            if (info != null)
            {
                RecentlyUsedFilesOperation parentGuiOp = info.MenuParent;
                if (parentGuiOp != null)
                {
                    if (_repositoryFile != null)
                    {
                        // A failed connection ends the action silently without touching the recent
                        // list.
                        if (!RepositoryBrowseUtilities.OpenRepositoryConnection(_repositoryFile))
                        {
                            return;
                        }

                        // Failure here removes the entry and shows an error, so null only needs an
                        // early return.
                        DataReference reference = RecentlyUsedFilesOperation.GetValidatedRepository(context.CommandContext, _repositoryFile, _fileType);
                        if (reference == null)
                        {
                            return;
                        }

                        // Path is cleared so the parent sees only the repository reference.
                        parentGuiOp.FilePath = null;
                        parentGuiOp.RecentFileType = _fileType;
                        parentGuiOp.RepositoryFile = reference;
                    }
                    else if (_filePath != null)
                    {
                        // A missing file has already been reported and removed, so the action just
                        // stops.
                        if (!RecentlyUsedFilesOperation.ValidatePath(_filePath, _fileType))
                        {
                            return;
                        }

                        parentGuiOp.FilePath = _filePath;
                        parentGuiOp.RepositoryFile = null;
                    }

                    // Set for both branches; an entry with neither path nor repository file still
                    // invokes the parent with the old path.
                    parentGuiOp.RecentFileType = _fileType;
                    parentGuiOp.Invoke(context);
                }
            }
        }
    }
    /// <summary>
    /// Handles the browser operation while the recently used file menus are invoked.
    /// </summary>
    public class BrowseDynamicOperation : GuiOperation
    {
        private bool _isFolder;
        private string _rufType = typeof(RecentlyUsedFilesOperation).Name;

        /// <summary>
        /// Creates an instance of BrowseDynamicOperation
        /// </summary>
        /// <param name="rufType">specify which recently used file operation is used</param>
        /// <param name="isFolder">specifies whether it is dealing with folders</param>
        public BrowseDynamicOperation(string rufType, bool isFolder)
        {
            _rufType = rufType;
            _isFolder = isFolder;
        }

        private BrowseDynamicOperation()
        {
        }

        /// <summary>
        /// Invokes browse operation
        /// </summary>
        /// <param name="context">the current GuiOperation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            RUFMenuInfo info = RecentlyUsedFilesOperation.GetRUFMenuInfo(_rufType);
            if (info != null)
            {
                RecentlyUsedFilesOperation parentGuiOp = info.MenuParent;
                if (parentGuiOp != null)
                {
                    // In order for RecentlyUsedFilesOperation to know that it is being queried
                    // by a RUF DynamicGui, we need to set its FilePath and RecentFileType
                    // The FilePath is obtained by the RecentlyUsedFilesOperationOperations's 
                    // GetBrowseFilePath, which returns "UseBuiltInBrowse" by default.
                    string browsePath = parentGuiOp.GetBrowseFilePath(context);
                    // Reference comparison with the shared static string also works here since
                    // both sides come from the same field.
                    if (browsePath == RecentlyUsedFilesOperation.UseBuiltInBrowse)
                    {
                        string initialDir = parentGuiOp.GetInitialDirectory(context.CommandContext);
                        UI.Toolkit.DialogResult result;

                        if (!_isFolder)
                        {
                            int defaultIndex;
                            string fileFilter = parentGuiOp.GetFileFilter(context, out defaultIndex);
                            result = FileDialog.ShowOpenDialog(context.Workspace.FrameWindow.Window, initialDir, fileFilter, defaultIndex, out browsePath);
                        }
                        else
                        {
                            result = FolderBrowserDialog.ShowFolderBrowserDialog(context.Workspace.FrameWindow.Window, initialDir, out browsePath);
                        }

                        if (result == UI.Toolkit.DialogResult.OK)
                        {
                            // A browsed file has no known recent type; single-type lists fall back
                            // to their own type.
                            parentGuiOp.RecentFileType = null;
                        }
                        else
                        {
                            // Cancelling the dialog sets null so the parent is not invoked.
                            browsePath = null;
                        }
                    }

                    if (browsePath != null)
                    {
                        parentGuiOp.FilePath = browsePath;
                        parentGuiOp.RepositoryFile = null;

                        parentGuiOp.Invoke(context);
                    }
                }
            }
        }
    }

    /// <summary>
    ///  Handles the Repository browse operation while the recently used file menus are invoked.
    /// </summary>
    public class BrowseRepositoryOperation : GuiOperation
    {
        private bool _isFolder;
        private string _rufType = typeof(RecentlyUsedFilesOperation).Name;

        /// <summary>
        /// Creates an instance of BrowseRepositoryOperation.
        /// </summary>
        /// <param name="rufType">specify which recently used file operation is used</param>
        /// <param name="isFolder">specifies whether it is dealing with folders</param>
        public BrowseRepositoryOperation(string rufType, bool isFolder)
        {
            _rufType = rufType;
            _isFolder = isFolder;
        }

        private BrowseRepositoryOperation()
        {
        }

        /// <summary>
        /// Invokes browse repository operation
        /// </summary>
        /// <param name="context">the current GuiOperation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            RUFMenuInfo info = RecentlyUsedFilesOperation.GetRUFMenuInfo(_rufType);
            if (info != null)
            {
                RecentlyUsedFilesOperation parentGuiOp = info.MenuParent;
                if (parentGuiOp != null)
                {
                    DataReference dr = null;
                    string repositoryPath = parentGuiOp.GetRepositoryFilePath(context);
                    if (repositoryPath == RecentlyUsedFilesOperation.UseBuiltInRepository)
                    {
                        IRepositoryBrowser repositoryBrowser = RepositoryBrowseUtilities.GetRepositoryBrowser();
                        // Folder lists never reach the repository browser, so dr stays null and
                        // nothing happens.
                        if (repositoryBrowser != null && !_isFolder)
                        {
                            int defaultIndex;
                            string fileFilter = parentGuiOp.GetFileFilter(context, out defaultIndex);
                            dr = RepositoryBrowseUtilities.SelectRepositoryFile(context, repositoryBrowser, fileFilter, defaultIndex, null);
                        }
                    }
                    else
                    {
                        dr = RepositoryBrowseUtilities.GetRepositoryFileReference(context, repositoryPath);
                    }

                    if (dr != null)
                    {
                        // All three are reset so values from an earlier local selection do not
                        // leak into this one.
                        parentGuiOp.RecentFileType = null;
                        parentGuiOp.FilePath = null;
                        parentGuiOp.RepositoryFile = dr;

                        parentGuiOp.Invoke(context);
                    }
                }
            }
        }
    }

    internal class RUFMenuInfo
    {
        private RecentlyUsedFilesOperation _parentGuiOp;
        private List<string> _menuLocation;
        /// <summary>
        /// Default priorities used if a field is never set; AddRUFList overwrites every one.
        /// </summary>
        private float _menuPriority = 1001f;
        private ImageLibrary _imageLibrary;
        private string _fileType = FileTypesContainer.Project_FileType_Name;
        private ReadOnlyCollection<string> _fileTypes;
        private string _fileFilter = "All Files(*)|*";
        private bool _hasBrowse = true;
        private bool _hasRepository = false;
        private bool _isFolder = false;
        private string _contextMenu = "Standard";

        internal RUFMenuInfo()
        {
        }

        internal RecentlyUsedFilesOperation MenuParent
        {
            get
            {
                return _parentGuiOp;
            }

            set
            {
                _parentGuiOp = value;
            }
        }

        internal List<string> MenuLocation
        {
            get
            {
                return _menuLocation;
            }

            set
            {
                _menuLocation = value;
            }
        }

        internal float MenuPriority
        {
            get
            {
                return _menuPriority;
            }

            set
            {
                _menuPriority = value;
            }
        }

        internal ImageLibrary ImageLibrary
        {
            get
            {
                return _imageLibrary;
            }

            set
            {
                _imageLibrary = value;
            }
        }

        internal string FileType
        {
            get
            {
                return _fileType;
            }

            set
            {
                _fileType = value;
            }
        }

        internal ReadOnlyCollection<string> FileTypes
        {
            get
            {
                return _fileTypes;
            }

            set
            {
                _fileTypes = value;
            }
        }

        internal bool HasBrowse
        {
            get
            {
                return _hasBrowse;
            }

            set
            {
                _hasBrowse = value;
            }
        }

        internal bool HasRepository
        {
            get
            {
                return _hasRepository;
            }

            set
            {
                _hasRepository = value;
            }
        }

        internal bool IsFolder
        {
            get
            {
                return _isFolder;
            }

            set
            {
                _isFolder = value;
            }
        }

        internal string FileFilter
        {
            get
            {
                return _fileFilter;
            }

            set
            {
                _fileFilter = value;
            }
        }

        internal string ContextMenu
        {
            get
            {
                return _contextMenu;
            }

            set
            {
                _contextMenu = value;
            }
        }
    }
}
