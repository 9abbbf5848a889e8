using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Melmedex.Core;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.UI;
using Melmedex.UI.Views;
using Melmedex.UI.Widgets;
using Melmedex.Utilities.Table;
using Xunit;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class UiPropertyViewTests
    {
        // A file entity selected in the Outline goes to the property view's model, which lists its
        // properties through the entity's spec with the file's name and location as values.
        [Fact]
        public void SelectedFileEntityFillsPropertyRecords()
        {
            Assert.True(TK.Application.Initialize());
            if (UIManager.Instance == null)
                new UIManager(new Kernel());
            string path = Path.Combine(Path.GetTempPath(), "property-view-test.txt");
            File.WriteAllText(path, "x");
            var files = UIManager.Instance.Kernel.Project.FileManager;
            DataReference file = files.RegisterFile(path, "Text", false).Reference;
            DataReferenceTableModel model = DataReferenceTableModel.GetInstance(null);
            model.AddProperties(file, PropertyEditCommitMode.Immediate);
            var records = model.GetRows().Select(r => model.GetCellData(r, new Column(0))?.DisplayText + "=" + model.GetCellData(r, new Column(1))?.DisplayText).ToList();
            model.RemoveProperties(file);
            files.UnregisterFile(path);
            Assert.Contains("FileName=property-view-test.txt", records);
            Assert.Contains("Location=" + Path.GetFullPath(path), records);
        }

        // A German user types a list of doubles with "," decimals and ";" between the items; the
        // list widget turns it into the invariant list.
        [Fact]
        public void ListOfDoublesTypedInGermanBecomesTheInvariantList()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            var separators = new[] { "_decimalSeparator", "_listItemSeparator" }
                .Select(n => typeof(OptionsHelper).GetField(n, BindingFlags.NonPublic | BindingFlags.Static)).ToList();
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                separators.ForEach(f => f.SetValue(null, string.Empty));
                Assert.Equal("1.5, 2.25", OptionsHelper.ConvertInputListOfDoubles("1,5;2,25"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                separators.ForEach(f => f.SetValue(null, string.Empty));
            }
        }

        // An optional row whose value its spec refuses is an invalid row the property view moves the focus to.
        [Fact]
        public void InvalidOptionalRowIsFocused()
        {
            if (UIManager.Instance == null)
                new UIManager(new Kernel());
            var spec = new DataEntitySpec("FocusThing");
            spec.AddMember("DisplayText", new StringSpec());
            DataReference entity = new DataObjectContainer(UIManager.Instance.Kernel.Project.GetStaticContainer("FocusThings"))
                .AddDataObject(new DataObject(spec, "FocusThing1"));
            var count = new IntegerSpec<int> { IsOptional = true, Min = 1, Max = 100 };
            var focus = new PropertyEditorFocusState();
            focus.DetermineNextFocus(-1, new Row("2", 1), new PropertyRecord(entity, count, "Count", 500, false, 0), new TableCellInfo(count, "500"), null);
            Assert.True(focus.HasInvalidPropertyToFocus);
        }

        // An option hidden by its filter flag leaves the property's drop-down with its own label,
        // also when an earlier option has the same label, so each option keeps its label.
        [Fact]
        public void FilteredOptionTakesItsOwnLabelAway()
        {
            var spec = new OptionSpec
            {
                Options = new[] { "a", "b", "c" },
                OptionLabels = new[] { "Same", "Other", "Same" },
                OptionFilterFlags = new[] { PropertyFilterMode.ProductSystem, PropertyFilterMode.ProductSystem, PropertyFilterMode.Configuration }
            };
            var shown = SpecUtils.ApplyOptionSpecFeatureFlags(spec, new PropertyLoaderFilterOptions(PropertyFilterMode.ProductSystem));
            Assert.Equal(new[] { "a", "b" }, shown.Options);
            Assert.Equal(new[] { "Same", "Other" }, shown.OptionLabels);
        }

        // An int cell edits the very number it holds: 16777217 is not rounded through float to 16777216.
        [Fact]
        public void IntegerCellEditsTheExactNumber()
        {
            Assert.True(TK.Application.Initialize());
            if (UIManager.Instance == null)
                new UIManager(new Kernel());
            var cell = new TK.GridViewTextCell();
            new IntegerCellWidget<int>(new IntegerSpec<int>(), cell).SetValue("16777217");
            Assert.Equal("16777217", cell.EditText);
        }

        // A combo that showed no value (the blank item) and is then set to "b" selects "b", not the option before it.
        [Fact]
        public void ComboSetFromNoValueSelectsTheOption()
        {
            Assert.True(TK.Application.Initialize());
            var spec = new OptionSpec { Options = new[] { "a", "b" }, OptionLabels = new[] { "A", "B" } };
            var combo = new ComboBoxWidget(spec, new TK.ComboBox());
            combo.SetValue((object)null);
            combo.SetValue(new[] { "b" });
            Assert.Equal(new[] { "b" }, (string[])combo.GetValue(null));
        }

        // In an editable combo a picked label maps back to its option: "B" is "b", not a new option "B".
        [Fact]
        public void EditableComboMapsALabelToItsOption()
        {
            Assert.True(TK.Application.Initialize());
            var spec = new OptionSpec { Options = new[] { "a", "b" }, OptionLabels = new[] { "A", "B" }, AllowArbitraryInput = true };
            Assert.Equal("b", new ComboBoxWidget(spec, new TK.ComboBox()).GetValueFromDisplay("B"));
        }

        // A slider for a float number takes the spec's limits.
        [Fact]
        public void FloatSliderTakesTheSpecLimits()
        {
            Assert.True(TK.Application.Initialize());
            var cell = new TK.GridViewSliderCell();
            new SliderCellWidget<float>(new RealSpec<float> { Min = 0f, Max = 2f }, cell);
            Assert.Equal(2.0, cell.Maximum);
        }
    }
}
