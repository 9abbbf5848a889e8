/*
 * Lays out one radio button per option label in a table panel using Rows and Columns collections,
 * stacked in one column when vertical or placed side by side in one row otherwise.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
  internal class RadioButtonWidget2 : OptionsWidget<TableLayoutPanel>
  {
    /// <summary>
    /// Each button's share is 100 divided by the label count using integer division, so 3 labels
    /// get 33 percent each; an empty label list throws DivideByZeroException.
    /// </summary>
    public RadioButtonWidget2(IOptionSpecProperties spec, TableLayoutPanel uiObject, bool vertical)
      : base(spec, uiObject)
    {
      //Number of percent that we need to allocate to each radio button
      int percent = 100 / spec.OptionLabels.Length;

      if (vertical)
        uiObject.Columns.Add(TableLayoutSizeType.Percentage, 100);
      else
        uiObject.Rows.Add(TableLayoutSizeType.Percentage, 100);

      int beginRows = 0; int beginCols = 0;
      
      foreach (string s in spec.OptionLabels)
      {
        if (vertical)
          uiObject.Rows.Add(TableLayoutSizeType.Percentage, percent);
        else
          uiObject.Columns.Add(TableLayoutSizeType.Percentage, percent);

        var rb = new RadioButton(s);
        uiObject.Controls.Add(rb, beginRows, beginCols);

        // Only the index along the layout direction advances; the other index stays 0.
        if (vertical)
          beginRows++;
        else
          beginCols++;
      }
    }
  }
}
