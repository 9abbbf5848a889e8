using System.IO;
using System.Linq;
using Melmedex.Core;
using Melmedex.Core.DataModel;
using Melmedex.UI;
using Melmedex.UI.Views;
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
    }
}
