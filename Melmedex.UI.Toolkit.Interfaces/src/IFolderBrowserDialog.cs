/*
 * Disposable folder chooser with a readable and settable SelectedPath, a write-only RootFolder
 * from Environment.SpecialFolder, and Show over an IWindow.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IFolderBrowserDialog : IDisposable
    {
        string SelectedPath
        {
            get;
            set;
        }

        Environment.SpecialFolder RootFolder
        {
            set;
        }

        DialogResult Show(IWindow parent);
    }
}
