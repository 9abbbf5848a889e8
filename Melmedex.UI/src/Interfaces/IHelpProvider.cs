#region Using Directives
#endregion

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// This interface is used to implement different help provider.
    /// </summary>
    public interface IHelpProvider
    {
        /// <summary>
        /// query tooltio from a help provider with help id
        /// </summary>
        /// <param name="helpId">help id</param>
        /// <returns>tooltip</returns>
        string GetTooltip(string helpId);

        /// <summary>
        /// query sidebar help from a help provider with help id
        /// </summary>
        /// <param name="helpId">help id</param>
        /// <returns>sidebar help</returns>
        string GetSidebarHelp(string helpId);

        /// <summary>
        /// show help documents
        /// </summary>
        /// <param name="helpId">help document id</param>
        void ShowHelp(string helpId);

        /// <summary>
        /// show sidebar help
        /// </summary>
        /// <param name="context">execution context</param>
        /// <param name="content">sidebar help content or help id</param>
        /// <param name="isContentHelpId">is content help id</param>
        void ShowSidebarHelp(Melmedex.Core.IExecutionContext context, string content, bool isContentHelpId);

        /// <summary>
        /// Opens Context sensitive help
        /// </summary>
        /// <param name="verbose">Determine if help needs to open</param>
        /// <returns>boolean indicating whether user canceled the operation or not.</returns>
        bool OpenContextSensitiveHelp(bool verbose);

        /// <summary>
        /// Closes Context sensitive help
        /// </summary>
        /// <returns>Whether the operation succeeded or not</returns>
        bool CloseContextSensitiveHelp();

        /// <summary>
        /// Get to-do listing from context sensitive help file.
        /// This listing will be displayed in the Help Panel.
        /// </summary>
        string GetContextSensitiveHelp(string context);
    }
}
