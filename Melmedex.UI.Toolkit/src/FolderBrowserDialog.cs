using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [PublishedAttribute]
    public sealed class FolderBrowserDialog
    {
        #region Public Functions
        /// <summary>
        ///   Show a folder browser dialog and let the user choose a folder.
        /// </summary>
        /// <param name="parent">
        ///   The parent window of this dialog.
        /// </param>
        /// <param name="initialFolder">
        ///   The folder that should initially be selected when the dialog appears.  Can be null.
        /// </param>
        /// <param name="selectedPath">
        ///   The path of the selected folder if the user chooses one, or an empty string if the user
        ///   cancels out of the dialog.
        /// </param>
        /// <returns>Ok if the user chooses a new folder, Cancel otherwise.</returns>
        [PublishedAttribute]
        public static DialogResult ShowFolderBrowserDialog(Window parent, string initialFolder, out string selectedPath)
        {
            // The out value starts empty so a cancelled or failed dialog still hands back a
            // defined string.
            selectedPath = string.Empty;

            IFolderBrowserDialog folderBrowser = UIFactory.newFolderBrowserDialog();
            // A null or empty initial folder is skipped and the native dialog keeps its default
            // selection.
            if (initialFolder != null && initialFolder != string.Empty)
            {
                folderBrowser.SelectedPath = initialFolder;
            }

            // The dialog is parented through AdjustedParent rather than to the given window
            // directly.
            DialogResult result = folderBrowser.Show(WindowManager.WindowManager.AdjustedParent(parent));
            if (result == DialogResult.OK)
            {
                // The path is read only on OK. Any other result leaves selectedPath as the empty
                // string.
                selectedPath = folderBrowser.SelectedPath;
            }

            // The native dialog is released before returning, so it is used for exactly one Show
            // call.
            folderBrowser.Dispose();

            return result;
        }

        /// <summary>
        /// This overload passes a null initial folder, which leaves the native default selection in
        /// place.
        /// </summary>
        public static DialogResult ShowFolderBrowserDialog(Window parent, out string selectedPath)
        {
            return ShowFolderBrowserDialog(parent, null, out selectedPath);
        }
        #endregion Public Functions
    } // class FolderBrowserDialog
} // namespace Melmedex.UI.Toolkit
