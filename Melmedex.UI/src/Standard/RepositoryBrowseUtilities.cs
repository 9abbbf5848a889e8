/*
 * Looks up the repository browser registered under the repository registration name, caches it in
 * static fields and uses it to let the user pick a repository file or open a repository
 * connection. The public SelectRepositoryFile overloads all funnel into the internal one. That
 * method launches the browser and, on OK, turns the returned selection string into a DataReference
 * through RepositoryHelper.GetBrowserSelection and
 * RecentlyUsedFilesOperation.GetValidatedRepository. Null comes back when no browser is
 * registered, the dialog is not confirmed, or the browser returns no selection.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Interfaces;
using System.IO;
using Melmedex.Core.FileManagement;
using Melmedex.Core.DataModel;
using Melmedex.UI.Dialogs;
using Melmedex.Core.Messaging;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.Commands;
using Melmedex.Utilities;

namespace Melmedex.UI.Standard
{
    static public class RepositoryBrowseUtilities
    {
        /// <summary>
        /// This field and the name below form a one-entry cache, filled by
        /// GetRepositoryBrowser(string) and shared by every caller.
        /// </summary>
        static IRepositoryBrowser _repositoryBrowser;
        static string _cachedRepositoryBrowserName;

        static RepositoryBrowseUtilities()
        {
        }

        /// <summary>
        /// Returns true if  repository browsing is currently supported
        /// </summary>
        public static bool IsRepositoryBrowseActive()
        {
            // Goes through the cache, so the first call may create the browser instance.
            return GetRepositoryBrowser() != null;
        }

        /// <summary>
        /// Launches the repository browser, allowing a file to be selected.
        /// </summary>
        public static DataReference SelectRepositoryFile(string fileType, string filters)
        {
            return SelectRepositoryFile(fileType, filters, 0);
        }

        /// <summary>
        /// Launches the repository browser, allowing a file to be selected.
        /// </summary>
        public static DataReference SelectRepositoryFile(string fileType, string filters, int defaultFilterIndex)
        {
            var browser = GetRepositoryBrowser();
            if (browser == null)
            {
                return null;
            }

            // The most recent repository file of this type supplies the starting location; with
            // none, null is passed as the starting location.
            var repo = RecentlyUsedFilesManager.GetRecentRepositoryFile(0, fileType);
            String initialBrowserLocation = (repo != null ? RecentlyUsedFilesOperation.CreateInitialRepositoryInfo(repo.RepositoryFile) : null);

            return SelectRepositoryFile(browser, filters, defaultFilterIndex, initialBrowserLocation);
        }

        /// <summary>
        /// Launches the repository browser, allowing a file to be selected.
        /// </summary>
        /// <remarks>No specific file filters  are used, even if the repository  supports them.</remarks>
        public static DataReference SelectRepositoryFile()
        {
            // Goes through the string overload, which passes an empty file type and filter index
            // 0.
            return SelectRepositoryFile("All Files(*)|*");         	
        }

        /// <summary>
        /// Launches the repository browser, allowing a file to be selected.
        /// </summary>
        /// <param name="filters">The file filters to apply as selection list options</param>
        public static DataReference SelectRepositoryFile(string filters)
        {
            return SelectRepositoryFile("", filters, 0);         	
        }

        #region Internal Methods

        internal static DataReference SelectRepositoryFile(GuiOperationContext context,
                                                           IRepositoryBrowser reposBrowser,
                                                           string filters,
                                                           int defaultFilterIndex,
                                                           string initialRepositoryInfo)
        {
            Melmedex.UI.Toolkit.DialogResult result;
            string selectedReposInfo;
            result = reposBrowser.LaunchRepositoryBrowser(null, filters, defaultFilterIndex, initialRepositoryInfo, out selectedReposInfo);

            // Only OK produces a reference; a null selection string still yields null through
            // GetRepositoryFileReference.
            if (result == DialogResult.OK)
            {
                return GetRepositoryFileReference(context, selectedReposInfo);
            }

            return null;
        }

        internal static DataReference SelectRepositoryFile(IRepositoryBrowser reposBrowser, string filters, int defaultFilterIndex, string initialRepositoryInfo)
        {
            // Passes a null context, so GetRepositoryFileReference falls back to
            // UIManager.SafeCommandContext.
            return SelectRepositoryFile(null, reposBrowser, filters, defaultFilterIndex, initialRepositoryInfo);
        }

        internal static DataReference GetRepositoryFileReference(GuiOperationContext context, string selectedReposInfo)
        {
            if (selectedReposInfo == null)
            {
                return null;
            }

            // Decodes the browser's selection string into a repository file description before it
            // is validated.
            var selectedRepo = RepositoryHelper.GetBrowserSelection(selectedReposInfo);

            return RecentlyUsedFilesOperation.GetValidatedRepository((context != null ? context.CommandContext : UIManager.SafeCommandContext), selectedRepo, null);
        }

        /// <summary>
        /// Open the connection to the repository (if possible),	allowing the user to login, etc.
        /// </summary>
        /// <param name="reposInfo">Specifies the database/storage to connect to</param>
        internal static bool OpenRepositoryConnection(RepositoryFileInfo reposInfo)
        {
            // Returns true only when a browser exists and reports success; otherwise false, after
            // an error dialog if the browser supplied a non-empty message.
            var reposBrowser = GetRepositoryBrowser();
            if (reposBrowser != null)
            {
                // A null reposInfo passes a null location to the browser.
                var locationPart = reposInfo!=null ? RepositoryHelper.CreateInitialBrowserLocation(reposInfo) : null;
                string errorMessage;
                Dialog parent = null;
                if (reposBrowser.OpenRepositoryConnection(parent, locationPart, out errorMessage))
                {
                    return true;
                }
                else if (!String.IsNullOrEmpty(errorMessage))
                {
                    var dlgResult = new MessageDialog(MessageType.Error, null, errorMessage).ShowDialog();
                }
            }
            return false;
        }

        #endregion

        #region Non-Public Methods

        // ******************************************

        internal static IRepositoryBrowser GetRepositoryBrowser()
        {
            return GetRepositoryBrowser(RepositoryFileSourceEntity.RepositoryRegistrationName);
        }


        internal static IRepositoryBrowser GetRepositoryBrowser(string repBrowserName)
        {
            // The factory is consulted only when the name differs from the previous call. Example:
            // the first call with name N stores N and creates an instance if N is registered; a
            // second call with N returns that same instance without touching the factory. If N is
            // not registered, the field keeps its earlier value, null before any browser was
            // created.
            if (_cachedRepositoryBrowserName != repBrowserName)
            {
                _cachedRepositoryBrowserName = repBrowserName;
                if (Melmedex.Utilities.Factory<IRepositoryBrowser>.HasRegisteredType(repBrowserName))
                {
                    _repositoryBrowser = Factory<IRepositoryBrowser>.CreateInstance(repBrowserName);
                }
            }
            return _repositoryBrowser;
        }

        // ******************************************

        private class TestingRepositoryBrowser : IRepositoryBrowser
        {
            /// <summary>
            /// Implements the browser with the local open-file dialog. The chosen path is made
            /// absolute, wrapped in a RepositoryFileInfo with fixed server and storage values and
            /// encoded with CreateInitialBrowserLocation, the same form GetBrowserSelection reads
            /// back.
            /// </summary>
            public DialogResult LaunchRepositoryBrowser(Dialog parent, string filters, int defaultFilterIndex, string repositoryInfo, out string selectedFileInfo)
            {
                selectedFileInfo = null;

                string initialLocation = null;
                // An incoming location string is decoded so the dialog starts at its FilePath; an
                // empty or undecodable one starts with a null location.
                if (!String.IsNullOrEmpty(repositoryInfo))
                {
                    var reposInfo = RepositoryHelper.GetBrowserSelection(repositoryInfo);
                    if (reposInfo != null)
                    {
                        initialLocation = reposInfo.FilePath;
                    }
                }

                string filename;
                var result = FileDialog.ShowOpenDialog(null, initialLocation, filters, defaultFilterIndex, out filename);
                if (result == DialogResult.OK)
                {
                    string server = "http://repotest.example:8080";
                    string storage = "Default";

                    filename = System.IO.Path.GetFullPath(filename);
                    selectedFileInfo = RepositoryHelper.CreateInitialBrowserLocation(new RepositoryFileInfo(server, storage, filename));
                }

                return result;
            }

            /// <summary>
            /// Always reports a successful connection with no error message.
            /// </summary>
            public bool OpenRepositoryConnection(Dialog parent, string repositoryInfo, out string errorMessage)
            {
                errorMessage = null;
                return true;
            }
        }

        // ******************************************


        #endregion
    }
}
