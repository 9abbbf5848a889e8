/*
 * Shows a question icon and a message with Yes and No buttons, and reports the answer through two
 * events instead of a dialog result. Each button raises its own event for any subscribers and then
 * disposes the dialog, so one instance handles a single answer.
 */
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Dialogs
{
    using Locale = Melmedex.Core.Locale;
    using Message = Melmedex.Core.Locale.Message;

    internal class QuestionDialog : Dialog
    {
        private Melmedex.UI.Toolkit.Button _btnYes = null;
        private Melmedex.UI.Toolkit.Button _btnNo = null;

        public event EventDelegate ButtonYesDelegate;
        public event EventDelegate ButtonNoDelegate;

        internal QuestionDialog(string message)
        {
            // The outer grid has a message row that fills the space and a 32-pixel button row
            // beneath it. The message row holds a 64-pixel icon column next to the text.
            TableLayoutPanelObsolete layout = new TableLayoutPanelObsolete();
            layout.AddColumn(SizeType.Relative, 100);
            layout.AddRow(SizeType.Relative, 100);
            layout.AddRow(SizeType.Absolute, 32);

            TableLayoutPanelObsolete msgLayout = new TableLayoutPanelObsolete();
            msgLayout.AddRow(SizeType.Relative, 100);
            msgLayout.AddColumn(SizeType.Absolute, 64);
            msgLayout.AddColumn(SizeType.Relative, 100);

            Label messageImage = new Label();
            messageImage.Image = UIManager.Instance.ImageLibrary["Question"];
            msgLayout.SetCell(messageImage, 0, 0);

            Label imageMessage = new Label(message);
            msgLayout.SetCell(imageMessage, 0, 1);

            layout.SetCell(msgLayout, 0, 0);

            // The relative first column takes up the spare width, which pushes the two 64-pixel
            // button columns to the right edge.
            TableLayoutPanelObsolete buttonLayout = new TableLayoutPanelObsolete();
            buttonLayout.AddRow(SizeType.Relative, 100);
            buttonLayout.AddColumn(SizeType.Relative, 100);
            buttonLayout.AddColumn(SizeType.Absolute, 64);
            buttonLayout.AddColumn(SizeType.Absolute, 64);

            layout.SetCell(buttonLayout, 1, 0);

            _btnYes = new Melmedex.UI.Toolkit.Button("&" + Message.Format("Yes"));
            buttonLayout.SetCell(_btnYes, 0, 1);
            _btnYes.Click += new EventDelegate(ButtonYesClick);

            _btnNo = new Melmedex.UI.Toolkit.Button("&" + Message.Format("No"));
            buttonLayout.SetCell(_btnNo, 0, 2);
            _btnNo.Click += new EventDelegate(ButtonNoClick);

            SetControl(layout);
        }

        internal void Show(Window parent)
        {
            // Yes gets focus before the dialog is shown, so it is the initial default choice.
            _btnYes.Focus();
            base.Show(parent);
        }

        private void ButtonYesClick(object sender, EventArgs args)
        {
            if (ButtonYesDelegate != null)
            {
                ButtonYesDelegate(sender, args);
            }
            // The dialog disposes itself after the subscribers run, so the instance cannot be
            // shown again.
            Dispose();
        }

        private void ButtonNoClick(object sender, EventArgs args)
        {
            if (ButtonNoDelegate != null)
            {
                ButtonNoDelegate(sender, args);
            }
            Dispose();
        }

    }
}
