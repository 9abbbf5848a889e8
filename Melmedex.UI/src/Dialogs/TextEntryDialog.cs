using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Core.Messaging;
using Melmedex.Core.Locale;

namespace Melmedex.UI.Dialogs
{
  /// <summary>
  /// Dialog which allows the user to enter text.
  /// </summary>
  public class TextEntryDialog : UI.Toolkit.Dialog
  {
    private Label   _prompt;
    private TextBox _textEntry;
    private bool    _emptyTextAcceptance = true;

    /// <summary>
    /// Text entered during confirmation.
    /// </summary>
    public string EnteredText;

    /// <summary>
    /// Sets whether an empty text is accepted on confirmation.
    /// </summary>
    public bool EmptyTextAcceptance
    {
      set
      {
        _emptyTextAcceptance = value;
      }
    }

    private TextEntryDialog()
    { }

    /// <summary>
    /// Create the dialog with OK and Cancel buttons.
    /// </summary>
    /// <param name="title">Title of dialog.</param>
    /// <param name="prompt">User prompt.</param>
    /// <param name="initialText">Text to be prepopulated in text box.</param>
    public TextEntryDialog(string title, string prompt, string initialText)
    {
      Init(title, prompt, initialText, true);
    }

    /// <summary>
    /// Create the dialog.
    /// </summary>
    /// <param name="title">Title of dialog.</param>
    /// <param name="prompt">User prompt.</param>
    /// <param name="initialText">Text to be prepopulated in text box.</param>
    /// <param name="showButtons">Whether the OK and Cancel buttons are shown.</param>
    public TextEntryDialog(string title, string prompt, string initialText, bool showButtons)
    {
      Init(title, prompt, initialText, showButtons);
    }

    /// <summary>
    /// Show the dialog.
    /// </summary>
    /// <param name="title">Dialog title.</param>
    /// <param name="prompt">Prompt in text entry dialog.</param>
    /// <param name="initialText">Default text to be used if none entered.</param>
    /// <param name="enteredText">Entered text returned from dialog.</param>
    /// <returns>True if user selected OK.</returns>
    public static bool Show(string title, string prompt, string initialText, out string enteredText)
    {
      TextEntryDialog dlg = new TextEntryDialog(title, prompt, initialText, true);
      DialogResult ret = dlg.ShowDialog(UIManager.Instance.MainWindow.Window);
      enteredText = dlg.EnteredText;
      return (ret == DialogResult.OK);
    }

    private void Init(string title, string prompt, string initialText, bool showButtons)
    {
      Style = UI.Toolkit.DialogStyle.Generic | UI.Toolkit.DialogStyle.Dialog;
      MaximizeBox = false;
      MinimizeBox = false;

      if (!string.IsNullOrEmpty(title))
        Text = title;
      else
        Text = "Melmedex Workbench";

      BeforeClose += new WindowCloseEventDelegate(Dialog_BeforeClose);
      TableLayoutPanel panel = new TableLayoutPanel();

      _prompt = new Label(prompt);
      _prompt.Alignment = UI.Toolkit.Alignment.LeftTop;
      _prompt.BorderStyle = BorderStyle.None;
      _prompt.Margins = new UI.Toolkit.Padding(5,0,0,0);

      if (Melmedex.UI.Toolkit.Application.IsUsingQt)
      {
        // The dialog is shorter when the buttons are hidden. The heights differ between the Qt and
        // non-Qt back ends.
        Size = new Size(250, showButtons ? 85 : 50);
      }
      else
      {
        Size = new Size(250, showButtons ? 105 : 85);
      }

      panel.Columns.Add(UI.Toolkit.TableLayoutSizeType.Percent, 100);
      panel.Rows.Add(UI.Toolkit.TableLayoutSizeType.Absolute, 25);
      panel.Rows.Add(UI.Toolkit.TableLayoutSizeType.Absolute, 25);
      panel.Margins = new UI.Toolkit.Padding(5, 5, 5, 5);
      panel.CellPadding = new UI.Toolkit.Padding(2, 2, 2, 2);

      panel.Controls.Add(_prompt, 0, 0);

      _textEntry = new TextBox();
      panel.Controls.Add(_textEntry, 1, 0);
      _textEntry.KeyDown += new KeyEventDelegate(_textEntry_KeyDown);

      if (showButtons)
      {
        panel.Rows.Add(UI.Toolkit.TableLayoutSizeType.Absolute, 28);
        TableLayoutPanel buttonPanel = new TableLayoutPanel();
        buttonPanel.CellPadding = new UI.Toolkit.Padding(4, 4, 3, 0);
        buttonPanel.Rows.Add(UI.Toolkit.TableLayoutSizeType.Percent, 100);
        buttonPanel.Columns.Add(UI.Toolkit.TableLayoutSizeType.Percent, 20);
        buttonPanel.Columns.Add(UI.Toolkit.TableLayoutSizeType.Percent, 30);
        buttonPanel.Columns.Add(UI.Toolkit.TableLayoutSizeType.Percent, 30);
        buttonPanel.Columns.Add(UI.Toolkit.TableLayoutSizeType.Percent, 20);
        panel.Controls.Add(buttonPanel, 2, 0);

        Button ok = new Button("&" + Message.Format("OK"));
        buttonPanel.Controls.Add(ok, 0, 1);
        ok.Click += new EventDelegate(OK_Click);
        AcceptButton = ok;

        Button cancel = new Button("&" + Message.Format("Cancel"));
        buttonPanel.Controls.Add(cancel, 0, 2);
        cancel.Click += new EventDelegate(Cancel_Click);
        CancelButton = cancel;
      }

      SetControl(panel);

      // With null initial text, the box simply starts empty.
      if (initialText != null)
      {
        _textEntry.Text = initialText;
        // Pre-selecting the text lets typing replace it straight away. OnShown repeats this step,
        // because focus taken during construction does not survive showing the dialog.
        _textEntry.SelectAll();
      }

      _textEntry.Focus();
    }

    /// <summary>
    /// Event handler method called when the dialog has been shown.
    /// </summary>
    protected override void OnShown(UI.Toolkit.EventArgs args)
    {
      base.OnShown(args);

      // The focus should go in the control so the user
      // may directly input the new name
      _textEntry.Focus();
      _textEntry.SelectAll();
    }

    //---------------
    // Event handlers

    private void Dialog_BeforeClose(object sender, UI.Toolkit.WindowCloseEventArgs args)
    {
      // The box is cleared when the dialog closes. EnteredText was captured in OK_Click
      // beforehand, so it still holds what the user typed.
      _textEntry.Text = "";
    }

    private void _textEntry_KeyDown(object sender, KeyEventArgs args)
    {
      // Pressing Return runs the same validation as OK, even when no buttons are shown.
      if (args.KeyCode == Keys.Return)
      {
        OK_Click(sender, args);
      }
    }

    private void OK_Click(object sender, UI.Toolkit.EventArgs args)
    {
      // Newlines are stripped, so the result is always a single line.
      string enteredText = _textEntry.Text.Replace("\n", "");

      // When empty text is rejected, the dialog stays open after the error message and EnteredText
      // keeps its previous value.
      if (_emptyTextAcceptance == false && string.IsNullOrEmpty(enteredText))
      {
        new MessageDialog(MessageType.Error, null, Message.Format("The entered text cannot be empty."), MessageDialogButtons.OK).ShowDialog();
        return;
      }

      EnteredText = enteredText;
      // Setting DialogResult closes the modal dialog. Show then reports true only for OK.
      DialogResult = DialogResult.OK;
    }

    private void Cancel_Click(object sender, UI.Toolkit.EventArgs args)
    {
      DialogResult = DialogResult.Cancel;
    }
  }

}
