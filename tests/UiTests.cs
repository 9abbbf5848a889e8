using System.Linq;
using Melmedex.Core;
using Melmedex.Core.DataSpecs;
using Melmedex.UI;
using Melmedex.UI.Standard;
using Melmedex.UI.Views;
using Melmedex.UI.Widgets;
using Melmedex.UI.Workspaces;
using Xunit;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class UiTests
    {
        static GuiOperationRegistry RegisterAllOf011()
        {
            var operations = new GuiOperationRegistry(new GuiOperationContext());
            new GuiDefineContext(operations, new ViewRegistry(), new TreeModelRegistry(), new TableModelRegistry(),
                                 new ToolboxModelRegistry(), new WorkspaceRegistry())
                .RegisterAllFromAssembly(typeof(GuiDefineContext).Assembly);
            return operations;
        }

        // The start registers Melmedex.UI's own operations by scanning its assembly: the File menu's
        // New, Open, Save, Save As and Exit must come out of that scan, placed under "File".
        [Fact]
        public void RegisterAllFromAssemblyFillsTheFileMenuOperations()
        {
            GuiOperationRegistry operations = RegisterAllOf011();
            var file = operations.Where(m => m.MenuLocation != null && m.MenuLocation.SequenceEqual(new[] { "File" }))
                                 .Select(m => m.OpType).ToList();
            Assert.Subset(file.ToHashSet(), new[] { typeof(NewProjectOperation), typeof(OpenProjectOperation),
                typeof(SaveProjectOperation), typeof(SaveProjectAsOperation), typeof(ExitOperation) }.ToHashSet());
            Assert.Equal("Exit", operations.GetMetaDataForType(typeof(ExitOperation)).Name);
        }

        // The menu bar model keeps each menu's entries sorted by priority whatever order the
        // registry yields them in, a separator between integer bands: New (0.0) first, Exit (10000) last.
        [Fact]
        public void MenuBarModelOrdersFileEntriesByPriority()
        {
            Assert.True(TK.Application.Initialize());
            GuiOperationRegistry operations = RegisterAllOf011();
            var window = new TK.Window { Text = "UiTests" };
            var menubar = new MenubarManager(window);
            menubar.PopulateMenus(operations);
            var bar = (GuiEntity_MenuBar)typeof(MenubarManager)
                .GetField("_menubarEntity", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(menubar);
            GuiEntity file = bar.GuiEntityList.Single(e => e.EntityName == "File");
            var priorities = file.GuiEntityList.Where(e => !(e is GuiEntity_MenuSeparator)).Select(e => e.Priority).ToList();
            Assert.Equal(priorities.OrderBy(p => p), priorities);
            // One separator between each pair of neighbouring integer priority bands.
            Assert.Equal(priorities.Select(p => (int)p).Distinct().Count() - 1, file.GuiEntityList.OfType<GuiEntity_MenuSeparator>().Count());
            var items = file.GuiEntityList.OfType<GuiEntity_MenuItem>().ToList();
            Assert.Equal("New", items.First().EntityName);
            Assert.Equal("Exit", items.Last().EntityName);
            window.Close();
        }

        // Leaving a document tab saves a tree view's selection into the tab's context; coming back
        // restores it, each selected node with its cell index.
        [Fact]
        public void TreeSelectionSavedWhenLeavingATabIsRestoredOnReturn()
        {
            var left = new TreeViewUIState();
            left.AddFocusedNode(new TreeNodeInfo("Part1", null), 0);
            var context = new System.Collections.Generic.Dictionary<string, object>();
            left.SaveForContext(context);
            var back = new TreeViewUIState();
            back.RestoreContext(context);
            Assert.Equal(new object[] { "Part1" }, back.SelectedTags);
            Assert.Equal(new[] { 0 }, back.SelectedCellIndices);
        }

        // Two selected entities whose property offers different edit actions share one row that
        // offers none, not the first entity's actions for both.
        [Fact]
        public void CombinedRecordsWithDifferentEditActionsOfferNone()
        {
            var withAction = new PropertyRecord(null, new StringSpec(), "Name", "x", false, 0);
            withAction._auxEditAction = new PropertyEditActionRegistry.PropertyEditActionCollection { new PropertyEditActionRegistry.PropertyEditActionMetaData(RegisterAllOf011().GetMetaDataForType(typeof(ExitOperation))) };
            var without = new PropertyRecord(null, new StringSpec(), "Name", "x", false, 1);
            Assert.Empty(new CompositePropertyRecord(new[] { withAction, without }).AuxEditAction);
        }

        // An action set to start on blank or invalid text starts on "abc" in an integer cell.
        [Fact]
        public void BlankOrInvalidActionStartsOnInvalidText()
        {
            Assert.True(TK.Application.Initialize());
            if (UIManager.Instance == null)
                new UIManager(new Kernel());
            var cell = new TK.GridViewTextCell();
            var widget = new ActionWidget(new StringSpec(), null, cell) { ActivationMode = PropertyEditActionRegistry.ActivationMode.AutoStartOnlyWhenBlankOrInvalid };
            widget.Spec = new IntegerSpec<int>();
            cell.Text = "abc";
            Assert.True(widget.AutoStart);
        }

        // A progress cell for a spec with a fractional bound is still linked to its widget.
        [Fact]
        public void ProgressCellWithFractionalBoundIsLinkedToItsWidget()
        {
            Assert.True(TK.Application.Initialize());
            var cell = new TK.GridViewProgressBarCell();
            var widget = new ProgressCellWidget<double>(new RealSpec<double> { Min = 0.5, Max = 10.0 }, cell);
            Assert.Same(widget, cell.Tag);
        }
    }
}
