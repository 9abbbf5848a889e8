using System;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
	/// <summary>
	/// Represents a FolderBrowserDialog.
	/// </summary>
	public class FolderBrowserDialog : IFolderBrowserDialog, IDisposable
	{
		private System.Windows.Forms.FolderBrowserDialog _dialog;
	
		/// <summary>
		/// Constructor.
		/// </summary>
        public FolderBrowserDialog()
			: base()
		{
			_dialog = new System.Windows.Forms.FolderBrowserDialog();
		}

		/// <summary>
		/// The selected path (folder).
		/// </summary>
		public string SelectedPath
		{
			get
			{
				return _dialog.SelectedPath;
			}
			set
			{
				_dialog.SelectedPath = value;
			}
		}

		/// <summary>
		/// The root folder.
		/// </summary>
		public Environment.SpecialFolder RootFolder
		{
			set
			{
				_dialog.RootFolder = value;
			}
		}

		/// <summary>
		/// Shows the folder browser dialog.
		/// </summary>
		/// <param name="parent">
		/// Window to be set as the dialog's parent.
		/// </param>
		/// <returns>
		/// Returns the dialog result.
		/// </returns>
		public DialogResult Show(IWindow parent)
		{
			// Cast the argument to the correct type
			Window parentWindow = parent as Window;
			
			System.Windows.Forms.DialogResult result;
			// A parent that is not this layer's Window is treated as no parent, so the dialog
			// opens unowned instead of failing.
			if (parentWindow != null)
				result = _dialog.ShowDialog(parentWindow.InternalWindow);
			else
				result = _dialog.ShowDialog();

			return MiscFunctions.ConvertSWFDialogResult(result);
		}

		/// <summary>
		/// Disposes only the wrapped dialog; calling Show after this is not supported by the shown
		/// code.
		/// </summary>
		public void Dispose()
		{
			_dialog.Dispose();
		}
	}
}
