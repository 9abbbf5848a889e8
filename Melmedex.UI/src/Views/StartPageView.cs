using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Workspaces;
using Melmedex.UI.Standard;
using Melmedex.Core.FileManagement;
using Melmedex.Core.DataModel;
using Melmedex.Utilities.Sdk;
using Melmedex.Utilities;

using Message = Melmedex.Core.Locale.Message;
using Melmedex.Core.Events;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// A model for the controller, which provides all HTML operation related to the start page.
    /// </summary>
    public class StartPageModel : HtmlViewModel, IEventObserver
    {
        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public StartPageModel()
        {
        }
        #endregion

        #region DataContent
        /// <summary>
        /// Data Object Name in the StartScreen.htm file
        /// </summary>
        public override string DataObjectName
        {
            get
            {
                return "Controller";
            }
        }

        /// <summary>
        /// Default content url
        /// </summary>
        public override string Uri
        {
            get
            {
                // The page always loads from the framework resource folder. The setter passes
                // values to the base, but this getter ignores them.
                return Path.Combine(HtmlView.FrameworkHtmlResourceLocation, "StartScreen/StartScreen.htm");
            }
            // do not allow setting urls. The StartPageModel will always use the default start page location
            set
            {
                base.Uri = value;
            }
        }

        /// <summary>
        /// the recent project file
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<TypeNamePair> _recentFiles;

        /// <summary>
        /// Provide the special content of the start page
        /// </summary>
        public override object GetPageContents()
        {
            // The list is stored here because OnActionTriggered resolves the page's Index against
            // this snapshot.
            _recentFiles = RecentlyUsedFilesManager.GetFileList();
            // Files that no longer exist are filtered out of the display. Index is still the
            // position in the full list, so the indices can have gaps, and it matches _recentFiles
            // only until the next GetPageContents call.
            return _recentFiles.GroupBy(typeNamePair => typeNamePair.Type)
                .Select(group => new
                                    {
                                        FileType = group.Key,
                                        RecentUsedFiles = group.Where(recentFile => File.Exists(recentFile.Name))
                                        .Select(recentFile => new
                                                                 {
                                                                     Index = _recentFiles.IndexOf(recentFile),
                                                                     FileName = Path.GetFileNameWithoutExtension(recentFile.Name),
                                                                     FilePath = Path.GetDirectoryName(recentFile.Name)
                                                                 })
                                    });
        }
        #endregion

        #region overridden method

        /// <summary>
        /// Method called when an action is triggered out of the committed scope of the HtmlView
        /// </summary>
        /// <param name="name">the action name</param>
        /// <param name="command">the command map</param>
        protected internal override void OnActionTriggered(string name, Dictionary<string, Object> command)
        {
            // "Command" must be present. A missing key throws KeyNotFoundException, and a value
            // that is not a string throws InvalidCastException.
            String commandString = (String)command["Command"]; // required and cast to string for case statement
            switch (commandString)
            {
                case "OpenRecentFile":
                    {
                        // A request without an Index is ignored. An Index outside the snapshot
                        // throws.
                        if (!command.ContainsKey("Index"))
                        {
                            return;
                        }
                        // The Project tab is activated before the operation runs, so the loaded
                        // content is visible.
                        SwitchToProjectTab();
                        var fileToLoad = _recentFiles[(int)command["Index"]];
                        GuiOperationArgs args = new GuiOperationArgs();
                        args["File"] = fileToLoad.Name;
                        // The recent-file type chooses the operation. Unknown types do nothing.
                        if (fileToLoad.Type == FileTypesContainer.Project_FileType_Name)
                        {
                            UIManager.Instance.InvokeOperation(typeof(Melmedex.UI.Standard.RecentProject1Operation), args);
                        }
                        else if (fileToLoad.Type == FileTypesContainer.Journal_FileType_Name)
                        {
                            UIManager.Instance.InvokeOperation(typeof(Melmedex.UI.Standard.RecentScriptFilesGui1), args);
                        }

                        else if (fileToLoad.Type == "CADImport")
                        {
                            // CAD import is looked up by name and may not be registered. When it
                            // is missing, the request is silently skipped.
                            GuiOperationMetaData metaData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForName("ImportCADFile");
                            if (metaData != null)
                            {
                                GuiOperationArgs importCadFileArgs = new GuiOperationArgs();
                                importCadFileArgs["File"] = fileToLoad.Name;
                                UIManager.Instance.InvokeOperation(metaData, importCadFileArgs);
                            }

                        }
                        break;
                    }

                case "BrowseProjects":
                    {
                        UIManager.Instance.InvokeOperation(typeof(OpenProjectOperation));
                        break;
                    }

                case "NewProject":
                    {
                        UIManager.Instance.InvokeOperation(typeof(NewProjectOperation));
                        break;
                    }

                case "BrowseScripts":
                    {
                        SwitchToProjectTab();
                        UIManager.Instance.InvokeOperation(typeof(RunScriptFileGui));
                        break;
                    }

                case "ScriptConsole":
                    {
                        UIManager.Instance.InvokeOperation(typeof(OpenCommandWindow));
                        break;
                    }

                case "BrowseGeometries":
                    {
                        // open a file dialog to get the geometry file, and then import it into the application
                        var metaData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForName("ImportCADFile");
                        if (metaData != null)
                        {
                            GuiOperationArgs args = new GuiOperationArgs();
                            UIManager.Instance.InvokeOperation(metaData, args);
                            // The tab switches only after the import operation was invoked, and
                            // only when that operation exists.
                            SwitchToProjectTab();
                        }

                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Switch to the Project tab of the tab context view.
        /// </summary>
        private void SwitchToProjectTab()
        {
            // A missing TabContext view, or one of another type, makes the switch a no-op.
            var tabContext = UIManager.Instance.GetActiveWorkspace().GetView("TabContext") as TabContextView;
            if (tabContext != null)
            {
                tabContext.ActivateTab("Project");
            }
        }

        #endregion

        #region IEventObserver Members

        /// <summary>
        /// Required by the IEventObserver interface, but not used here.
        /// </summary>
        public void Receive(IEvent eventInformation)
        {
        }

        #endregion
    }

    /// <summary>
    /// The start page view.
    /// </summary>
    [RegisterView(ViewName, ViewCategory.Other)]
    public class StartPageView : HtmlView
    {
        /// <summary>
        /// The unique name of this view
        /// </summary>
        public const string ViewName = "Start";

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="name">name of the StartPageView</param>
        public StartPageView(string name) : base(name)
        {
            Model = new StartPageModel();
        }

        /// <summary>
        /// text showned in the view menu
        /// </summary>
        public override string ViewMenuText
        {
            get
            {
                return Message.Format("Start Page");
            }
        }

        /// <summary>
        /// text shown in the HtmlView as its caption
        /// </summary>
        public override string TabText
        {
            get
            {
                return Message.Format("Start Page");
            }
            set
            {
                base.TabText = value;
            }
        }

        /// <summary>
        /// remove the current model from the hook (also unhook its clients)
        /// Only 1 model is in use, so no need to issue an update
        /// </summary>
        /// <param name="model">model to be unhooked</param>
        public override void UnhookViewModel(ViewModel model)
        {
            // The start page's single model is never unhooked, so the page keeps its content.
            if (_models.Count == 1)
            {
                return;
            }

            base.UnhookViewModel(model);
        }
    }
}
