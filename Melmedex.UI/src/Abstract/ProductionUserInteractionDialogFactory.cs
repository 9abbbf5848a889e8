/*
 * Adds file open/save and text entry dialogs to the message dialog factory, all bound to one
 * interactor's GuiOperationContext. The constructor gives that context to the base class, which
 * exposes it as Context. It also keeps the interactor so extension methods can reach its
 * CommandContext. The extension class supplies shorter ShowSaveDialog overloads that fill in the
 * remaining arguments.
 */
#region Using Directives

using Melmedex.UI.Dialogs;
using Melmedex.Utilities;
using Melmedex.Core.Commands;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Standard;
using Melmedex.Core.Locale;

#endregion

namespace Melmedex.UI.Abstract
{
    public class ProductionUserInteractionDialogFactory : ProductionMessageDialogFactory, IUserInteractionDialogFactory
    {
        /// <summary>
        /// interactor must be non-null, and both file dialogs read
        /// Context.Workspace.FrameWindow.Window, so its context needs a workspace with a frame
        /// window.
        /// </summary>
        public ProductionUserInteractionDialogFactory(IUserInteractor interactor) : base(interactor.ProductionGuiOperationContext)
        {
            UserInteractor = interactor;
        }

        public DialogResult ShowOpenDialog(string initialDirectory, string filter, int filterIndex,
                                                               out string selectedFile, out int selectedFilterIndex, string title, string initialFileName)
        {
            return Melmedex.UI.Toolkit.FileDialog.ShowOpenDialog(Context.Workspace.FrameWindow.Window, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, title, initialFileName);
        }

        public DialogResult ShowSaveDialog(string initialDirectory, string filter, int filterIndex, out string selectedFile, string title, string initialFileName, bool overwritePrompt)
        {
            Melmedex.UI.Toolkit.Window win = Context.Workspace.FrameWindow.Window;
            // On Unix a maximized frame window is set to Normal before the save dialog opens, and
            // it stays Normal after the dialog closes.
            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix && win.WindowState == Melmedex.UI.Toolkit.WindowState.Maximized)
            {
                win.WindowState = Melmedex.UI.Toolkit.WindowState.Normal;
            }
            return Melmedex.UI.Toolkit.FileDialog.ShowSaveDialog(Context.Workspace.FrameWindow.Window, initialDirectory, filter, filterIndex, out selectedFile, title, initialFileName, overwritePrompt);
        }

        public string ShowTextEntryDialog(string title, string prompt, string initialText)
        {
            string newText;
            // When Show returns false the result is null rather than the out value, so null means
            // the entry was not accepted.
            if (!TextEntryDialog.Show(title, prompt, initialText, out newText))
            {
                return null;
            }

            return newText;
        }

        public IUserInteractor UserInteractor { get; private set; }
    }

    public static class UserInteractionDialogFactoryExtension
    {
        /// <summary>
        /// Opens in the project file folder from the command options, uses OpenProjectOperation's
        /// selection filter at index 0, passes no title or initial name, and turns off the
        /// overwrite prompt.
        /// </summary>
        public static DialogResult ShowSaveDialog(this IUserInteractionDialogFactory factory, out string filePath)
        {
            return factory.ShowSaveDialog(OptionsHelper.GetProjectFileUIFolder(factory.UserInteractor.CommandContext),
                                          OpenProjectOperation.c_SelectionFilter, 0, out filePath, null, null, false);
        }

        /// <summary>
        /// Same as the full overload, with overwritePrompt fixed to false.
        /// </summary>
        public static DialogResult ShowSaveDialog(this IUserInteractionDialogFactory factory, string initialDirectory, string filter, int filterIndex, out string selectedFile, string title, string initialFileName)
        {
            return factory.ShowSaveDialog(initialDirectory, filter, filterIndex, out selectedFile, title, initialFileName, false);
        }
    }
}
