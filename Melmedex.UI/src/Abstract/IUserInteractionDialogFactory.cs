using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Abstract
{
    /// <summary>
    /// Provides methods that can be called on from the production layer when asking the system
    /// for help in conducting creating prompts directed at the user of the application, or
    /// in creating logging activities to the produce messages for the user.
    /// </summary>
    public interface IUserInteractionDialogFactory:IMessageDialogFactory
    {
        /// <summary>
        /// The interactor whose context this factory's dialogs use.
        /// </summary>
        IUserInteractor UserInteractor { get; }

        /// <summary>
        /// overwritePrompt controls whether the user is asked before an existing file is replaced.
        /// </summary>
        DialogResult ShowSaveDialog(string initialDirectory, string filter, int filterIndex, out string selectedFile,
                                    string title, string initialFileName, bool overwritePrompt);

        /// <summary>
        /// selectedFilterIndex returns the filter the user chose, which may differ from
        /// filterIndex.
        /// </summary>
        DialogResult ShowOpenDialog(string initialDirectory, string filter, int filterIndex, out string selectedFile,
                                    out int selectedFilterIndex, string title = null, string initialFileName = null);

        /// <summary>
        /// Returns null on cancel, and the entered text otherwise.
        /// </summary>
        string ShowTextEntryDialog(string title, string prompt, string initialText);
    }
}
