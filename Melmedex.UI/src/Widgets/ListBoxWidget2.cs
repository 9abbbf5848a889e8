using System.Collections.Generic;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
  /// <summary>
  /// List box of the spec's option labels, placed in a single cell that fills the whole table
  /// panel.
  /// </summary>
  class ListBoxWidget2 : OptionsWidget<TableLayoutPanel>
  {
    private ListBox _listbox;

    /// <summary>
    /// Initializes a ListBoxWidget2
    /// </summary>
    /// <param name="spec">Specification containing the allowable options.</param>
    /// <param name="uiObject">Toolkit table layout panel that hosts the list box controlled by this widget.</param>
    public ListBoxWidget2(IOptionSpecProperties spec, TableLayoutPanel uiObject)
      : base(spec, uiObject)
    {

      uiObject.Columns.Add(TableLayoutSizeType.Percentage, 100);
      uiObject.Rows.Add(TableLayoutSizeType.Percentage, 100);

      _listbox = new ListBox();

      _listbox.Items.AddRange(spec.OptionLabels);
      // Selection changes are forwarded to the base widget's event subscribers.
      _listbox.SelectionChanged += InvokeBaseEventDelegates;
      uiObject.Controls.Add(_listbox, 0, 0);      
    }

    internal override void SetValue(string displayOption)
    {
      // When the value maps to no label, IndexOf returns -1, and that -1 is passed on as the
      // selected index.
      _listbox.SelectIndices(new int[] { _listbox.Items.IndexOf(ToLabel(displayOption)) });
    }

    internal override void SetValue(object value)
    {
      // Selected option is expected to be a string
      _listbox.SelectIndices(new int[] { _listbox.Items.IndexOf(ToLabel(value as string)) });
    }

    private void InvokeBaseEventDelegates(object sender, ListBoxSelectionChangedEventArgs args)
    {
      InvokeEventDelegates(sender, args);
    }
  }
}
