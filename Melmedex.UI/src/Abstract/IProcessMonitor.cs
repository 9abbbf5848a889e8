namespace Melmedex.UI.Abstract
{
    /// <summary>
    /// Provides methods that allows the client to query the operating system (Windows)
    /// for current information about the condition of various processes that are running
    /// on the computer.
    /// </summary>
    public interface IProcessMonitor
    {
        /// <summary>
        /// A query that asks for the number of things that you are running? is unresponsive (has hung up)?
        /// and that are visible to the user.  These are not system processes that are running in the background,
        /// and are not things that have crashed and would have gone away by themselves.
        /// </summary>
        int NumRespondingProcessesWithVisibleWindows { get; }
    }
}
