using System;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using System.IO;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// An open or save file dialog. A file is identified by a string name. FileDialog
    /// does not create actual OS files.
    /// The types of files the file dialog can select are set with the Filter property.
    /// </summary>
    public class FileDialog : IFileDialog
    {
        bool _forSave;
        private string _selectedFile;
        private string _initialDirectory;
        private string _filter;
        private int _filterIndex;
        private string _title;
        private string _initialFileName;
        private bool _overwritePrompt;
        private string[] _extensions;
        private string _qtSelectedFile;
        private string[] _selectedFiles;
        private bool _multiSelect;

        /// <summary>
        /// Constructor for QT FileDialog
        /// </summary>
        public FileDialog()
        {
        }

        /// <summary>
        /// Type of file dialog i.e. Open dialog or Save dialog
        /// </summary>
        public bool ForSave
        {
            get
            {
                return _forSave;
            }
            set
            {
                _forSave = value;
            }
        }

        /// <summary>
        /// Selected file path
        /// </summary>
        public string SelectedFile
        {
            get
            {
                return _selectedFile;
            }
            set
            {
                _selectedFile = value;
            }
        }

        /// <summary>
        /// Gets an array containing all the files selected in the dialog.
        /// </summary>
        public string[] SelectedFiles
        {
            get
            {
                return _selectedFiles;
            }
        }

        /// <summary>
        /// Initial directory that was select when dialog started. 
        /// </summary>
        public string InitialDirectory
        {
            get
            {
                return _initialDirectory;
            }
            set
            {
                _initialDirectory = value;
            }
        }

        /// <summary>
        /// Sets the file filter in the file dialog box. This property 
        /// can be set on type of file to be filtered, name of the file and so on.
        /// File type is specified using its extension.
        /// Supports multiple filters. Filters are "name (*.ext)", "name (*.ext1;*.ext2)" where 
        /// "name" is the display name of the filter and "ext" is the file extension to be used for filtering.
        /// Filters are separated by pipes "|". Each filter pair is constructed as described above. 
        /// For example, "Source files (*.c, *.cxx, *.cpp)|*.c;*.cxx;*.cpp|Header files (*.h)|*.h" 
        /// For save dialogs, after the user selects a file, FileDialog appends the
        /// first extension of the selected filter to the end of the file name, unless
        /// the file name already contains one of its extensions.
        /// </summary>
        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
            }
        }

        /// <summary>
        /// The index of the filter currently selected in the file dialog box.
        /// Default to 0.
        /// </summary>
        public int FilterIndex
        {
            get
            {
                return _filterIndex;
            }
            set
            {
                _filterIndex = value;
            }
        }

        /// <summary>
        /// Title of the file dialog.
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// Default file name when dialog starts.
        /// </summary>
        public string InitialFileName
        {
            get
            {
                return _initialFileName;
            }
            set
            {
                _initialFileName = value;
            }
        }

        /// <summary>
        /// Indicates whether the user is asked before an existing file is overwritten.
        /// </summary>
        public bool OverwritePrompt
        {
            get
            {
                return _overwritePrompt;
            }
            set
            {
                _overwritePrompt = value;
            }
        }

        /// <summary>
        /// Allows multiple files to be selected if set to true.
        /// The selected files are then returned by the SelectedFiles property.
        /// If set to false (default), only one file can be selected.
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                return _multiSelect;
            }
            set
            {
                _multiSelect = value;
            }
        }

        /// <summary>
        /// Show the file dialog box with parent window
        /// </summary>
        /// <param name="parent">Parent window to show the dialog on</param>
        /// <returns>Dialog result after dialog closing</returns>
        public DialogResult Show(IWindow parent)
        {
            IntPtr pParent = IntPtr.Zero;
            if (parent != null)
                pParent = ((QT.Window)parent).InternalQtControl;

            return ShowFileDialog(pParent);
        }

        /// <summary>
        /// Show the file dialog box with parent dialog
        /// </summary>
        /// <param name="parent">Parent dialog to show the dialog on</param>
        /// <returns>Dialog result after dialog closing</returns>
        public DialogResult ShowDlg(IDialog parent)
        {
            IntPtr pParent = IntPtr.Zero;
            if (parent != null)
                pParent = ((QT.Dialog)parent).InternalQtControl;

            return ShowFileDialog(pParent);
        }

        /// <summary>
        /// Each call creates a fresh native dialog, pushes every setting to it, and deletes it at
        /// the end, so settings changed between calls always take effect.
        /// </summary>
        private DialogResult ShowFileDialog(IntPtr parent)
        {
            // Create the dialog
            IntPtr pFileDialog = QTC.FileDialog.new_melviren_qt_FileDialog();

            // For the filter, this is a bit messy.
            // Create a string array with the names of the filters for calls to
            // melviren_qt_FileDialog_AddFilter and remember which list of extensions (semi-colon separated)
            // goes with this. Also, it is simply easier to leave the Qt arguments in the format:
            // "name (extension1 extension2)" - so adjust once here instead of in a bunch of places later.
            string[] splitfilter = _filter.Split(new char[] { '|' });

            // Each filter is a pair of a name and its extensions
            int numFilters = splitfilter.Length / 2;
            // Keeps each filter's raw extension list by filter position so GetSelectedExtensions
            // can map the chosen filter index back. For "Source files (*.c, *.cxx,
            // *.cpp)|*.c;*.cxx;*.cpp|Header files (*.h)|*.h" the split gives 4 parts, numFilters
            // is 2, and this holds {"*.c;*.cxx;*.cpp", "*.h"}.
            _extensions = new string[numFilters];

            // Filter must be set and hold name/extension pairs. Each step reads the name at i and
            // its extensions at i + 1, so a trailing name without a partner has nothing to read.
            for (int i = 0; i < splitfilter.Length; i = i + 2)
            {
                string extensions = splitfilter[i + 1];
                _extensions[i / 2] = extensions;

                // Change the separator from ';' to a space
                extensions = extensions.Replace(';', ' ');

                // Append the extension to the filter name, which may be:
                // 1) a simple user friendly name: "Source files"
                // 2) a simply user friendly name with the extension appended: "Source files (*.c, *.cxx, *.cpp)"
                // 3) a simple name with and something else: "C files (C source files (*.c)"
                // 2) should be handled, but 3) will be wrong.

                string newFilter = splitfilter[i];
                // Everything from the first "(*." onward is dropped and the Qt-style list is
                // appended. "Source files (*.c, *.cxx, *.cpp)" becomes "Source files (*.c *.cxx
                // *.cpp)", and a bare "Header files" becomes "Header files (*.h)".
                int extensionStartIdx = newFilter.IndexOf("(*.");
                if (extensionStartIdx > -1)
                {
                    // Remove the extension at the end of the text
                    newFilter = newFilter.Substring(0, extensionStartIdx);
                }
                newFilter = newFilter.Trim();

                newFilter = newFilter + " (" + extensions + ")";

                QTC.FileDialog.melviren_qt_FileDialog_AddFilter(pFileDialog, newFilter);
            }
            // Only an index past the last filter falls back to the first one. The index is also
            // used later to read _extensions.
            if (_filterIndex >= numFilters)
                _filterIndex = 0;

            QTC.FileDialog.melviren_qt_FileDialog_put_FilterIndex(pFileDialog, _filterIndex);

            QTC.FileDialog.melviren_qt_FileDialog_put_ForSave(pFileDialog, _forSave);
            QTC.FileDialog.melviren_qt_FileDialog_put_OverwritePrompt(pFileDialog, _overwritePrompt);

            // Setting MultiSelect to true works fine for "Open" dialogs. For "Save" dialogs
            // it is possible to set it to true, but then programatically set the filename which
            // may be a mistake from a Qt perspective. There is no check for this, since ForSave
            // and MultiSelect could be set in any order.
            QTC.FileDialog.melviren_qt_FileDialog_put_MultiSelect(pFileDialog, _multiSelect);

            // With an initial file name, InitialDirectory must not be null, or Path.Combine
            // throws. The combined path is passed to Qt only, so InitialDirectory keeps the
            // directory that was set.
            string initialDirectory = _initialDirectory;
            if (_initialFileName != null)
            {
                // We have an initial file name and directory to start in. 
                // In Qt we don't have an explicit functions/property, just put 
                // them together.
                initialDirectory = Path.Combine(_initialDirectory, _initialFileName);
            }
            QTC.FileDialog.melviren_qt_FileDialog_put_InitialDirectory(pFileDialog, initialDirectory);

            QTC.FileDialog.melviren_qt_FileDialog_put_Title(pFileDialog, _title);

            // Show the dialog
            DialogResult melvirenResult = QTC.FileDialog.melviren_qt_FileDialog_show(pFileDialog, parent);
            // On OK, multi-select fills only SelectedFiles and single-select fills only
            // SelectedFile. Any other result clears SelectedFile but leaves SelectedFiles as it
            // was.
            if (melvirenResult == DialogResult.OK)
            {
                if (_multiSelect)
                {
                    IntPtr selectedFiles = QTC.FileDialog.melviren_qt_FileDialog_get_SelectedFiles(pFileDialog);
                    _selectedFiles = CustomMarshalers.StringArray.MarshalNativeToManaged(selectedFiles) as string[];
                    // The native array is freed only after it has been copied into managed
                    // strings.
                    CustomMarshalers.StringArray.CleanUpNativeData(selectedFiles);
                    // The chosen filter is read back so that FilterIndex reports the user's choice
                    // and the next Show starts on it.
                    _filterIndex = QTC.FileDialog.melviren_qt_FileDialog_getFilterIndex(pFileDialog);
                }
                else
                {
                    IntPtr fileName = QTC.FileDialog.melviren_qt_FileDialog_get_SelectedFile(pFileDialog);
                    _qtSelectedFile = CustomMarshalers.String.MarshalNativeToManaged(fileName) as string;
                    CustomMarshalers.String.CleanUpNativeData(fileName);
                    _filterIndex = QTC.FileDialog.melviren_qt_FileDialog_getFilterIndex(pFileDialog);
                    // Only save dialogs get the filter extension enforced. Open dialogs return the
                    // name exactly as Qt gave it.
                    if (_forSave)
                    {
                        _selectedFile = VerifyQtFileName(_qtSelectedFile);
                    }
                    else
                    {
                        _selectedFile = _qtSelectedFile;
                    }
                }
            }
            else
            {
                _selectedFile = string.Empty;
            }

            // Results are already copied into managed fields, so the native dialog can be deleted
            // on every path.
            QTC.FileDialog.delete_melviren_qt_FileDialog(pFileDialog);

            return melvirenResult;
        }

        /// <summary>
        /// With filter "*.c;*.cxx;*.cpp", "main" becomes "main.c" and "main.cpp" stays as it is. A
        /// filter of "*.*" or "*" leaves the name unchanged.
        /// </summary>
        private string VerifyQtFileName(string fileName)
        {
            string[] selectedExtensions = GetSelectedExtensions();

            // We have no extensions --> user wants to save with the name specified
            if (selectedExtensions.Length == 0)
            {
                return fileName;
            }

            // We have extensions --> user wants a specific extension
            // Check if the sought extension is in the file name.
            if (CheckFileName(fileName, selectedExtensions))
            {
                return fileName;
            }

            // Qt engine failed to find the correct file name using the extension.
            // Add the sought extension manually.
            return fileName + selectedExtensions[0];
        }

        private bool CheckFileName(string fileName, string[] extensions)
        {
            foreach (string extension in extensions)
            {
                // This matches anywhere in the name and ignores case, not only at the end.
                // "main.C" and "a.c.bak" both count as having ".c".
                if (fileName.IndexOf(extension, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // The file extension is within the file name
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the selected filter's extensions with the leading character removed: "*.c;*.h"
        /// gives {".c", ".h"}. "*.*" and "*" give an empty array.
        /// </summary>
        private string[] GetSelectedExtensions()
        {
            string fullExtensionString = _extensions[_filterIndex];

            if (string.Equals(fullExtensionString, "*.*")
             || string.Equals(fullExtensionString, "*"))
            {
                // No effective extension was selected
                return new string[0];
            }

            // Split the extensions into an array and remove "*"
            string[] splittedExtensions;
            if (fullExtensionString.Contains(";"))
            {
                splittedExtensions = fullExtensionString.Split(';');
                int i = 0;
                // The foreach only counts entries. The array is written through i because a
                // foreach variable cannot be assigned.
                foreach (string extension in splittedExtensions)
                {
                    splittedExtensions[i] = splittedExtensions[i].Remove(0, 1); // remove the "*"
                    i++;
                }
            }
            else
            {
                splittedExtensions = new string[] { fullExtensionString.Remove(0, 1) }; // remove the "*"
            }

            return splittedExtensions;
        }
    }
}
