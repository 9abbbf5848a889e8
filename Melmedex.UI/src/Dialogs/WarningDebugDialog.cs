/*
 * Shows a list of numbered messages and, below it, the details of the selected one; the Copy
 * button puts every message with its details on the clipboard. Init builds the controls with
 * LayoutDialog and then fills them with FillTextAreas. The _messages dictionary links each visible
 * list entry to its details and is shared by the fill, selection and copy code.
 */
using System.Collections.Generic;
using System.Text;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Dialogs
{
  /// <summary>
  /// Dialog used to show warning / debug messages
  /// </summary>
  internal class WarningDebugDialog : UI.Toolkit.Dialog
  {
    private RichTextBox _detailBox;
    private ListBox _listBox;
    /// <summary>
    /// Keys are the exact numbered texts shown in _listBox, so handlers can find details from an
    /// item's text alone; the numeric prefix keeps keys distinct even when two messages have
    /// identical text.
    /// </summary>
    private Dictionary<string, string> _messages = new Dictionary<string, string>();

    /// <summary>
    /// Constructor. Builds the dialog.
    /// </summary>
    /// <param name="messages">Messages to be shown in the dialog</param>
    internal WarningDebugDialog(IMessage[] messages)
    {
      Init(messages);
    }

    /// <summary>
    /// Constructor. Builds the dialog.
    /// </summary>
    /// <param name="message">Message to be shown in the dialog</param>
    internal WarningDebugDialog(IMessage message)
    {
      // Wraps the single message in a one-element array so that both constructors share Init.
      Init(new IMessage[1]{message});
    }

    //----------------------------------------------------------------
    // Initialize and build the dialog controls
    private void Init(IMessage[] messages)
    {
      BeforeClose += new WindowCloseEventDelegate(Dialog_BeforeClose);

      Text = Message.Format("Debug");
      Size = new Size(600, 400);
      Style = DialogStyle.Dialog | DialogStyle.MinimizeButton | DialogStyle.MaximizeButton | DialogStyle.CloseButton;
      
      // Must run before FillTextAreas, because that method adds items to _listBox, which
      // LayoutDialog creates.
      LayoutDialog();
      FillTextAreas(messages);
    }
    //----------------------------------------------------------------

    private void Dialog_BeforeClose(object sender, WindowCloseEventArgs args)
    {
      _detailBox.Text = "";
    }

    private void FillTextAreas(IMessage[] messages)
    {
      int index = 0;
      foreach (IMessage msgObj in messages)
      {
        // The counter is incremented before use, so numbering starts at 1; three messages produce
        // "1) ", "2) " and "3) " prefixes.
        index++;
        _listBox.Items.Add(index.ToString() + ") " + msgObj.Message);
        // Uses the same string as the list item so the lookups in listBox_SelectionChanged and
        // Copy_Click hit this entry.
        _messages.Add(index.ToString() + ") " + msgObj.Message, msgObj.Details);
      }

      // For an empty message array, nothing is selected and the detail box keeps no text.
      if (index > 0)
        _listBox.SelectIndices(new int[]{0});
    }

    //---------------------------------------------------------------
    // Dialog layout
    //
    // |--------------------------------|
    // | Errors / warnings:             |
    // |--------------------------------|
    // |_1)_One_Warning_of_the_messages_|
    // |2)_Error_log_has_been_generated_|
    // |                                |
    // |                                |
    // |                                |
    // |                                |
    // |                                |
    // |                                |
    // |--------------------------------|
    // | Detail:                        |
    // |                                |
    // |--------------------------------|
    // |   |   A                       |
    // |   |   A                       |
    // |   | OK| V                     |
    // |   |   V                       |
    // |==========================================================

    private void LayoutDialog()
    {
      // Five rows: the caption, an 80-pixel list, the detail caption, a detail box that takes the
      // remaining height, and the button row. The two 50-pixel middle columns hold OK and Copy,
      // and the two percent columns on either side centre them.
      TableLayoutPanelObsolete list = new TableLayoutPanelObsolete();
      list.AddColumn(SizeType.Percent, 100);
      list.AddColumn(SizeType.Absolute, 50);
      list.AddColumn(SizeType.Absolute, 50);
      list.AddColumn(SizeType.Percent, 100);
      list.AddRow(SizeType.Absolute, 25);
      list.AddRow(SizeType.Absolute, 80);
      list.AddRow(SizeType.Absolute, 25);
      list.AddRow(SizeType.Percent, 100);
      list.AddRow(SizeType.Absolute, 30);

      Label label = new Label(Message.Format("Errors / warnings:"));
      label.Alignment = UI.Toolkit.Alignment.BottomLeft;
      list.SetCell(label, 0, 0);

      _listBox = new ListBox();
      _listBox.SelectionChanged += new ListBoxSelectionChangedEventDelegate(listBox_SelectionChanged);
      // SetCell takes the row first, then the column; the spans let the list cover all four
      // columns.
      list.SetCell(_listBox, 1, 0, 1, 4);

      label = new Label(Message.Format("Detail:"));
      label.Alignment = UI.Toolkit.Alignment.BottomLeft;
      list.SetCell(label, 2, 0);

      _detailBox = new RichTextBox();
      _detailBox.IsReadOnly = true;
      _detailBox.WordWrapEnabled = false;
      list.SetCell(_detailBox, 3, 0, 1, 4);

      Button okButton = new Button("&" + Message.Format("OK"));
      list.SetCell(okButton, 4, 1);
      okButton.Click += new EventDelegate(OK_Click);

      Button copy = new Button("&" + Message.Format("Copy"));
      list.SetCell(copy, 4, 2);
      copy.Click += new EventDelegate(Copy_Click);

      SetControl(list);
    }
    //---------------------------------------------------------------


    private void listBox_SelectionChanged(object sender, ListBoxSelectionChangedEventArgs args)
    {
      // Only the first selected text is used as the key into _messages.
      _detailBox.Text = _messages[args.SelectedItemTexts[0]];
    }

    private void OK_Click(object sender, UI.Toolkit.EventArgs args)
    {
      DialogResult = DialogResult.OK;
    }

    private void Copy_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
    {
      StringBuilder sb = new StringBuilder();
      // Each entry is written as its numbered line, then its details, then a blank separator line,
      // in list order.
      foreach (ListBoxItem item in _listBox.Items)
      {
        sb.AppendLine(item.Text);
        sb.AppendLine(_messages[item.Text]);
        sb.AppendLine();
      }

      DataObject dataObject = new DataObject();
      dataObject.SetText(sb.ToString());
      Clipboard.SetDataObject(dataObject);
    }
  }
}
