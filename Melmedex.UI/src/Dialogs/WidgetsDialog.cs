/*
 * Builds a fixed sample dialog that shows one of each kind of widget. The constructor runs Init,
 * which sets the title, size and style and then calls LayoutDialog. LayoutDialog makes a
 * two-column, five-row grid and fills each cell from a data spec through WidgetFactory. It gives
 * the two numeric widgets starting values and draws one list inside an image label. The finished
 * grid is then handed to SetControl.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;
using Melmedex.UI.Widgets;
using Melmedex.Core.Locale;

namespace Melmedex.UI.Dialogs
{
  /// <summary>
  /// Dialog used to show sample widgets
  /// </summary>
  internal class WidgetsDialog : UI.Toolkit.Dialog
  {
    /// <summary>
    /// Constructor. Builds the dialog.
    /// </summary>
    internal WidgetsDialog()
    {
      // Init runs inside the constructor, so the dialog is fully built by the time construction
      // returns.
      Init();
    }

    //----------------------------------------------------------------
    // Initialize and build the dialog controls
    private void Init()
    {
      Text = Message.Format("Widgets");
      Size = new Size(600, 400);
      // Unlike the warning dialog, no minimize, maximize or close button flags are set here.
      Style = DialogStyle.Simple | DialogStyle.Dialog;
      
      LayoutDialog();
    }
    //----------------------------------------------------------------

    private void Dialog_BeforeClose(object sender, WindowCloseEventArgs args)
    {
    }

    //---------------------------------------------------------------
    // Dialog layout
    //
    // |--------------------------------|
    // |                                |
    // |--------------------------------|
    // | Widgets:                       |
    // |--------------------------------|
    // |_                               |
    // |_                               |
    // |_                               |
    // |_                               |
    // |_                               |
    // |_                               |
    // |--------------------------------|
    // |   |           |                |
    // |   |           |                |
    // |   | OK        |                |
    // |   |           |                |
    // |==========================================================

    private void LayoutDialog()
    {
      // The grid has two equal columns and five rows. Each widget below is placed by row and
      // column index, so adding a row shifts every later placement.
      TableLayoutPanelObsolete list = new TableLayoutPanelObsolete();
      list.AddColumn(SizeType.Percent, 50);
      list.AddColumn(SizeType.Percent, 50);
      // The row heights are 10, 20, 20, 20 and 30 percent, which add up to 100, just as the two 50
      // percent columns do.
      list.AddRow(SizeType.Percent, 10);
      list.AddRow(SizeType.Percent, 20);
      list.AddRow(SizeType.Percent, 20);
      list.AddRow(SizeType.Percent, 20);
      list.AddRow(SizeType.Percent, 30);

      // The two boolean specs differ only in Access, so rows 0 and 1 set Input against Output.
      // bool1 goes to cell (0,0) and bool2 to cell (1,1).
      BooleanSpec bool1 = new BooleanSpec();
      bool1.Label = "Hi";
      bool1.Access = SpecAccess.Input;
      WidgetFactory.Instance.Create(bool1, list, 0, 0);

      BooleanSpec bool2 = new BooleanSpec();
      bool2.Label = "Hi";
      bool2.Access = SpecAccess.Output;
      WidgetFactory.Instance.Create(bool2, list, 1, 1);

      // The string specs fill the other two cells of rows 0 and 1 crosswise: the output one at
      // (1,0) and the input one at (0,1).
      StringSpec label1 = new StringSpec();
      label1.Label = "READONLY";
      label1.Access = SpecAccess.Output;
      WidgetFactory.Instance.Create(label1, list, 1, 0);

      label1 = new StringSpec();
      label1.Label = "EDITABLE";
      label1.Access = SpecAccess.Input;
      WidgetFactory.Instance.Create(label1, list, 0, 1);


      OptionSpec spec = new OptionSpec();
      spec.Label = "Dummy";
      spec.OptionLabels = new string[] { "Item1", "Item2" };
      spec.Access = SpecAccess.Input;
      // The cast to IOptionSpecProperties picks the Create overload declared for that interface.
      WidgetFactory.Instance.Create((IOptionSpecProperties)spec, list, 2, 0);

      OptionSpec spec1 = new OptionSpec();
      spec1.Label = "Dummy";
      spec1.OptionLabels = new string[] { "Item1", "Item2", "Item3", "Item4", "Item5" };
      spec1.Access = SpecAccess.Input;
      // The radio group sits in row 2, column 1, beside the drop-down option widget, and gets
      // yellow and gray palette colours.
      WidgetFactory.Instance.CreateRadio(spec1, list, 2, 1, 1, 1, Palette.Yellow, Palette.Gray, false);

      IntegerSpec<int> number1 = new IntegerSpec<int>();
      number1.Label = "Integer";
      // With Min 0 and Max 10, the starting value set below lies inside the allowed range.
      number1.Min = 0;
      number1.Max = 10;
      number1.Access = SpecAccess.Input;
      // The initial values are inside the 0–10 ranges set on the specs.
      IWidget dummy = WidgetFactory.Instance.Create(number1, list, 3, 0);
      // SetValue takes text, so numbers are passed as strings such as "1" and "1.23".
      dummy.SetValue("1");

      RealSpec<double> number2 = new RealSpec<double>();
      number2.Label = "Real";
      number2.Min = 0;
      number2.Max = 10;
      number2.Access = SpecAccess.Input;
      dummy = WidgetFactory.Instance.Create(number2, list, 3, 1);
      dummy.SetValue("1.23");

      // A new spec1 replaces the one given to CreateRadio, so the lists below do not share it with
      // the radio group.
      spec1 = new OptionSpec();
      spec1.Label = "Dummy";
      spec1.OptionLabels = new string[] { "Item1", "Item2", "Item3", "Item4", "Item5" };
      spec1.Access = SpecAccess.Input;
      // This reuses the spec1 instance that is used again below for the label-hosted list.
      WidgetFactory.Instance.CreateList(spec1, list, 4, 0, 1, 1, Palette.Yellow, Palette.Gray);

      Label label = new Label("Label");
      label.Alignment = UI.Toolkit.Alignment.TopLeft;
      label.BorderStyle = BorderStyle.Etched;
      // The label gets a 150 by 100 image, a light gray background and white text. The hosted list
      // takes these colours from it.
      label.Image = new Image(150, 100);
      label.BackColor = Palette.LightGray;
      label.ForeColor = Palette.White;
      list.SetCell(label, 4, 1);

      // The list is drawn inside the image label, taking its colours from that label.
      WidgetFactory.Instance.CreateList(spec1, label, label.ForeColor, label.BackColor);

      // SetControl is called last, after every cell has been placed.
      SetControl(list);
    }

    private void _treeView_SelectionChanged(object sender, TreeViewSelectionChangedEventArgs args)
    {
    }

    private void OK_Click(object sender, UI.Toolkit.EventArgs args)
    {
      // Setting DialogResult to OK is all this handler does.
      DialogResult = DialogResult.OK;
    }
  }
}
