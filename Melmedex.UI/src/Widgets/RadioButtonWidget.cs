/*
 * Lays out one radio button for each option label in a table panel, all in one column when
 * vertical or all in one row otherwise.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
  internal class RadioButtonWidget : OptionsWidget<TableLayoutPanelObsolete>
  {
    /// <summary>
    /// Each button gets 100 divided by the label count using integer division: 3 labels get 33
    /// percent each, leaving 1 percent unassigned, and an empty label list throws
    /// DivideByZeroException.
    /// </summary>
    public RadioButtonWidget(IOptionSpecProperties spec, TableLayoutPanelObsolete uiObject, bool vertical)
      : base(spec, uiObject)
    {
      //Number of percent that we need to allocate to each radio button
      int percent = 100 / spec.OptionLabels.Length;

      if (vertical)
        uiObject.AddColumn(SizeType.Percentage, 100);
      else
        uiObject.AddRow(SizeType.Percentage, 100);

      int beginRows = 0; int beginCols = 0;
      
      foreach (string s in spec.OptionLabels)
      {
        if (vertical)
          uiObject.AddRow(SizeType.Percentage, percent);
        else
          uiObject.AddColumn(SizeType.Percentage, percent);

        var rb = new RadioButton(s);
        uiObject.SetCell(rb, beginRows, beginCols);

        // Only the index along the layout direction advances, so the other index stays 0.
        if (vertical)
          beginRows++;
        else
          beginCols++;
      }
    }
  }
}
