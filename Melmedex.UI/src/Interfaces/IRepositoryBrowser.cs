#region Using Directives

using Melmedex.UI.Toolkit;
using Melmedex.Utilities.Sdk;

#endregion

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Interface that optionally should be implemented by specialization layer objects that are to be
    /// used to provide a repository browser for integration within a UI set of file dialogs.
    /// This interface is used to provide methods that should be called for the following
    /// activities:
    /// 1. connection to a repository
    /// 2. selection of an item within a repository
    /// </summary>
    [Published(Level = SupportLevel.Extension)]
    public interface IRepositoryBrowser
    {
        /// <summary>
        /// Launches the user interface that the specialization layer object has created to allow selection of
        /// an item within a repository.
        /// </summary>
        /// <param name="parent">The parent dialog</param>
        /// <param name="filters">The filters string</param>
        /// <param name="defaultFilterIndex">The default filter index</param>
        /// <param name="repositoryInfo">Information about the repository, varies from implementation to implementation</param>
        /// <param name="selectedFileInfo">Information about the file that has been selected, OUT parameter</param>
        [Published(Level = SupportLevel.Extension)]
        DialogResult LaunchRepositoryBrowser(Dialog parent, string filters, int defaultFilterIndex, string repositoryInfo,
            out string selectedFileInfo);

        /// <summary>
        /// Open the connection to a repository.
        /// </summary>
        /// <param name="parent">The parent dialog</param>
        /// <param name="repositoryInfo">Information about the repository, varies from implementation to implementation</param>
        /// <param name="errorMessage">If there is an error message to be returned, this will be not null</param>
        /// <returns>True if the respository was connected, otherwise false</returns>
        [Published(Level = SupportLevel.Extension)]
        bool OpenRepositoryConnection(Dialog parent, string repositoryInfo, out string errorMessage);
    }
}
