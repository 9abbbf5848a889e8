/*
 * Drives the Files view's header context menu end to end. It builds a kernel and UI manager, loads
 * the images, creates the Workbench window and shows the Files view, opens the "TableHeaderButton"
 * menu for the Name column, then clicks the entry whose operation is ColumnSortOperationZtoA. The
 * table model's sort string shows the result.
 */
using System;
using System.IO;
using System.Linq;
using Melmedex.Core;
using Melmedex.UI;
using Melmedex.UI.Standard;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Xunit;
using SWF = System.Windows.Forms;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class UiContextMenuTests
    {
        // Files view > the Name header's button > Descending: the click on the context menu's entry
        // runs its operation on the column the menu was opened for, and the view sorts by it.
        [Fact]
        public void HeaderMenuDescendingSortsTheFilesViewByItsColumn()
        {
            Assert.True(TK.Application.Initialize());
            var kernel = new Kernel();
            var ui = new UIManager(kernel);
            // Keeps this kernel's root command context current on this thread until use is
            // disposed in the finally.
            IDisposable use = Melmedex.Core.Commands.CurrentContext.Use(kernel.CommandManager.RootContext);
            try
            {
                ui.ImageLibrary.AddImagesFromDirectory(Path.Combine(Path.GetDirectoryName(typeof(UIManager).Assembly.Location), "Images"));
                // Built from the Workbench image, so the image directory must be read first.
                ui.IconLibrary["Workbench"] = new TK.Drawing.Icon(ui.ImageLibrary["Workbench"]);
                ui.Initialize();
                ui.CreateWindow("Workbench");
                Workspace.ActivateView(FilesView.ViewName, true);
                var view = (TableView)ui.GetActiveWorkspace().GetView(FilesView.ViewName);
                ui.Refresh();

                view.ShowContextMenu("TableHeaderButton", new TableModel.Coordinate(0, FilesTableModel.COLUMN_INDEX_NAME, view), view.GridView, new TK.Drawing.Point(0, 0));
                // Single fails unless exactly one entry carries this operation type; entries
                // without MetaData are skipped.
                var entry = ui.ContextMenuManager["TableHeaderButton"].GuiEntityList.Single(e => e.MetaData != null && e.MetaData.OpType == typeof(ColumnSortOperationZtoA));
                ((GuiEntity_MenuItem)entry).MenuItem.PerformClick();
                // Descending is written as the column index followed by "-".
                Assert.Equal(FilesTableModel.COLUMN_INDEX_NAME + "-", view.TableModel.SortedColumns);
            }
            finally
            {
                // ToList takes a copy first, so disposing forms does not change the collection
                // being enumerated.
                foreach (SWF.Form form in SWF.Application.OpenForms.Cast<SWF.Form>().ToList())
                    form.Dispose();
                ui.ShutDown();
                use.Dispose();
            }
        }
    }
}
