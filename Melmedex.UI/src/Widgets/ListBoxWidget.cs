using System.Collections.Generic;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
  /// <summary>
  /// List box of the spec's option labels, placed in a single cell that fills the whole obsolete
  /// table panel.
  /// </summary>
  class ListBoxWidget : OptionsWidget<TableLayoutPanelObsolete>
  {
    private ListBox _listbox;

    /// <summary>
    /// Initializes a ListBoxWidget
    /// </summary>
    /// <param name="spec">Specification containing the allowable options.</param>
    /// <param name="uiObject">Toolkit table layout panel that hosts the list box controlled by this widget.</param>
    public ListBoxWidget(IOptionSpecProperties spec, TableLayoutPanelObsolete uiObject)
      : base(spec, uiObject)
    {

      uiObject.AddColumn(SizeType.Percentage, 100);
      uiObject.AddRow(SizeType.Percentage, 100);

      _listbox = new ListBox();

      _listbox.Items.AddRange(spec.OptionLabels);
      // Selection changes are forwarded to the base widget's event subscribers.
      _listbox.SelectionChanged += InvokeBaseEventDelegates;
      uiObject.SetCell(_listbox,0,0);      
    }

    internal override void SetValue(string displayOption)
    {
      // A value that maps to no label yields index -1, which is passed straight to SelectIndices.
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
