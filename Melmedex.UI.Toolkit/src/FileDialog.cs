/*
 * Shows open and save file dialogs through a toolkit-created IFileDialog and returns the chosen
 * path or paths with separators converted by FileSystem.ConvertPathSeparator. Every ShowSaveDialog
 * and ShowOpenDialog overload forwards to one of two ShowFileDialog methods, one for a Window
 * parent and one for a Dialog parent, filling absent arguments with null, 0 or true; the
 * multi-file methods follow the same path with MultiSelect turned on. SetUpFileDialog supplies the
 * defaults: the Personal folder for an empty directory, and an all-files filter whose form depends
 * on whether the runtime is Mono, as decided once in the static constructor. For saves, the code
 * asks before replacing an existing file and turns a No answer into Cancel.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
  [PublishedAttribute]
  public sealed class FileDialog
  {
    /// <summary>
    /// Default filter used when the caller passes a null or empty filter; it is set only by the
    /// static constructor and never changed afterwards.
    /// </summary>
    static string _defaultFilter;
    /// <summary>
    /// Caption for the replace-file warning; unlike the message text, it is not passed through
    /// Application.TranslatedString.
    /// </summary>
    static string _warningDialogTitle;

    /// <summary>
    /// Runs once, before the class is first used, so the runtime check happens only once per
    /// process and applies to every later dialog.
    /// </summary>
    static FileDialog()
    {
      _defaultFilter = "All Files (*.*)|*.*";
      _warningDialogTitle = "Melmedex Workbench";
      // On Mono the default switches to the bare '*' pattern; SetUpFileDialog rewrites
      // caller-supplied all-files entries into the same form, so default and caller filters agree
      // on each runtime.
      if (ApplicationConfiguration.DefaultConfiguration.IsRuntimeMono)
      {
        _defaultFilter = "All Files (*)|*";
      }
    }

    public static DialogResult ShowSaveDialog(Window parent, out string selectedFile)
    {
      // Receives the filter index that this overload does not return; an out argument must be
      // supplied even when its value is discarded. Overloads that take no filter pass null and
      // index 0, which SetUpFileDialog turns into the default filter.
      int selectedFilterIndex = 0;
      // When no overwritePrompt argument is given, saves ask before replacing an existing file.
      return ShowFileDialog(parent, true, null, null, 0, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowSaveDialog(Window parent, out string selectedFile, bool overwritePrompt)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, null, null, 0, out selectedFile, out selectedFilterIndex, null, null, overwritePrompt);
    }
    public static DialogResult ShowSaveDialog(Window parent, out string selectedFile, string title)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, null, null, 0, out selectedFile, out selectedFilterIndex, title, null, true);
    }
    public static DialogResult ShowSaveDialog(Window parent, string initialDirectory, out string selectedFile, string title, string initialFileName)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, title, initialFileName, true);
    }
    public static DialogResult ShowSaveDialog(Window parent, string initialDirectory, out string selectedFile, string title, string initialFileName, bool overwritePrompt)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, title, initialFileName, overwritePrompt);
    }
    public static DialogResult ShowSaveDialog(Window parent, string initialDirectory, out string selectedFile)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowSaveDialog(Window parent, string initialDirectory, string filter, int filterIndex, out string selectedFile)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowSaveDialog(Window parent, string initialDirectory, string filter, int filterIndex, out string selectedFile, string title, string initialFileName)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, title, initialFileName, true);
    }
    public static DialogResult ShowSaveDialog(Window parent, string initialDirectory, string filter, int filterIndex, out string selectedFile, string title, string initialFileName, bool overwritePrompt)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, title, initialFileName, overwritePrompt);
    }
    /// <summary>
    /// Among the Window-parent save overloads, only this one hands back the filter index the user
    /// ended on.
    /// </summary>
    public static DialogResult ShowSaveDialog(Window parent, string initialDirectory, string filter, int filterIndex, out string selectedFile, string title, string initialFileName, bool overwritePrompt, out int selectedFilterIndex)
    {
      return ShowFileDialog(parent, true, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, title, initialFileName, overwritePrompt);
    }

    public static DialogResult ShowOpenDialog(Window parent, out string selectedFile)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, null, null, 0, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowOpenDialog(Window parent, out string selectedFile, string title)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, null, null, 0, out selectedFile, out selectedFilterIndex, title, null, true);
    }
    public static DialogResult ShowOpenDialog(Window parent, string initialDirectory, out string selectedFile, string title, string initialFileName)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, title, initialFileName, true);
    }
    public static DialogResult ShowOpenDialog(Window parent, string initialDirectory, out string selectedFile)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowOpenDialog(Window parent, string initialDirectory, string filter, int filterIndex, out string selectedFile)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowOpenDialog(Window parent, string initialDirectory, string filter, int filterIndex, out string selectedFile, out int selectedFilterIndex)
    {
      return ShowFileDialog(parent, false, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowOpenDialog(Window parent, string initialDirectory, string filter, int filterIndex, out string selectedFile, out int selectedFilterIndex
      , string title, string initialFileName)
    {
      return ShowFileDialog(parent, false, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, title, initialFileName, true);
    }

    [PublishedAttribute]
    public static DialogResult ShowFileDialog(Window parent, bool forSave, string initialDirectory, string filter, int filterIndex, out string selectedFile, out int selectedFilterIndex
      , string title, string initialFileName, bool overwritePrompt)
    {
      // Outputs are preset, so on any result other than Ok the caller gets an empty path and its
      // own filterIndex back unchanged.
      selectedFile = String.Empty;
      selectedFilterIndex = filterIndex;
      // Now set-up File Dialog
      IFileDialog ioFD = SetUpFileDialog(forSave, initialDirectory, filter, filterIndex, title, initialFileName, false);
      //... and show
      DialogResult result = ioFD.Show(WindowManager.WindowManager.AdjustedParent(parent));
      // SetUpFileDialog is always called with overwritePrompt false, so the dialog itself does not
      // ask about existing files; the question is asked here after it closes, based on the
      // caller's flag.
      if (result == DialogResult.Ok)
      {
        // The path is converted before File.Exists, so the existence check and the returned value
        // use the same separators.
        selectedFile = FileSystem.ConvertPathSeparator(ioFD.SelectedFile);
        selectedFilterIndex = ioFD.FilterIndex;
        // Only save dialogs with overwritePrompt set can reach the prompt; open dialogs and saves
        // to files that do not yet exist return Ok directly.
        if (forSave && overwritePrompt && File.Exists(selectedFile))
        { // Already exists, are you sure that you want to replace?
          String message = String.Format(Application.TranslatedString("{0} already exists. Do you want to replace it?"), selectedFile);
          // Answering No turns the result into Cancel, but selectedFile keeps the chosen path, so
          // callers must test the returned result rather than the path. The message box gets the
          // raw parent, while the file dialog got the adjusted one.
          if (DialogResult.No == MessageBox.Show(parent, message, _warningDialogTitle, MessageBoxType.Warning, MessageBoxButtons.YesNo))
          {
            return DialogResult.Cancel;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// The overloads below mirror those above, with a Dialog parent moved to the last position,
    /// which routes them to the Dialog version of ShowFileDialog.
    /// </summary>
    public static DialogResult ShowSaveDialog(out string selectedFile, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, null, null, 0, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowSaveDialog(out string selectedFile, bool overwritePrompt, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, null, null, 0, out selectedFile, out selectedFilterIndex, null, null, overwritePrompt);
    }
    public static DialogResult ShowSaveDialog(out string selectedFile, string title, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, null, null, 0, out selectedFile, out selectedFilterIndex, title, null, true);
    }
    public static DialogResult ShowSaveDialog(string initialDirectory, out string selectedFile, string title, string initialFileName, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, title, initialFileName, true);
    }
    public static DialogResult ShowSaveDialog(string initialDirectory, out string selectedFile, string title, string initialFileName, bool overwritePrompt, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, title, initialFileName, overwritePrompt);
    }
    public static DialogResult ShowSaveDialog(string initialDirectory, out string selectedFile, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowSaveDialog(string initialDirectory, string filter, int filterIndex, out string selectedFile, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowSaveDialog(string initialDirectory, string filter, int filterIndex, out string selectedFile, string title, string initialFileName, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, title, initialFileName, true);
    }
    public static DialogResult ShowSaveDialog(string initialDirectory, string filter, int filterIndex, out string selectedFile, string title, string initialFileName, bool overwritePrompt, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, true, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, title, initialFileName, overwritePrompt);
    }

    public static DialogResult ShowOpenDialog(out string selectedFile, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, null, null, 0, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowOpenDialog(out string selectedFile, string title, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, null, null, 0, out selectedFile, out selectedFilterIndex, title, null, true);
    }
    public static DialogResult ShowOpenDialog(string initialDirectory, out string selectedFile, string title, string initialFileName, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, title, initialFileName, true);
    }
    public static DialogResult ShowOpenDialog(string initialDirectory, out string selectedFile, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, initialDirectory, null, 0, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowOpenDialog(string initialDirectory, string filter, int filterIndex, out string selectedFile, Dialog parent)
    {
      int selectedFilterIndex = 0;
      return ShowFileDialog(parent, false, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowOpenDialog(string initialDirectory, string filter, int filterIndex, out string selectedFile, out int selectedFilterIndex, Dialog parent)
    {
      return ShowFileDialog(parent, false, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, null, null, true);
    }
    public static DialogResult ShowOpenDialog(string initialDirectory, string filter, int filterIndex, out string selectedFile, out int selectedFilterIndex, string title, string initialFileName, Dialog parent)
    {
      return ShowFileDialog(parent, false, initialDirectory, filter, filterIndex, out selectedFile, out selectedFilterIndex, title, initialFileName, true);
    }

    [PublishedAttribute]
    public static DialogResult ShowFileDialog(Dialog parent, bool forSave, string initialDirectory, string filter, int filterIndex, out string selectedFile, out int selectedFilterIndex,
      string title, string initialFileName, bool overwritePrompt)
    {
      // Same flow as the Window version, except the dialog is shown with ShowDlg on the adjusted
      // Dialog parent.
      selectedFile = String.Empty;
      selectedFilterIndex = filterIndex;
      // Now set-up File Dialog
      IFileDialog ioFD = SetUpFileDialog(forSave, initialDirectory, filter, filterIndex, title, initialFileName, false);
      //... and show
      DialogResult result = ioFD.ShowDlg(WindowManager.WindowManager.AdjustedParent(parent));
      if (result == DialogResult.Ok)
      {
        selectedFile = FileSystem.ConvertPathSeparator(ioFD.SelectedFile);
        selectedFilterIndex = ioFD.FilterIndex;
        if (forSave && overwritePrompt && File.Exists(selectedFile))
        { // Already exists, are you sure that you want to replace?
          String message = String.Format(Application.TranslatedString("{0} already exists. Do you want to replace it?"), selectedFile);
          if (DialogResult.No == MessageBox.Show(parent, message, _warningDialogTitle, MessageBoxType.Warning, MessageBoxButtons.YesNo))
          {
            return DialogResult.Cancel;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Multi-select open only: forSave is fixed to false, so there is no replace check here, and
    /// the filter index is reported as in ShowFileDialog.
    /// </summary>
    [PublishedAttribute]
    public static DialogResult ShowOpenFilesDialog(Dialog parent, string initialDirectory, string filter, int filterIndex, out string[] selectedFiles, out int selectedFilterIndex
      , string title, string initialFileName)
    {
      // An empty array rather than null is returned when the user does not confirm.
      selectedFiles = new string[0];
      selectedFilterIndex = filterIndex;
      // Now set-up File Dialog
      IFileDialog ioFD = SetUpFileDialog(false, initialDirectory, filter, filterIndex, title, initialFileName, false);
      // MultiSelect is set after SetUpFileDialog because that helper never sets it; results are
      // then read from SelectedFiles rather than SelectedFile.
      ioFD.MultiSelect = true;
      //... and show
      DialogResult result = ioFD.ShowDlg(WindowManager.WindowManager.AdjustedParent(parent));
      if (result == Melmedex.UI.Toolkit.DialogResult.Ok)
      {
        // Each path is converted separately and keeps its position, so selectedFiles[i]
        // corresponds to the dialog's SelectedFiles[i].
        String[] files = new String[ioFD.SelectedFiles.Length];
        for (int i = 0; i < ioFD.SelectedFiles.Length; i++)
        {
          files[i] = FileSystem.ConvertPathSeparator(ioFD.SelectedFiles[i]);
        }
        selectedFiles = files;
        selectedFilterIndex = ioFD.FilterIndex;
      }
      return result;
    }

    [PublishedAttribute]
    public static DialogResult ShowOpenFilesDialog(Window parent, string initialDirectory, string filter, int filterIndex, out string[] selectedFiles, out int selectedFilterIndex
      , string title, string initialFileName)
    {
      // Window-parent twin of the method above; it differs only in calling Show instead of
      // ShowDlg.
      selectedFiles = new string[0];
      selectedFilterIndex = filterIndex;
      // Now set-up File Dialog
      IFileDialog ioFD = SetUpFileDialog(false, initialDirectory, filter, filterIndex, title, initialFileName, false);
      ioFD.MultiSelect = true;
      //... and show
      DialogResult result = ioFD.Show(WindowManager.WindowManager.AdjustedParent(parent));
      if (result == Melmedex.UI.Toolkit.DialogResult.Ok)
      {
        String[] files = new String[ioFD.SelectedFiles.Length];
        for (int i = 0; i < ioFD.SelectedFiles.Length; i++)
        {
          files[i] = FileSystem.ConvertPathSeparator(ioFD.SelectedFiles[i]);
        }
        selectedFiles = files;
        selectedFilterIndex = ioFD.FilterIndex;
      }
      return result;
    }

    /// <summary>
    /// Shared setup for every show method: it fills in defaults, adapts all-files patterns to the
    /// runtime and copies the arguments onto a new dialog from UIFactory. Every caller here passes
    /// false for overwritePrompt, which leaves the replace question to the show methods.
    /// </summary>
    private static IFileDialog SetUpFileDialog(bool forSave, string initialDirectory, string filter, int filterIndex, string title, string initialFileName, bool overwritePrompt)
    {
      // Fill empty initialDirectory with "Personal"
      if (initialDirectory == null || initialDirectory == String.Empty)
      {
        // A null or empty initialDirectory falls back to the user's Personal folder.
        initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      }
      // Fill up empty filter if needed
      if (String.IsNullOrEmpty(filter))
      {
        // No filter at all means the runtime-specific all-files default chosen in the static
        // constructor.
        filter = _defaultFilter;
      }
      // Convert all asterix
      else
      {
        if (ApplicationConfiguration.DefaultConfiguration.IsRuntimeMono)
        {
          // On Mono, an all-files entry written '(*.*)|*.*', with one optional space allowed
          // around each part, becomes '(*)|*'. For example, 'Text (*.txt)|*.txt|All (*.*)|*.*'
          // turns into 'Text (*.txt)|*.txt|All (*)|*', and the '*.txt' entry is left alone.
          filter = Regex.Replace(filter, "\\( ?\\*\\.\\* ?\\) ?\\| ?\\*\\.\\*", "(*)|*");
        }
        else
        {
          // Elsewhere the reverse rewrite applies: 'All (*)|*' becomes 'All (*.*)|*.*', while
          // entries already in the '*.*' form do not match and stay as they are.
          filter = Regex.Replace(filter, "\\( ?\\* ?\\) ?\\| ?\\*", "(*.*)|*.*");
        }
      }
      // Now set-up File Dialog
      IFileDialog ioFD = UIFactory.newFileDialog();
      ioFD.ForSave = forSave;
      // Trim runs after defaulting and rewriting, and removes only whitespace at the two ends of
      // the whole filter string.
      ioFD.Filter = filter.Trim();
      // The index is passed through unchanged; nothing here checks it against the number of filter
      // entries.
      ioFD.FilterIndex = filterIndex;
      ioFD.InitialDirectory = initialDirectory;
      // Title and InitialFileName are assigned even when null, leaving their handling to the
      // dialog implementation.
      ioFD.Title = title;
      ioFD.InitialFileName = initialFileName;
      ioFD.OverwritePrompt = overwritePrompt;
      return ioFD;
    }
  }
}
