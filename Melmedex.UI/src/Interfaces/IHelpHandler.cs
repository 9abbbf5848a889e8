namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// This interface is used to handle a request for help.
    /// </summary>
    public interface IHelpHandler
    {
        /// <summary>
        /// Called when help has been requested.
        /// </summary>
        /// <param name="context">execution context</param>
        /// <returns>whether the request has been handled</returns>
        bool HelpRequested(Melmedex.Core.IExecutionContext context);
    }
}
