/*
 * Top-level dialog control with title text, icon, style, window state, minimize, maximize and help
 * buttons, topmost flag and opacity. It is shown modeless with Show or modal with ShowDialog, over
 * either an IWindow or another IDialog. Content is one control set through SetControl, a toolbar
 * can be added with AddToolbar, and events go to an IDialogCallback.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IDialog : IControl, System.IDisposable, ITag
    {
        string Text
        {
            get;
            set;
        }

        IIcon Icon
        {
            get;
            set;
        }

        DialogStyle Style
        {
            get;
            set;
        }

        bool TopMost
        {
            get;
            set;
        }

        WindowState WindowState
        {
            get;
            set;
        }

        bool MinimizeBox
        {
            get;
            set;
        }

        bool MaximizeBox
        {
            get;
            set;
        }

        bool HelpButton
        {
            get;
            set;
        }

        /// <summary>
        /// Settable here and also returned by ShowDialog. AcceptButton and CancelButton take
        /// toolkit IButton instances.
        /// </summary>
        DialogResult DialogResult
        {
            get;
            set;
        }

        IButton AcceptButton
        {
            get;
            set;
        }

        IButton CancelButton
        {
            get;
            set;
        }

        Size ClientSize
        {
            get;
            set;
        }

        double Opacity
        {
            get;
            set;
        }

        void SetControl(IControl ctrl);

        void Show(IWindow parent);

        void Show(IDialog parent);

        DialogResult ShowDialog(IWindow parent);

        DialogResult ShowDialog(IDialog parent);

        void Close();

        void SetCallbackObject(IDialogCallback obj);

        IToolBar AddToolbar();
    }
}
