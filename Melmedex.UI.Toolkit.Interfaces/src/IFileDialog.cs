/*
 * Open-or-save file chooser, switched by ForSave. It supports single or multiple selection, a
 * starting directory and file name, a filter string with its index, a title and an overwrite
 * prompt flag.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IFileDialog
    {
        bool ForSave
        {
            get;
            set;
        }

        string SelectedFile
        {
            get;
            set;
        }

        string[] SelectedFiles
        {
            get;
        }

        string InitialDirectory
        {
            get;
            set;
        }

        string Filter
        {
            get;
            set;
        }

        int FilterIndex
        {
            get;
            set;
        }

        string Title
        {
            get;
            set;
        }

        string InitialFileName
        {
            get;
            set;
        }

        bool OverwritePrompt
        {
            get;
            set;
        }

        bool MultiSelect
        {
            get;
            set;
        }

        /// <summary>
        /// The two display methods take different parents: Show takes an IWindow and ShowDlg takes
        /// an IDialog. Both return a DialogResult.
        /// </summary>
        DialogResult Show(IWindow parent);

        DialogResult ShowDlg(IDialog parent);
    }
}
