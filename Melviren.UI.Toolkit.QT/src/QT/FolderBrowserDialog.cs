using System;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Prompt the user to select a folder.
    /// A folder browser will only return the name of the folder selected.
    /// </summary>
    public class FolderBrowserDialog : DisposableObject, IFolderBrowserDialog
    {
        private IntPtr _pDialog = IntPtr.Zero;
        private string _selectedFolder;
        private string _initialFolder;

        /// <summary>
        /// Constructor for Qt FolderBrowserDialog.
        /// </summary>
        public FolderBrowserDialog()
        {
            // Unlike the controls, this is a plain disposable object, so no base control pointer
            // is returned.
            _pDialog = QTC.FolderBrowserDialog.new_melviren_qt_FolderBrowserDialog(_deletedDel);

            InitializeDisposableObject();
        }

        /// <summary>
        /// Destructor for Qt FolderBrowserDialog
        /// </summary>
        ~FolderBrowserDialog()
        {
            // Releases the native dialog if Dispose was never called explicitly.
            Dispose(false);
        }

        /// <summary>
        /// Selected folder path.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                // Once the native dialog is gone, the value cached during Dispose is returned.
                if (_pDialog != IntPtr.Zero)
                {
                    IntPtr pStr = QTC.FolderBrowserDialog.melviren_qt_FolderBrowserDialog_getSelectedPath(_pDialog);
                    _selectedFolder = CustomMarshalers.String.MarshalNativeToManaged(pStr) as string;
                    // The native string is freed only after it has been copied.
                    CustomMarshalers.String.CleanUpNativeData(pStr);
                }
                return _selectedFolder;
            }
            set
            {
                // Writing sets only the folder the next Show starts in. Reading returns the native
                // selection, so a read does not echo the value written.
                _initialFolder = value;
            }
        }

        /// <summary>
        /// Initial folder in which folder selection dialog starts browsing
        /// </summary>
        public Environment.SpecialFolder RootFolder
        { 
            // The value is ignored.
            set{} 
        }

        /// <summary>
        /// Show the file dialog box with parent window
        /// </summary>
        /// <param name="parent">Parent window to show the dialog on</param>
        /// <returns>Dialog result after dialog closing</returns>
        public DialogResult Show(IWindow parent)
        {
            CheckDisposed();

            // A null parent or one that is not a QT.Window shows the dialog without a parent
            // instead of throwing.
            var window = parent as QT.Window;

            // Pushed on every Show, so changing SelectedPath between calls moves the start folder.
            QTC.FolderBrowserDialog.melviren_qt_FolderBrowserDialog_setInitialFolder(_pDialog, _initialFolder);

            QtDialogCode melvirenResult;
            if (window == null)
                melvirenResult = QTC.FolderBrowserDialog.melviren_qt_FolderBrowserDialog_showDialog(_pDialog, IntPtr.Zero);
            else
                melvirenResult = QTC.FolderBrowserDialog.melviren_qt_FolderBrowserDialog_showDialog(_pDialog, window.InternalQtControl);

            // Every code other than Accepted is reported as Cancel.
            if (melvirenResult == QtDialogCode.Accepted)
                return DialogResult.OK;
            else
                return DialogResult.Cancel;
        }

        /// <summary>
        /// Indicate if the object can be disposed
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                return _pDialog;
            }
        }

        /// <summary>
        /// Mark the object for disposal
        /// </summary>
        protected override void MarkDisposed()
        {
            _pDialog = IntPtr.Zero;
        }

        /// <summary>
        /// Perform pre-disposal operations before the object is disposed
        /// </summary>
        /// <param name="explicitCall">Indicate if the disposal is due to an explicit call to Dispose from a user or otherwise</param>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
                return;

            // Keep the selected folder value once the native dialog is gone.
            _selectedFolder = SelectedPath;
            // Must follow the read above, which still needs the native dialog.
            QTC.FolderBrowserDialog.delete_melviren_qt_FolderBrowserDialog(_pDialog);

            base.Dispose(explicitCall);
        }
    }
}
